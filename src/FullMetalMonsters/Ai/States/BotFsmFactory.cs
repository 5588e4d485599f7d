/*
 * Builds each bot's state machine from match and config services. Create first loads the bot's
 * config for its strength, because the transitions below read its ChanceToChangeTarget. Every
 * state is created on the same BotData and wired to its own handlers. The bot starts in the
 * waiting state and cycles through goal selection, beacon capture, attack and NavMesh recovery as
 * states raise events.
 */
using System;
using FullMetalMonsters.Ai.Events;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Sounds;
using UnityEngine;

namespace FullMetalMonsters.Ai.States
{
	class BotFsmFactory : IBotFsmFactory
	{
		private readonly MatchParameters _matchParameters;
		private readonly ConfigService _configService;
		private readonly CoroutineRunner _coroutineRunner;

		public BotFsmFactory(
			MatchParameters matchParameters, 
			ConfigService configService,
			CoroutineRunner coroutineRunner)
		{
			_matchParameters = matchParameters;
			_configService = configService;
			_coroutineRunner = coroutineRunner;
		}

		public BotFsm Create(BotData botData)
		{
			// Create overwrites any existing Config on the passed data.
			botData.Config = _configService.GetBotSettings(botData.Strength);
		
			// Every listed objective currently gets the same graph, since CreateTeam delegates to
			// CreateSingle; any other objective value throws.
			switch (_matchParameters.MatchConfig.Objective)
			{
				case MatchObjective.Endless:
				case MatchObjective.FFA:
					return CreateSingle(botData);
					
				case MatchObjective.TDM:
				case MatchObjective.DOM:
					return CreateTeam(botData);
			}
			throw new ArgumentOutOfRangeException();
		}
		
		private BotFsm CreateTeam(BotData botData)
		{
			return CreateSingle(botData);
		}

		private BotFsm CreateSingle(BotData data)
		{
			BotFsm logicFsm = new BotFsm(data);
			DoNothingState waitSomeTime = new DoNothingState(data);
			AttackTargetState attackTarget = new AttackTargetState(data);
			SelectGoalState selectGoalState = new SelectGoalState(data);
			CatchBeaconState catchBeaconState = new CatchBeaconState(data);
			ReturningToNavMeshState returnToNavMeshState = new ReturningToNavMeshState(data);

			AddState(logicFsm, waitSomeTime)
				.On<TimerExpiredEvent>((tr, ev) => { tr.Switch(selectGoalState); })
				.On<ReceiveDamageEvent>((tr, ev) =>
				{
					if (logicFsm.Data.Config.ChanceToChangeTarget.Chance())
					{
						tr.Switch(attackTarget);
						attackTarget.CommandAttack(ev.InstanceId);
					}
				});

			// This handler is registered on the machine itself rather than on one state.
			logicFsm.On<StateFailedEvent>((tr, ev) => { tr.Switch(selectGoalState); });

			AddState(logicFsm, selectGoalState)
				.On<WantAttackTargetEvent>((tr, ev) => { tr.Switch(attackTarget); })
				.On<WantCatchBeaconEvent>((tr, ev) => { tr.Switch(catchBeaconState); })
				.On<WantWaitSomeTimeEvent>((tr, ev) => { tr.Switch(waitSomeTime); });
				
				
			AddState(logicFsm, catchBeaconState)
				.On<ReceiveDamageEvent>((tr, ev) =>
				{
					if (logicFsm.Data.Config.ChanceToChangeTarget.Chance())
					{
						tr.Switch(attackTarget);
						attackTarget.CommandAttack(ev.InstanceId);
					}
				})
				.On<LostPathEvent>((tr, ev) => { tr.Switch(returnToNavMeshState);});
			
			
			AddState(logicFsm, attackTarget)
				.On<StateFailedEvent>((tr, ev) => { tr.Switch(selectGoalState); })
				.On<ReceiveDamageEvent>((tr, ev) =>
				{
					// Damage from the target already being aimed at never triggers a retarget;
					// damage from anyone else retargets only when the chance roll succeeds.
					if (ev.InstanceId != attackTarget.AimingTarget && logicFsm.Data.Config.ChanceToChangeTarget.Chance())
					{
						tr.Switch(attackTarget);
						attackTarget.CommandAttack(ev.InstanceId);
					}
				})
				.On<LostPathEvent>((tr, ev) => { tr.Switch(returnToNavMeshState);});

			AddState(logicFsm, returnToNavMeshState)
				.On<OnNavMeshEvent>((tr, ev) => { tr.Switch(selectGoalState); });
			
			// The first state is the timed wait, so a new bot pauses before it chooses any goal.
			logicFsm.Start(waitSomeTime);
			return logicFsm;
		}

		/// <summary>
		/// Wires a state's Enter and Exit to the machine. On each update it passes the machine as
		/// the event router to DoUpdate, then calls CreateSample.
		/// </summary>
		private IStateDefinition AddState(IFsm fsm, IBotState state)
		{
			return fsm.In(state)
				.OnEnter(state.Enter)
				.OnExit(state.Exit)
				.OnUpdate(deltaTime =>
				{
					state.DoUpdate(deltaTime, fsm);
					state.CreateSample();
				});
		}
	}
}
