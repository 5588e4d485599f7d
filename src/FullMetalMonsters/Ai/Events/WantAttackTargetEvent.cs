/*
 * Raised by SelectGoalState when any enemy-team player exists, switching to attack.
 */
namespace FullMetalMonsters.Ai.Events
{
	class WantAttackTargetEvent
	{
		
	}
}
