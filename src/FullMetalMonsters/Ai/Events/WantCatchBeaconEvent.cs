/*
 * Raised by SelectGoalState to switch the bot to capturing a beacon.
 */
namespace FullMetalMonsters.Ai.Events
{
    class WantCatchBeaconEvent
    {
	
    }
}
