/*
 * Static fields hold bot toggles and tuning values that every bot shares, so any change applies to
 * all bots.
 */
namespace FullMetalMonsters.Ai.States
{
	internal static class BotSettings
	{
		public static bool AllowBotFiring = true;
		public static bool AllowBotMovement = true;
		public static bool ShowAiDebugText = false;
		public static float RandomPositionRange = 30f;
		public static float TimeOnPositionToBreakMovement = 1f;
		public static float MinReachDistance = 2f;
	}
}
