/*
 * Raised when DoNothingState's wait runs out, which leads to goal selection.
 */
namespace FullMetalMonsters.Ai.Events
{
	class TimerExpiredEvent
	{
	}
}
