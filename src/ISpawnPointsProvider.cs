using UnityEngine;

/// <summary>
/// Spawn places of a location. Team indexes start at 1.
/// </summary>
public interface ISpawnPointsProvider
{
    void GetPosition(int teamIndex, int spawnId, out Vector3 pos, out Quaternion rot);
    Vector3 GetBasePosition(int teamIndex);
}
