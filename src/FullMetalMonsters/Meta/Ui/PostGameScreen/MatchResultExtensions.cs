/*
 * Looks up player, score, team and colour data in saved match results and game state, matching
 * players by id. Lookups that use First throw when the id is absent.
 */
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Meta.Ui.PostGameScreen;
using UnityEngine;

namespace FullMetalMonsters.Meta.Ui.PostGameScreen
{
	public static class MatchResultExtensions
	{
		public static byte InstanceIdToPlayerId(this GameState state, int id)
		{
			var player = state.Players.FirstOrDefault(u => u.InstanceId == id);
			// Returns 0 when no player has the given instance id.
			return player == null ? (byte) 0 : player.PlayerId;
		}

		public static PersonalScore GetPlayerScore(this MatchResultSave save, byte playerId)
		{
			return save.MatchState.PlayerScore.First(pair => pair.Key == playerId).Value;
		}
		
		public static byte GetPlayerTeamId(this MatchResultSave save, byte playerId)
		{
			return save.MatchParameters.Players.First(u => u.Id == playerId).Team;
		}
		
		public static Color GetTeamColor(this IMatch match, byte teamId)
		{
			// Loads the colours config on every call. Team 0 gets the default colour, the local
			// player's team gets the ally colour, and every other team gets the enemy colour.
			var config = ColorsConfig.Load();
			if (teamId == 0)
				return config.DefaultTeamColor;
			return match.GetPlayerTeam() == teamId ? config.AlliesColor : config.EnemiesColor;
		}
	}
}
