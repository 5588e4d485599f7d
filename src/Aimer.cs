/*
 * Turns the Root transform toward a target point by a limited amount on each simulation tick. The
 * constructor adds the aimer to the SimulationUpdateService queue and Dispose removes it. The
 * Factory registers each new aimer with Zenject's DisposableManager so that removal runs when the
 * container is torn down. Target either returns the stored point or, for a live aimed IAimTarget,
 * leads that target by its velocity.
 */
using System.Collections.Generic;
using FullMetalMonsters.Core;
using UnityEngine;
using Zenject;

public class Aimer : IUpdatable, System.IDisposable, IAimer
{
	public Aimer(SimulationUpdateService updateService)
	{
		_updateService = updateService;
		_updateService.AddToUpdateQueue(this);
	}

    public void DoUpdate(float delta)
    {
		if(Root == null)
        {
			return;
        }

		// Copying another transform overrides all turning: Target becomes one unit ahead along its
		// forward and its rotation is copied as is.
		if(_targetToInherit != null)
        {
			Target = Root.position + _targetToInherit.forward;
			Root.rotation = _targetToInherit.rotation;
			return;
        }

		var vectorToTarget = Target - Root.position;
		Vector3 crossVector;
		var angle = FullMetalMonsters.Core.Utils.AngleBetweenVectors(vectorToTarget.normalized, Root.forward.normalized, out crossVector);
		// Snaps when the remaining angle fits in this tick's turn budget; otherwise rotates by
		// exactly TurnRate * delta about the cross axis.
		if (TurnRate * delta > angle)
		{
            Root.rotation = Quaternion.LookRotation(vectorToTarget.normalized, Vector3.up);
		}
        else
        {
			Root.rotation = Quaternion.LookRotation(Quaternion.AngleAxis(TurnRate * delta, crossVector) * Root.forward, Vector3.up);
		}
	}

    public int UpdateQueue { get; private set; }
    public LinkedListNode<IUpdatable> UpdateQueueNode { get; set; }

    public void Dispose()
    {
        _updateService.RemoveFromUpdateQueue(this);
    }

    public Transform Root { get; set; }
	public Vector3 Target
    {
        get
        {
			// The cast gives null for anything that is not a MonoBehaviour and, through Unity's
			// equality, for a destroyed one.
			if(AimingTarget as MonoBehaviour == null)
            {
				return _targetPosition;
            }

			if(IsTargetAimed)
            {
				var pointToAim = AimingTarget.AimPoint;
				var speedSq = ProjectileSpeed * ProjectileSpeed - AimingTarget.Velocity.sqrMagnitude;
				// Skips the square root and the division when there is no fixed lead time and the
				// projectile is no faster than the target.
				if(PredictionTime <= 0 && speedSq <= 0)
				{
					return pointToAim;
				}
				// Lead time is PredictionTime if positive, else distance over sqrt(projectile
				// speed² − target speed²); speeds 10 and 6 give 8, so a target 40 units away is
				// led by 5 seconds of its velocity.
				var timeToUse = PredictionTime > 0 ? PredictionTime : (Root.position - pointToAim).magnitude / Mathf.Sqrt(speedSq);
				return pointToAim + AimingTarget.Velocity * timeToUse;
            }

            return _targetPosition;
        }
		set
        {
			_targetPosition = value;
        }
	}

    public bool IsTargetAimed { get; set; }
    public IAimTarget AimingTarget { get; set; }
    public void InheritTransformRotation(Transform target)
    {
		_targetToInherit = target;
    }

	public float TurnRate { get; set; }
	public float ProjectileSpeed { get; set; }

    /// <summary>
    /// Removes before changing UpdateQueue because UpdateService finds the node's list by this
    /// value.
    /// </summary>
    public void SetUpdateQueue(int val)
    {
        _updateService.RemoveFromUpdateQueue(this);

        UpdateQueue = val;
        _updateService.AddToUpdateQueue(this);
    }

    public float PredictionTime { get; set; }
    private readonly SimulationUpdateService _updateService;

    public class Factory : PlaceholderFactory<Aimer>
    {
        private readonly DiContainer _diContainer;

        public Factory(DiContainer diContainer)
        {
            _diContainer = diContainer;
        }

        public override Aimer Create()
        {
            var aimer = _diContainer.Instantiate<Aimer>();
            _diContainer.Resolve<DisposableManager>().Add(aimer);
            return aimer;
        }
    }

    Transform _targetToInherit;
    Vector3 _targetPosition;
}
