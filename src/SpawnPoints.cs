/*
 * Collects the children of each team root as spawn points, keyed by the root's list position. It
 * answers spawn-position and base-position queries for 1-based team indices.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Represents spawn points for every team on level.
/// Teams should be divides onto spawn regions.
/// </summary>
public class SpawnPoints : MonoBehaviour,ISpawnPointsProvider
{
    [SerializeField] private List<Transform> _teamsRoots;

    private Dictionary<int, List<Transform>> _spawnPositions = new Dictionary<int, List<Transform>>();

    private void Awake()
    {
        _spawnPositions = GetAllSpawnPoints();
    }

    /// <summary>
    /// Child order in the hierarchy sets spawn order, and a root with no children gives an empty
    /// list.
    /// </summary>
    public Dictionary<int, List<Transform>> GetAllSpawnPoints()
    {
        var allSpawnPositions = new Dictionary<int, List<Transform>>();
        int teamIndex = 0;
        foreach (var teamRoot in _teamsRoots)
        {
            var teamSpawnPoints = new List<Transform>();
            for (var childIndex = 0; childIndex < teamRoot.childCount; childIndex++)
            {
                teamSpawnPoints.Add(teamRoot.GetChild(childIndex));
            }

            allSpawnPositions.Add(teamIndex, teamSpawnPoints);
            teamIndex++;
        }

        return allSpawnPositions;
    }

	public void GetPosition(int teamIndex, int spawnId, out Vector3 pos, out Quaternion rot)
	{
        // teamIndex is 1-based and wraps over the team count. C# remainder keeps the sign, so 0
        // gives -1, which is not a key.
        var team = (teamIndex - 1) % (_spawnPositions.Count);
        // Offsetting spawnId by the team staggers teams. With 2 teams of 3 points, teamIndex 2 and
        // spawnId 2 give team 1, point 0.
        var spawnPoint = _spawnPositions[team][(spawnId + team) % (_spawnPositions[team].Count)];
        pos = spawnPoint.position;
        rot = spawnPoint.rotation;
		Debug.Log("Spawned on:" + team + " | " + spawnId);

    }
    public Vector3 GetBasePosition(int teamIndex)
    {
        var totalPos = Vector3.zero;
        var team = (teamIndex - 1) % (_spawnPositions.Count);
        _spawnPositions[team].ForEach(spawn => totalPos += spawn.position);
        var count = _spawnPositions[team].Count;
        // Returns the average position of the team's spawn points.
        return new Vector3(totalPos.x / count, totalPos.y / count, totalPos.z / count);
    }

}
