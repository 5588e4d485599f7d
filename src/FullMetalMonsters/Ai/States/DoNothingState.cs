/*
 * Idles the bot for a random time drawn from its settings, then raises TimerExpiredEvent.
 */
using FullMetalMonsters.Ai.Events;
using UnityEngine;

namespace FullMetalMonsters.Ai.States
{
	class DoNothingState : BaseBotState
	{
		private float _waitTimer;

		public DoNothingState(BotData data) : base(data)
		{
		}

		public override void Enter()
		{
			base.Enter();
			ClearInput();
			CommandWait();
		}

		public void CommandWait()
		{
			// The float Random.Range includes both ends, so the wait lies between MinWaitTime and
			// MaxWaitTime inclusive.
			CommandWait(UnityEngine.Random.Range(Settings.MinWaitTime, Settings.MaxWaitTime));
		}

		public void CommandWait(float time)
		{
			_waitTimer = time;
		}

		protected override void Update(float deltaTime, IFsmEventRouter eventRouter)
		{
			_waitTimer -= deltaTime;
			// The event is raised on every update once the timer is at or below zero, until the
			// machine leaves this state.
			if (0f >= _waitTimer)
			{
				eventRouter.Raise(new TimerExpiredEvent());
			}
		}

		public override void DebugTextInfo(BotExtensions.IDebugLabel label)
		{
			base.DebugTextInfo(label);
			label.AppendLine("WaitTime :{0}", _waitTimer.ToString("F1"));
		}
	}
}
