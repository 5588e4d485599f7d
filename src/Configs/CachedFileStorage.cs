/*
 * Keeps text assets and a matching hash string as files in a "Cache" folder under the app's
 * persistent data path. When no cached copy exists, it falls back to the resource factory.
 * LoadCachedTextFile and CacheTextFile map a resource name to the same path, so a file written by
 * one is found by the other. ClearLocalConfigCach empties that folder.
 */
using System.IO;
using Core;
using RSG;
using UnityEngine;
using Debug = FullMetalMonsters.Meta.Network.NamedLogger;

namespace Configs
{
    public static class CachedFileStorage
    {
        private const string HashPostfix = "hash";

        private static string RootPath
        {
            get { return Path.Combine(Application.persistentDataPath, "Cache"); }
        }

        private static void EnsurePathExist ( string path )
        {
            var directoryName = Path.GetDirectoryName( path );
            Directory.CreateDirectory( directoryName );
        }

        /// <summary>
        /// Adds ".txt" only when the name has no extension. For example, "Configs/Quality" becomes
        /// &lt;persistent&gt;/Cache/Configs/Quality.txt, and its hash is stored beside it in
        /// Quality.txthash.
        /// </summary>
        private static string GetFullPathToCacheFile ( string defaultResource )
        {
            var localAsset = Path.Combine( RootPath, defaultResource );
            if ( !Path.HasExtension( localAsset ) ) {
                localAsset += ".txt";
            }
            return localAsset;
        }

        public static IPromise<Tuple<byte[], string>> LoadCachedTextFile(this IResourceFactory factory, string defaultResource)
        {
            var localAsset = GetFullPathToCacheFile( defaultResource );
            // A cached copy takes priority over the bundled resource. Its hash is read from the
            // sibling file that CacheTextFile writes.
            if (File.Exists(localAsset)) {
                Debug.Log("CachedFileStorage", string.Format( "Asset {0} loaded", localAsset ) );
                var bytes = File.ReadAllBytes( localAsset );
                var hash = File.ReadAllText( localAsset + HashPostfix );
                return Promise<Tuple<byte[], string>>.Resolved( new Tuple<byte[], string>( bytes, hash ) );
            }
            // Bundled assets have no stored hash, so the tuple gets an empty string as its second
            // item.
            return factory.Load<TextAsset>( defaultResource ).Then( asset => {
			        Debug.Log("CachedFileStorage", string.Format( "Asset {0} loaded", defaultResource ) );
				    return new Tuple<byte[], string>(asset.bytes, string.Empty);
			    }
			 );
        }

        public static void CacheTextFile ( this IResourceFactory factory, string defaultResource, byte[] bytes, string hash )
        {
            var localAsset = GetFullPathToCacheFile( defaultResource );
            // Creates the parent folders first, because resource names with slashes map to
            // subdirectories of the cache.
            EnsurePathExist( localAsset );
            File.WriteAllBytes( localAsset, bytes );
            File.WriteAllText( localAsset + HashPostfix, hash );
            Debug.Log("CachedFileStorage", string.Format( "Asset {0} saved, hash {1}", localAsset, hash ) );
        }

        public static void ClearLocalConfigCach () 
        {
            // The root folder itself is kept, and only its files and subdirectories (recursively)
            // are removed. If the root is missing, nothing happens.
            var root = new DirectoryInfo( RootPath );
            if ( !root.Exists ) {
                return;
            }
            foreach ( var file in root.EnumerateFiles() ) {
                file.Delete();
            }
            foreach ( var directory in root.EnumerateDirectories() ) {
                directory.Delete(true);
            }
        }
    }
}
