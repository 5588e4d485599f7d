/*
 * Fallback locale with no keys. GetString returns the key itself, or MainText when the key is
 * null.
 */
using System.Collections.Generic;
using System.Linq;

namespace FullMetalMonsters.Localization {
internal class EmptyLocale : ILocale {
    public string MainText { get; set; } = "NL";

    public virtual IEnumerable<string> Keys { get; } = Enumerable.Empty<string>();

    public virtual string GetString(string key, params object[] args) {
        return key ?? MainText;
    }
}
}
