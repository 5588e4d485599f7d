/*
 * Carries one finished match's state, parameters and local-player flags to the post-game screen,
 * including an optional locally computed result.
 */
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Matchmaking.Protocol;

namespace FullMetalMonsters.Meta.Ui.PostGameScreen
{
	public class MatchResultSave
	{
		public MatchState MatchState;
		public MatchParameters MatchParameters;
		public float Duration;
		public bool IsAlive;
		public byte LocalPlayerId;
		public bool IsLocal;
		public bool IsOnline;
		public CalculatedBattleResultDto LocalMatchResult;
	}
}
