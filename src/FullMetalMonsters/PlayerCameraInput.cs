/*
 * Registers with the simulation update service on construction and, on each tick, copies the
 * input's view direction into the camera rotation; End removes it from the queue.
 */
using FullMetalMonsters.Core;
using Zenject;

namespace FullMetalMonsters
{
namespace UI
{
	/// <summary>
	/// Updates the camera rotation from the input view direction
	/// </summary>
	public class PlayerCameraInput : Service, IUpdatable
	{
		[Inject]
		private IInputSource _input;
		[Inject]
		private ICameraController _camera;
		[Inject]
		private IMatch _match;

		#region IUpdatable
		public int UpdateQueue => 0;
		public System.Collections.Generic.LinkedListNode<IUpdatable> UpdateQueueNode { get; set; }
		IUpdateService _update;

		[Inject]
		public PlayerCameraInput(SimulationUpdateService update)
		{
			_update = update;
			// _update must already be assigned here because Begin adds this object to that queue.
			Begin();
		}

		public override void Begin()
		{
			base.Begin();
			_update.AddToUpdateQueue(this);
		}

		public override void End()
		{
			base.End();
			_update.RemoveFromUpdateQueue(this);
		}

		public void DoUpdate(float delta)
		{
			_camera.Rotation = _input.ViewDirection;

		}
		#endregion
	}
}
}
