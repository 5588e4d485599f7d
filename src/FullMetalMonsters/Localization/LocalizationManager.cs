/*
 * Loads one JSON localization source and exposes the ILocale for the saved locale through
 * Converter. The first Load() fetches the cached text file, parses it and picks the locale. Later
 * calls, including those made by the Locale setter, only pick again from the parsed source. Every
 * Converter assignment raises OnLocaleChanged. The constructor stores the new object in the static
 * Instance, so the most recently constructed manager is the one reached there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Network;
using RSG;
using UnityEngine;

namespace FullMetalMonsters.Localization {
public class LocalizationManager : IlocalizationManager {
    public const string FileName = "Localization/localizationSource";
     
    private readonly IResourceFactory _resourceFactory;
    private ILocalizationSource _localizationSource;
    private readonly SavedLanguage _locale;
    
    /// <summary>
    /// Reads _localizationSource, which stays null until a source is loaded.
    /// </summary>
    public IEnumerable<string> Locales => _localizationSource.Locales;

    public event Action OnLocaleChanged;

    /// <summary>
    /// Until a source is loaded, lookups go to an EmptyLocale, which returns each key unchanged.
    /// </summary>
    private ILocale _converter = new EmptyLocale();

    public string Locale {
        get => _locale.Locale;
        set {
            // Assigning the current locale does nothing. Otherwise the value is written into the
            // saved-settings object before Load picks the matching locale.
            if(_locale.Locale == value)
                return;
            NamedLogger.Log("LocalizationManager", $"Switching to locale {value}");
            _locale.Locale = value;
            Load();
        }
    }

    public IEnumerable<string> Keys => _localizationSource.Keys;

    public ILocale Converter {
        get => _converter;
        private set {
            _converter = value;
            Utils.SafeInvoke(OnLocaleChanged);
        }
    }
    public static IlocalizationManager Instance { get; private set; }

    public LocalizationManager(IResourceFactory resourceFactory, ISettingsStorage settingsStorage) {
        Instance = this;
        _resourceFactory = resourceFactory;
        _locale = settingsStorage.Get<SavedLanguage>();
    }


    public IPromise Load() {
        // Once a source is parsed, switching locale needs no file access and resolves at once.
        if (_localizationSource != null) {
            NamedLogger.Log("LocalizationManager", $"Switch locale to {Locale}");
            Converter = _localizationSource.GetLocale(Locale);
            return Promise.Resolved();
        }
        NamedLogger.Log("LocalizationManager", $"Load localization");
        // Loading failures are passed to Debug.LogException.
        return CachedFileStorage.LoadCachedTextFile(_resourceFactory, FileName)
            .Then(tuple => {
                Load(tuple.Item1, tuple.Item2);    
                NamedLogger.Log("LocalizationManager", $"Localization loaded");
            }).Catch(Debug.LogException);
    }

    public void Load(byte[] bytes, string hash) {
        // Hash is assigned before parsing, so it is already updated if parsing throws.
        Hash = hash;
        NamedLogger.Log("LocalizationManager", $"Updating localization from source");
        using (StreamReader reader = new StreamReader(new MemoryStream(bytes))) {
             // Replaces the whole source. StreamReader decodes the bytes as UTF-8 unless a
             // byte-order mark names another encoding.
             _localizationSource = LocalizationSerializer.Load(reader.ReadToEnd());
        }
        NamedLogger.Log("LocalizationManager", $"Switch locale to {Locale}");
        Converter = _localizationSource.GetLocale(Locale);
    }

    public string Hash { get; private set; } = String.Empty;
}
    
}
