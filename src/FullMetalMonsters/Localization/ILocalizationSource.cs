/*
 * Localized strings organised by locale and key: it exposes all keys and locales, returns an
 * ILocale per locale, and accepts new entries.
 */
using System.Collections.Generic;
namespace FullMetalMonsters.Localization
{
    public interface ILocalizationSource
    {
        IEnumerable<string> Keys { get; }
        IEnumerable<string> Locales { get; }

        ILocale GetLocale(string locale);
        void Add(string locale, string key, string value);
    }
}
