/*
 * Spawn provider for the tutorial. Team 1 spawns at the player point and every other team at the
 * enemy point, ignoring spawnId. The base position is always the origin.
 */
using UnityEngine;
/// <summary>
/// Contains spwan points for tutorial.
/// </summary>
public class TutorialSpawnPoints : MonoBehaviour,ISpawnPointsProvider
{
    [SerializeField] private Transform _playerSpawnPoint;
    [SerializeField] private Transform _enemySpawnPoint;
    /// <summary>
    /// These three public points are not read by the code in this class.
    /// </summary>
    public Transform FlyToPoint;
    public Transform LookAtPoint;
    public Transform MoveToPoint;

    public void GetPosition(int teamIndex, int spawnId, out Vector3 pos, out Quaternion rot)
	{
        var spawnPoint = teamIndex == 1 ? _playerSpawnPoint : _enemySpawnPoint;
    
        pos = spawnPoint.position;
        rot = spawnPoint.rotation;
 
    }

    public Vector3 GetBasePosition(int teamIndex)
    {
        return Vector3.zero;
    }
}
