/*
 * Marker event that moves a bot from beacon or attack states toward the NavMesh.
 */
namespace FullMetalMonsters.Ai.Events
{
	class LostPathEvent
	{
	}
}
