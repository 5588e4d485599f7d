/*
 * Implements IGpgService without any backend. Identity comes from the device's unique identifier
 * and device name, and authentication only flips a local flag. Every call resolves at once,
 * automatic sign-in is always allowed, and SocialId reports Unknown.
 */
using RSG;
using UnityEngine;

namespace FullMetalMonsters.Social
{
    internal class DummySocialService : IGpgService
    {
        public string Uid
        {
            get { return SystemInfo.deviceUniqueIdentifier; }
        }

        public string Username
        {
            get { return SystemInfo.deviceName; }
        }

        /// <summary>
        /// Starts false and changes only through Authenticate and SignOut.
        /// </summary>
        public bool IsAuthenticated { get; private set; }

        public SocialServiceIds SocialId
        {
            get { return SocialServiceIds.Unknown; }
        }

        public IPromise Authenticate()
        {
            IsAuthenticated = true;
            return Promise.Resolved();
        }

        public IPromise SignOut()
        {
            IsAuthenticated = false;
            return Promise.Resolved();
        }

        public IPromise UseAsDefault()
        {
            return Promise.Resolved();
        }

        public bool IsAutoAuthAllow
        {
            get { return true; }
        }
    }
}
