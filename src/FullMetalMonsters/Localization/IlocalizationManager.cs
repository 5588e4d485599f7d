/*
 * Holds the current Locale, which is settable and paired with a change event; Converter gives the
 * active ILocale, and data is loaded from bytes with a hash. The argument-free Load is marked
 * obsolete as an error, so any call to it fails to compile.
 */
using RSG;
using System;
using System.Collections.Generic;

namespace FullMetalMonsters.Localization
{
    public interface IlocalizationManager
    {
        event Action OnLocaleChanged;

        string Locale { get; set; }

        IEnumerable<string> Keys { get; }

        ILocale Converter { get; }

        string Hash { get; }
        IEnumerable<string> Locales { get; }

        [Obsolete("Use MetaLoader.LoadCachedFile", true)]
        IPromise Load();
        void Load(byte [] bytes, string hash);
    }
}
