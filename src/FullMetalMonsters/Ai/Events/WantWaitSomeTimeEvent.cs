/*
 * Raised by SelectGoalState when there is nothing to capture or attack.
 */
namespace FullMetalMonsters.Ai.Events
{
	class WantWaitSomeTimeEvent
	{
		
	}
}
