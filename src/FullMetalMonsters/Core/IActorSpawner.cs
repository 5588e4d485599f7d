/*
 * Contract for creating a Player from a DinoInstance configuration at a given world position and
 * rotation.
 */
using FullMetalMonsters.Meta.Shared;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace FullMetalMonsters.Core
{
    public interface IActorSpawner
    {
        Player SpawnPlayer(DinoInstance config, Vector3 position, Quaternion rotation);
    }
}
