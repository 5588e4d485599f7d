/*
 * Marker event that returns a bot from NavMesh recovery to goal selection.
 */
namespace FullMetalMonsters.Ai.Events
{
	class OnNavMeshEvent
	{
	}
}
