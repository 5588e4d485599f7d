/*
 * Each update chooses one goal and raises one event for it: beacon capture when beacons exist and
 * the Aggression roll fails, otherwise attack when any other-team player exists, otherwise
 * waiting.
 */
using System.Linq;
using FullMetalMonsters.Ai.Events;
using FullMetalMonsters.Meta.Shared;

namespace FullMetalMonsters.Ai.States
{
	class SelectGoalState : BaseBotState
	{
		public SelectGoalState(BotData data) : base(data)
		{
		}

		protected override void Update(float deltaTime, IFsmEventRouter eventRouter)
		{
			var team = Player.TeamId;
			
			if (GameState.Beacons.Any() && !Settings.Aggression.Chance())
			{
				eventRouter.Raise(new WantCatchBeaconEvent());
				return;
			}
			
			var enemy = GameState.Players.Find(u => u.TeamId != team);
			if (enemy != null)
			{
				eventRouter.Raise(new WantAttackTargetEvent());
				return;
			}
			
			eventRouter.Raise(new WantWaitSomeTimeEvent());
		}
	}
}
