/*
 * Steers a bot to a beacon its team does not hold securely and shoots enemies along the way. The
 * value 255 means no beacon is chosen and 0 means no enemy target. The beacon is picked again on
 * every entry. The enemy target and its recompute tick carry over between entries.
 */
using FullMetalMonsters.Ai.Events;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Meta.Shared;
using UnityEngine;

namespace FullMetalMonsters.Ai.States
{
	class CatchBeaconState : BaseBotState
	{
		private byte _currentBeacon;
		private byte _currentTarget;
		private uint _recomputeTargetTime;

		public CatchBeaconState(BotData data) : base(data)
		{
		}

		public override void Enter()
		{
			_currentBeacon = 255;
			Move(null);

			base.Enter();
		}

		private BeaconState GetBeaconState(byte id)
		{
			return GameState.MatchState
				.BeaconStates
				.Find(u => u.Id == id);
		}

		/// <summary>
		/// Candidates are beacons owned by another team, or beacons a non-zero team other than the
		/// bot's is capturing. Each is weighted by inverse squared distance, so a beacon 10 units
		/// away (weight 0.01) is four times as likely as one 20 units away (0.0025). No candidate
		/// yields 255.
		/// </summary>
		private byte FindBest()
		{
			var list = GameState.MatchState
				.BeaconStates.FindAll(u => u.TeamId != Player.TeamId ||
				                           u.CapturingTeamId != 0 &&
				                           u.CapturingTeamId != Player.TeamId);
			
			var target = list.GetWeightedRandom(state =>
			{
				var targetBeaconPosition = state.Config.Position.ToVector3();
				float beaconDist = (targetBeaconPosition - Position).sqrMagnitude;
				return 1f / beaconDist;
			});

			if (target == null)
			{
				return 255;
			}
			
			return target.Id;
		}

		protected override void Update(float deltaTime, IFsmEventRouter eventRouter)
		{
			if (_currentBeacon == 255)
			{
				Move(null);
				_currentBeacon = FindBest();
			}

			if (_currentBeacon == 255)
			{
				eventRouter.Raise(new StateFailedEvent());
				return;
			}
			
			var bestBeacon = GetBeaconState(_currentBeacon);
			if (!Move(bestBeacon.Config.Position.ToVector3()))
			{
				eventRouter.Raise(new StateFailedEvent());
			}
			
			var bestBeaconPosition = bestBeacon.Config.Position.ToVector3();
			float beaconDist = (Position - bestBeaconPosition).magnitude;
			// Abilities are allowed only while the bot is outside the beacon's capture radius.
			CanUseAbilities = beaconDist > bestBeacon.Config.Radius;
			
			if (bestBeacon.TeamId == Player.TeamId)
			{
				// A beacon the team already owns, with no capture or only its own team capturing,
				// ends this goal.
				if (bestBeacon.CapturingTeamId == 0 || bestBeacon.CapturingTeamId == Player.TeamId)
				{
					eventRouter.Raise(new StateFailedEvent());
				}
			}
			
			if (GameState.LocalPlayerTick > _recomputeTargetTime)
			{
				// The integer Random.Range excludes its upper bound, so targets are re-evaluated
				// every 15 to 29 ticks.
				_recomputeTargetTime = (uint)(GameState.LocalPlayerTick + UnityEngine.Random.Range(15, 30));
				
				float radarRadius = Player.Weapons.MaxRange;
				
				Player enemyTarget = _currentTarget == 0 ? null : GetPlayer(_currentTarget);

				if (enemyTarget == null || !CanAimAt(enemyTarget))
				{
					Player t = null;
					// An enemy standing inside the beacon radius is checked first, but only while
					// the beacon lies within weapon range. An unaimable one there skips to the
					// next enemy. Otherwise the first aimable enemy within weapon range of the bot
					// is taken.
					foreach (var gameStatePlayer in GameState.Players)
					{
						if (gameStatePlayer.TeamId != Player.TeamId)
						{
							if (beaconDist < radarRadius && gameStatePlayer.DistToPoint(bestBeaconPosition) <= bestBeacon.Config.Radius)
							{
								if (!CanAimAt(t = gameStatePlayer))
								{
									continue;
								}
								break;
							}
							if (gameStatePlayer.DistToPoint(Position) < radarRadius && CanAimAt(gameStatePlayer))
							{
								t = gameStatePlayer;
								break;
							}
						}
					}
					_currentTarget = t != null ? t.PlayerId : (byte)0;
				}
			}

			Attack(_currentTarget == 0 ? null : GetPlayer(_currentTarget));
		}
	}
}
