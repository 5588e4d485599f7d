/*
 * Keeps local copies of text resources under a Cache folder in Unity's persistent data path, each
 * stored as a byte file plus a sibling file holding its hash string. CacheTextFile writes such a
 * pair. LoadCachedTextFile returns the cached pair when it exists and the offline flag is off;
 * otherwise it returns the bundled TextAsset from the resource factory with an empty hash.
 * ClearCachedTextFile and ClearLocalConfigCach delete cached files, so later loads return the
 * bundled resource.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Network;
using Newtonsoft.Json;
using RSG;
using UnityEngine;

namespace FullMetalMonsters.Configs
{
    public static class CachedFileStorage
    {
        /// <summary>
        /// Recomputed on each access from Application.persistentDataPath, and every cache path
        /// built here lies below it.
        /// </summary>
        private static string RootPath => Path.Combine(Application.persistentDataPath, "Cache");
        /// <summary>
        /// Appended straight to the full file name with no separator, so the hash for units.txt is
        /// stored in units.txthash.
        /// </summary>
        private const string HashPostfix = "hash";
        private const string Tag = "CachedFileStorage";

        /// <summary>
        /// Creates every missing folder in the parent chain; CacheTextFile needs this because
        /// WriteAllBytes fails when the folder is absent.
        /// </summary>
        private static void EnsurePathExist(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
        }

        /// <summary>
        /// Maps a resource name to its cache file: "Configs/units" becomes Cache/Configs/units.txt,
        /// while "units.json" keeps its own extension.
        /// </summary>
        private static string GetFullPathToCacheFile(string defaultResource)
        {
            var res = Path.Combine(RootPath, defaultResource);
            if (!Path.HasExtension(res))
            {
                res +=  ".txt";
            }

            return res;
        }
        public static IPromise<RSG.Tuple<byte[], string>> LoadCachedTextFile(this IResourceFactory factory, string defaultResource)
        {
            var path = GetFullPathToCacheFile(defaultResource);
            try
            {
                // If the data file exists but its hash file does not, ReadAllText throws, and the
                // catch below falls back to the bundled asset.
                if (!IsConfigOffline && File.Exists(path))
                {
                    NamedLogger.Log(Tag, "Asset " + path + " loaded");
                    var res = File.ReadAllBytes(path);
                    var hash = File.ReadAllText(path + HashPostfix);
                    return RSG.Promise<RSG.Tuple<byte[], string>>.Resolved(new RSG.Tuple<byte[], string>(res, hash));
                }

                return factory.Load<TextAsset>(defaultResource).Then(asset =>
                {
                    NamedLogger.Log(Tag, "Asset " + defaultResource + " loaded");
                    // An empty hash marks data that came from the bundled resource rather than
                    // from the cache.
                    return new RSG.Tuple<byte[], string>(asset.bytes, String.Empty);
                });

            }
            catch (Exception e)
            {
                NamedLogger.Error(Tag, e, "failed load " + defaultResource);
                return factory.Load<TextAsset>(defaultResource).Then(asset =>
                {
                    NamedLogger.Log(Tag, "Asset " + defaultResource + " loaded");
                    return new RSG.Tuple<byte[], string>(asset.bytes, String.Empty);
                });
            }
        }

        public static IPromise<RSG.Tuple<byte[], string>> ClearCachedTextFile(this IResourceFactory factory, string defaultResource)
        {
            var path = GetFullPathToCacheFile(defaultResource);
            if(File.Exists(path))
            {
                File.Delete(path);
            }
            if(File.Exists(path + HashPostfix))
            {
                File.Delete(path + HashPostfix);
            }

            // After deleting, the caller gets the bundled resource in the same shape
            // LoadCachedTextFile returns when nothing is cached.
            return factory.Load<TextAsset>(defaultResource).Then(asset =>
            {
                NamedLogger.Log(Tag, "Asset " + defaultResource + " cash cleared and default resource loaded");
                return new RSG.Tuple<byte[], string>(asset.bytes, String.Empty);
            });
        }

        public static void CacheTextFile(string defaultResource, byte[] bytes, string hash)
        {
            var path = GetFullPathToCacheFile(defaultResource);
            EnsurePathExist(path);
            File.WriteAllBytes(path, bytes);
            File.WriteAllText(path + HashPostfix, hash);
            NamedLogger.Log(Tag, "Asset " + path + " saved, hash " + hash);
        }

        public static bool IsConfigOffline
        {
            // True whenever the key is present, whatever value it holds; while it is true,
            // LoadCachedTextFile skips the cache.
            get { return FullMetalMonsters.Core.PlayerPrefsUtils.Storage.Has("use_offline_config"); }
            set
            {
                if(value != FullMetalMonsters.Core.PlayerPrefsUtils.Storage.Get("use_offline_config"))
                {
                    FullMetalMonsters.Core.PlayerPrefsUtils.Storage.Set("use_offline_config", value);
                }
            }
        }

        public static void ClearLocalConfigCach()
        {
            // Empties the Cache folder, subfolders included, but keeps the folder itself; returns
            // quietly if the folder was never created.
            var di = new DirectoryInfo(RootPath);
            if(!di.Exists) return;

            foreach(var file in di.EnumerateFiles())
                file.Delete();
            foreach(var dir in di.EnumerateDirectories())
                dir.Delete(true);
        }
    }
}
