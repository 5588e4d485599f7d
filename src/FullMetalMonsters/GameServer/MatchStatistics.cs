/*
 * Collects per-player match results keyed by actor id, looking players up in the MatchParameters
 * it was built with. For each player, OnPlayerAdded must come first, then OnPlayerSpawned for an
 * instance before any damage from that instance; otherwise the dictionary lookups throw
 * KeyNotFoundException. Players whose type is NetworkReplacedByBot get no beacon or damage credit.
 */
using System.Collections.Generic;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Matchmaking.Protocol;
using UnityEngine;

namespace FullMetalMonsters.GameServer
{
	public class DamageStats
	{
		public float Amount;
	}

	public class PlayerStatistics
	{
		public string PlayerId;
		public byte TeamId;
		public string SquadId;

		public PlayerResultDto.Types.FinishType FinishType;

		/// <summary>
		/// Damage dealt, keyed by the source's spawned instance id, then by target instance id.
		/// </summary>
		public Dictionary<byte, Dictionary<byte, DamageStats>> Damage =
			new Dictionary<byte, Dictionary<byte, DamageStats>>();

		public int Scores;
		public int BeaconsCaptured;
	}

	public class ClientPlayerStatistic
	{
		public byte PlayerId;
		public Vector3 SpawnPosition;
		public float SpawnTime;
		public float ReceivedDamage;
		public float MeleeDamage;
		public float TotalDamage;
		public Dictionary<string, float> WeaponDamages = new Dictionary<string, float>();
	}

	public class MatchStatistics
	{
		public MatchParameters _parameters;
		public Dictionary<byte, PlayerStatistics> Players = new Dictionary<byte, PlayerStatistics>();

		public MatchStatistics(MatchParameters parameters)
		{
			_parameters = parameters;
		}

		public void OnPlayerAdded(byte playerId)
		{
			var player = _parameters.Players.Find((pl) => pl.Id == playerId);
			// Dictionary.Add throws ArgumentException if the same player id is added twice.
			Players.Add(playerId, new PlayerStatistics()
			{
				PlayerId = player.PlayerId,
				TeamId = player.Team,
				SquadId = player.SquadId
			});
		}

		public void OnPlayerSpawned(byte playerId, byte hangarId, byte instanceId)
		{
			// Spawning with an instance id this player already used throws, since Add rejects
			// duplicate keys.
			Players[playerId].Damage.Add(instanceId, new Dictionary<byte, DamageStats>());
		}

		public void OnPlayerBeaconCaptured(byte playerId)
		{
			if (_parameters.Players.Find((pl) => pl.Id == playerId)
				.PlayerType == PlayerType.NetworkReplacedByBot) return;
			Players[playerId].BeaconsCaptured++;
		}

		public void OnPlayerDamage(byte sourcePlayerId, byte sourceInstanceId, byte targetInstanceId, float Damage)
		{
			if (_parameters.Players.Find((pl) => pl.Id == sourcePlayerId)
				.PlayerType == PlayerType.NetworkReplacedByBot) return;
			// The first hit on a target creates its entry; later hits add to the same total.
			if (!Players[sourcePlayerId].Damage[sourceInstanceId].ContainsKey(targetInstanceId))
				Players[sourcePlayerId].Damage[sourceInstanceId].Add(targetInstanceId, new DamageStats());

			Players[sourcePlayerId].Damage[sourceInstanceId][targetInstanceId].Amount += Damage;
		}

		public void OnPlayerDisconnect(byte playerId)
		{
			// A recorded Leave is kept, so a later disconnect doesn't hide that the player left.
			if (Players[playerId].FinishType != PlayerResultDto.Types.FinishType.Leave)
				Players[playerId].FinishType = PlayerResultDto.Types.FinishType.Disconnect;
		}

		public void OnPlayerLeave(byte playerId)
		{
			Players[playerId].FinishType = PlayerResultDto.Types.FinishType.Leave;
		}

		public void OnPlayerReconnect(byte playerId)
		{
			// Resets to Ok even after a Leave.
			Players[playerId].FinishType = PlayerResultDto.Types.FinishType.Ok;
		}
	}
}
