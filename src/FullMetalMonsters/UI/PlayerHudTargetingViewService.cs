/*
 * Copies the input service's target-lock flag onto the touch input view on each simulation update,
 * and skips updates where no input exists yet.
 */
using FullMetalMonsters.Core;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.UI
{
	public class PlayerHudTargetingViewService : UpdatableService
	{
		private readonly ITouchInputView _touchInputView;
		private readonly PlayerInputService _inputService;

		[Inject]
		public PlayerHudTargetingViewService (ITouchInputView touchInputView, SimulationUpdateService update,
		                                      PlayerInputService inputService)
			: base(update)
		{
			_inputService = inputService;
			_touchInputView = touchInputView;
			Begin();
		}

		public override void DoUpdate(float delta)
		{
			// With no input, the view keeps its last lock state.
			if (_inputService.Input != null)
			{
				_touchInputView.IsTargetLocked = _inputService.Input.IsTargetLocked;
			}
		}

		public override int UpdateQueue
		{
			get { return 1; }
		}
	}
}
