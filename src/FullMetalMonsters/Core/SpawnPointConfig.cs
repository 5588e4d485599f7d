/*
 * One spawn location with position, rotation and a team id.
 */
namespace FullMetalMonsters.Core
{
    public class SpawnPointConfig
    {
        public Vector3Shared Position;
        public QuaternionShared Rotation;
        public byte TeamId;
    }
}
