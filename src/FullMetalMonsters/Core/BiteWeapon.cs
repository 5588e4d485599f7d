/*
 * Runs a melee bite for one player on the simulation update queue. Each tick it rebuilds the list
 * of enemies inside the bite cone, counts down a cooldown and a damage delay, and starts a bite
 * when the cooldown is over and a target exists. When the damage delay ends, it damages the
 * best-weighted enemy still in the cone and plays a hit sound chosen by that enemy's material.
 * Inject must be called before the first update because it fills the sender identity and registers
 * the weapon; Dispose unregisters it.
 */
using System;
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core.Network;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Core
{
	public class BiteWeapon : IUpdatable, IDisposable
	{
		private readonly SimulationUpdateService _updateService;
		private readonly DinoConfigData _dinoConfigData;
		private readonly GameState _state;
		private readonly DamageInfo _damageInfo;

		private readonly List<Player> _targets = new List<Player>();
		/// <summary>
		/// Time left before another bite may start. It can drop slightly below zero for one tick,
		/// and that overshoot is carried into the next cooldown by the += below.
		/// </summary>
		private float                 _nextShotTime;
		/// <summary>
		/// Delay between the start of a bite and the moment its damage lands; 0 means no bite is
		/// pending.
		/// </summary>
		private float                 _damageTime;
		public  ISoundConsumer      SoundConsumer { get; set; }

		public float Damage { get { return _dinoConfigData.BiteDamage; } }
		public float Range  { get { return _dinoConfigData.BiteRange; } }

		[Inject]
		public BiteWeapon( SimulationUpdateService updateService, DinoConfigData dinoConfigData, GameState gameState )
		{
			_state = gameState;
			_updateService = updateService;
			_dinoConfigData = dinoConfigData;
			_damageInfo = new DamageInfo { Config = _dinoConfigData, Type = DamageType.Bite };
		}

		/// <summary>
		/// Sets the ids used to find the owner and to skip teammates, then registers the weapon for
		/// updates, so DoUpdate never runs before these ids are set.
		/// </summary>
		public void Inject(byte instanceId, byte playerId, byte teamId)
		{
			_damageInfo.TeamId = teamId;
			_damageInfo.SenderInstanceId = instanceId;
			_damageInfo.SenderPlayerId = playerId;
			_updateService.AddToUpdateQueue(this);
		}

		public void DoUpdate(float delta)
		{
			// Targets are rebuilt before a pending bite resolves, so damage goes to whoever is in
			// the cone when the delay ends, not when the bite started.
			FindAvailableTargets();

			_nextShotTime = _nextShotTime <= 0 ? 0 : _nextShotTime - delta;
			if (_damageTime > 0)
			{
				_damageTime -= delta;
				if (_damageTime <= 0)
				{
					var target = FindDamagedTarget(_targets);
					if (target != null)
					{
						ApplyDamage(target);
						// Only Tissue and Metal have hit sounds; any other material, or a target
						// without the component, plays nothing.
						switch (target.GetComponent<MaterialTypeComponent>()?.Type)
						{
							case MaterialType.Tissue:
								PlaySound(_dinoConfigData.BiteTissueHitSound);
								break;
							case MaterialType.Metal:
								PlaySound(_dinoConfigData.BiteMetalHitSound);
								break;
						}
					}

					_damageTime = 0;
				}
			}
			if (_nextShotTime > 0)
				return;

			if (_targets.Count > 0)
			{
				// Example: BiteTimeout 1.0 and a cooldown that ended at -0.01 give 0.99, which
				// keeps the bite rhythm from drifting with tick size.
				_nextShotTime += _dinoConfigData.BiteTimeout;
				_damageTime += _dinoConfigData.BiteTimer;
				PlaySound(_dinoConfigData.BiteDamageSound);
			}
		}

		public int                        UpdateQueue     { get{ return (int)UpdateQueues.WeaponApply; } }
		public LinkedListNode<IUpdatable> UpdateQueueNode { get; set; }
		public bool                       IsActive        { get { return _nextShotTime > 0; } }

		public void Dispose() { _updateService.RemoveFromUpdateQueue(this); }

		private void FindAvailableTargets()
		{
			// A missing or stunned owner leaves this list empty, so no bite starts, and a pending
			// bite resolves with no target and is cleared.
			_targets.Clear();

			Player owner = _state.Players.Find(u => u.InstanceId == _damageInfo.SenderInstanceId);
			if (owner != null && !owner.IsStunned)
			{
				Vector3 ownDirection = owner.transform.forward;
				Vector3 ownPosition = owner.transform.position;
				// Compared against the squared distance so no square root is needed.
				float biteRangeSq = (_dinoConfigData.BiteRange) * (_dinoConfigData.BiteRange);
				foreach (Player target in _state.Players)
				{
					// Excludes the owner itself and every player on the owner's team.
					if (target.InstanceId == _damageInfo.SenderInstanceId || target.TeamId == _damageInfo.TeamId)
						continue;

					Vector3 delta = target.transform.position - ownPosition;
					float angle = Utils.AngleBetweenVectors(ownDirection, delta);
					if (angle <= _dinoConfigData.BiteAngle && delta.sqrMagnitude <= biteRangeSq)
					{
						_targets.Add(target);
					}
				}
			}
		}

		/// <summary>
		/// Sums two scores, each 1 at the best spot and 0 at the edge of the cone. Example:
		/// BiteRange 4 and a target 2 away gives 0.5; BiteAngle 60 and an angle of 15 gives 0.75;
		/// the weight is 1.25.
		/// </summary>
		private float ComputeBiteWeight(Player player, Player own)
		{
			var transform = own.transform;
			float range = _dinoConfigData.BiteRange;
			var delta = player.transform.position - transform.position;
			var deltaAngle = Utils.AngleBetweenVectors(transform.forward, delta);
			float distanceWeight = (range - delta.magnitude)/range;
			float angleWeight = (_dinoConfigData.BiteAngle - Mathf.Abs(deltaAngle))/_dinoConfigData.BiteAngle;
			return distanceWeight + angleWeight;
		}

		/// <summary>
		/// Returns null for an empty list, otherwise the entry with the highest bite weight, the
		/// first on a tie.
		/// </summary>
		private Player FindDamagedTarget(List<Player> targets)
		{
			if (targets.Count == 0)
				return null;

			Player own = _state.Players.Find(u => u.InstanceId == _damageInfo.SenderInstanceId);

			Player resultTarget = targets[0];
			float resultWeight = ComputeBiteWeight(resultTarget, own);
			for (int i = 1; i < targets.Count; i++)
			{
				Player player = targets[i];
				float computeBiteWeight = ComputeBiteWeight(player, own);
				if (computeBiteWeight > resultWeight)
				{
					resultTarget = player;
					resultWeight = computeBiteWeight;
				}
			}
			return resultTarget;
		}

		private void ApplyDamage(Player player)
		{
			_state.AddDamage(player, player.InstanceId, new DamageInstance(DamageType.Bite, _damageInfo, Damage));
		}

		private void PlaySound(string soundEvent)
		{
			if (SoundConsumer == null || String.IsNullOrEmpty(soundEvent))
				return;
			SoundConsumer.PushSoundEvent(soundEvent);
		}

	}
}
