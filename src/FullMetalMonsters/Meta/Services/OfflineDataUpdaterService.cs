/*
 * Implements the data updater without any network work: CheckVersion resolves at once with true
 * and Request resolves at once.
 */
using FullMetalMonsters.Meta.Network;
using FullMetalMonsters.Meta.Services;
using FullMetalMonsters.Meta.Shared;
using RSG;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Meta.Services
{
    internal class OfflineDataUpdaterService : IDataUpdaterService
    {
        public IPromise<bool> CheckVersion()
        {
            return Promise<bool>.Resolved(true);
        }

        public IPromise Request()
        {
            return Promise.Resolved();
        }
    }
}
