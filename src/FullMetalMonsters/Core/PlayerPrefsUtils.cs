/*
 * Gives lazy access to one shared settings storage, plus typed helpers that key each value by its
 * type's full name, so Get<T>, Set<T> and Delete<T> for the same T all use one entry. The default
 * storage is PlayerPrefs-backed and is loaded on first access. An internal setter can replace it.
 */
using System;
using FullMetalMonsters.Core.Preferences;
using UnityEngine;

namespace FullMetalMonsters.Core
{
    public static class PlayerPrefsUtils
    {
        private static ISettingsStorage _storage;

        public static ISettingsStorage Storage
        {
            get
            {
                if (_storage == null)
                {
                    _storage = new PlayerPrefsSettingsStorage();
                    _storage.Load();
                }

                return _storage;
            }
            // Setting null makes the next read create and load a new PlayerPrefs storage.
            internal set {
                _storage = value; }
        }
        
        internal static string GetTypeStorageId(Type type)
        {
            return type.FullName;
        }

        public static TClass Get<TClass>(this ISettingsStorage storage) where TClass : new()
        {
            return storage.Get<TClass>(GetTypeStorageId(typeof(TClass)));
        }

        public static TClass Set<TClass>(this ISettingsStorage storage, TClass value)
        {
            return storage.Set(GetTypeStorageId(typeof(TClass)), value);
        }

        public static void Delete<TClass>(this ISettingsStorage storage)
        {
            storage.Delete(GetTypeStorageId(typeof(TClass)));
        }
    }
}
