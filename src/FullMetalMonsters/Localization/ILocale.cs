/*
 * One locale's keys and a string lookup by key that also takes arguments.
 */
using System.Collections.Generic;

namespace FullMetalMonsters.Localization
{
    public interface ILocale
    {
        IEnumerable<string> Keys { get; }
        string GetString(string key, params object[] args);
    }
}
