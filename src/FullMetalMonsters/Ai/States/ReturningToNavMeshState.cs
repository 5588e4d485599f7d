/*
 * Recovers a bot that is off the NavMesh by steering it straight toward a nearby NavMesh point.
 * Enter searches at once. When no point is held, Update retries only after a countdown of 15 to 29
 * updates. Each update raises OnNavMeshEvent as soon as the bot's position samples onto the mesh
 * within Size, and it still issues a move that update.
 */
using FullMetalMonsters.Ai.Events;
using FullMetalMonsters.Core;
using UnityEngine;
using UnityEngine.AI;

namespace FullMetalMonsters.Ai.States
{
	class ReturningToNavMeshState : BaseBotState
	{
		private Vector3? _targetPoint;
		private const float MaxRange = 15f;
		private int _timeToUpdate;

		public ReturningToNavMeshState(BotData data) : base(data)
		{
		}

		public override void Enter()
		{
			_targetPoint = null;
			_targetPoint = FindPointOnNavMesh();
			_timeToUpdate = UnityEngine.Random.Range(15, 30);
			
			base.Enter();
		}

		public override void Exit()
		{
			_targetPoint = null;
			base.Exit();
		}

		protected override void Update(float deltaTime, IFsmEventRouter eventRouter)
		{
			// The countdown is measured in Update calls, not seconds.
			--_timeToUpdate;
			if (!_targetPoint.HasValue && _timeToUpdate <= 0)
			{
				_targetPoint = FindPointOnNavMesh();
				_timeToUpdate = UnityEngine.Random.Range(15, 30);
			}
			
			NavMeshHit hit;
			if (IsPointOnNavMesh(Position, out hit))
			{
				eventRouter.Raise(new OnNavMeshEvent());
			}
			
			Move(_targetPoint);
		}

		public override Vector3 MoveDirection
		{
			get
			{
				if (!_targetPoint.HasValue)
				{
					return base.MoveDirection;
				}
				
				// With a target held, the direction is a straight unit vector to it, replacing the
				// base steering.
				return (_targetPoint.Value - Position).normalized;
			}
		}
		
		private bool IsPointOnNavMesh(Vector3 point, out NavMeshHit hit)
		{
			return NavMesh.SamplePosition(point, out hit, Size, AreaMask);
		}

		/// <summary>
		/// Tests 12 points 30 degrees apart on a horizontal circle of radius findRange around the
		/// bot, starting at a random angle in [0, 30). The first hit is stored in _targetPoint and
		/// returned.
		/// </summary>
		private Vector3? FindPointOnNavMesh(Vector3 center, float findRange)
		{
			Vector3 from = Position;
			Vector3 to = Vector3.forward * findRange;
			
			float startAngle = UnityEngine.Random.Range(0f, 360f / 12);
			int tries = 0;
			for (float angle = startAngle; angle < startAngle + 360f; angle += 360f / 12)
			{
				var step = from + Quaternion.Euler(0f, angle, 0f)*to;
				NavMeshHit hit;
				if (IsPointOnNavMesh(step, out hit))
				{
					return (_targetPoint = hit.position);
				}
				++tries;
			}
			return null;
		}

		private Vector3? FindPointOnNavMesh()
		{
			Vector3 center = Position;
			NavMeshHit hit;
			if (IsPointOnNavMesh(center, out hit))
			{
				return (_targetPoint = hit.position);
			}
			// Rings grow by Size while below 15; with Size 2 that is radii 2 through 14, at most
			// 84 samples. A ring hit has already been stored in _targetPoint, so that value is
			// returned.
			for (float radius = Size; radius < MaxRange; radius += Size)
			{
				var target = FindPointOnNavMesh(center, radius);
				if (target.HasValue)
				{
					return _targetPoint;
				}
			}
		
			return null;
		}
	}
}
