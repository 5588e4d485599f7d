/*
 * Spawns player, weapon and pilot views asynchronously by view id, each returned as a promise of
 * its concrete view type.
 */
using FullMetalMonsters.Pilot;
using RSG;

namespace FullMetalMonsters.Core
{
    public interface IViewSpawner
    {
        IPromise<PlayerView> SpawnView(string viewId);
        IPromise<WeaponView> SpawnWeaponView(string viewId);
        IPromise<PilotView> SpawnPilotView(string viewId);
    }
}
