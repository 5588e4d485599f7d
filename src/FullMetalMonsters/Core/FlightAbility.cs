/*
 * Controls flight for a player whose physics is FlyingPlayerPhysic, and picks a control scheme
 * each tick from MatchSettings.FlyByOneButton. In the one-button scheme a press takes off or lands
 * under a shared cooldown. When landing isn't possible, the press instead rewrites the input into
 * a forward dive. In the two-button scheme the ability's FlightAbilityInput chooses up, down or
 * hover, vertical motion uses MovePosition, and DOTween tweens animate take-off and landing,
 * blocking control until they finish. Only the cooldown and the flying flag go through
 * FlightState; the tweener and the landing timer are local.
 */
using System;
using DG.Tweening;
using FullMetalMonsters.Configs;
using static FullMetalMonsters.Core.InputData;
using Newtonsoft.Json;
using UnityEngine;

namespace FullMetalMonsters.Core
{
    public class FlightAbility : Ability<FlightAbilityConfigData>
    {
	    private MatchSettings _matchSettings;
		private ushort _cooldown;
		private bool _isFlying;
		private int _direction;
		private float _speed;
		private Tweener _takeOffTweener;
		private float _landingDelay;
		private float _landingTimer;

		
		private FlyingPlayerPhysic _flyingPhys;
		
		
		public override bool IsActive { get { return true; } }

		protected override void Init()
		{
			_matchSettings = Utils.TryToResolve<MatchSettings>();
			var configService = Utils.TryToResolve<ConfigService>();
			// LandingDelay is in seconds, defaulting to 1, and is counted down by delta in the
			// two-button landing logic.
			_landingDelay = configService.GetDesignFloat("LandingDelay", 1f);
			// The as cast yields null when the player's physic is another type.
			_flyingPhys = _player.Physic as FlyingPlayerPhysic;
		}
		protected override void TriggerAbility(InputFrame input)
		{
			//Do nothing
		}

		/// <summary>
		/// This method is called: on game state synchronization, after full simulation, and after session reset
		/// </summary>
		public override void ApplyState(AbilityState state, InputFrame input, bool initial)
		{
			FlightState flightState = (state as FlightState);

			_cooldown = flightState.Cooldown;
			_isFlying = flightState.IsFlying;
		}

		/// <summary>
		/// This method will be called before including snapshot to the game state of other clients
		/// </summary>
		public override void SaveState(AbilityState state)
		{
			(state as FlightState).Cooldown = _cooldown;
			(state as FlightState).IsFlying = _isFlying;
		}

		/// <summary>
		/// _MUST_ do all aproporiate action
		/// </summary>

		public override void Update(float delta, InputFrame input)
		{
			if (_matchSettings.FlyByOneButton)
			{
				OneButtonControl(delta, input);
			}
			else
			{
				TwoButtonControl(delta, input);
			}
		}

		private void OneButtonControl(float delta, InputFrame input)
		{
			// Here the cooldown ticks down before the press check, so a press on the tick it
			// reaches 0 is accepted.
			if (_cooldown > 0)
				--_cooldown;

			if ((input.Buttons).HasFlag(ControlButton))
			{
				if (_isFlying)
				{
					if (_flyingPhys.CanLand)
					{
						if (_cooldown == 0)
						{
							_isFlying = false;
							_cooldown = (ushort) (_config.Cooldown*_config.LogicConfig.SimulationFreq);
						}
					}
					else
					{
						// With landing blocked, holding the button replaces the frame's view and
						// move with the body's forward direction pointed downward and normalized.
						input.ViewDirection = _player.Physic.Body.transform.forward;
						input.ViewDirection.y = -0.7f; //Уголок полета вниз
						input.ViewDirection.Normalize();
						input.Move = input.ViewDirection;
					}
				}
				else if (_cooldown == 0)
				{
					_isFlying = true;
					_cooldown = (ushort) (_config.Cooldown*_config.LogicConfig.SimulationFreq);
				}
			}
			
			// The flag is pushed to physics every tick, pressed or not.
			_flyingPhys.SetIsFlying(_isFlying);
		}

		private void TwoButtonControl(float delta, InputFrame input)
		{
			// CheckTweener drops a finished tween; while one is still running, the whole tick's
			// input is skipped.
			if(_takeOffTweener!=null)
			{
				
				CheckTweener();
				
				if (_takeOffTweener != null)
					return;
			}

			// Read once, before any movement, so the landing check below uses this tick's starting
			// position.
			var canLand = _flyingPhys.CanLand;
			
			if ((input.Buttons).HasFlag(ControlButton))
			{
				var flightinput = input.AbilitiesInput.GetAbilityInputByAbilityMask(AbilityState.AbilitiesMask.Flight) as FlightAbilityInput;

				// Without a flight input the method returns before SetIsFlying, so physics keeps
				// its previous flag this tick.
				if (flightinput == null) { return; }

				switch (flightinput.Value)
				{
					case FlightAbilityInput.Direction.None:
						_direction = 0;
						_speed = 0;
						break;
					case FlightAbilityInput.Direction.Up:
						_direction = 1;
		                _speed = _flyingPhys.FlyUpSpeed ;
						break;
					case FlightAbilityInput.Direction.Down:
						_direction = -1;
		                _speed = _flyingPhys.FlyDownSpeed ;
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
				// Being airborne is derived from the grounded check, overriding the flag from the
				// last snapshot.
				_isFlying = !_flyingPhys.IsGrounded;
			    if (_isFlying)
				{

					// In the air, moving up is always allowed, but moving down only while landing
					// isn't possible; hover (direction 0) leaves the position unchanged.
					if (!canLand || _direction>0 )
			            _flyingPhys.Body.MovePosition(_flyingPhys.Body.position+(_direction*(_speed*delta)*Vector3.up));
				}
				else if (_direction > 0)
				{
					_isFlying = true;

		            // Take-off lifts the transform by MinLandingDistance over 0.5 s, and physics
		            // is told it is flying only when the tween completes.
		            _takeOffTweener = _flyingPhys.transform.DOMoveY(_flyingPhys.transform.position.y + _flyingPhys.MinLandingDistance, 0.5f);
		            _takeOffTweener.onComplete += SetIsFlyingTrue;
					_takeOffTweener.Play();
				}
			}
			if (canLand && _isFlying)
			{
				var flightinput = input.AbilitiesInput.GetAbilityInputByAbilityMask(AbilityState.AbilitiesMask.Flight) as FlightAbilityInput;
				if (flightinput?.Value == FlightAbilityInput.Direction.Down)
				{
					// _landingTimer starts at 0, so the first landing happens at once; after that,
					// Down must be held for LandingDelay seconds, since releasing it resets the
					// timer.
					if (_landingTimer <= 0)
					{
						_isFlying = false;

						RaycastHit hit;

						Physics.Raycast(_flyingPhys.transform.position, Vector3.down, out hit);

						// The landing tween lowers the transform to the height of the ground found
						// by the downward raycast.
						_takeOffTweener = _flyingPhys.transform.DOMoveY(hit.point.y , 0.5f);
						// SetIsFlyingFalse is tied to onKill, so it runs whenever the tween is
						// killed, including by CheckTweener.
						_takeOffTweener.onKill += SetIsFlyingFalse;
						_takeOffTweener.Play();
						_landingTimer = _landingDelay;
					}
					else _landingTimer -= delta;
				}
				else
				{
					_landingTimer = _landingDelay;
				}
			}
			_flyingPhys.SetIsFlying(_isFlying);
		}

		void SetIsFlyingFalse() { _flyingPhys.SetIsFlying(false); }
		void SetIsFlyingTrue() { _flyingPhys.SetIsFlying(true); }

		/// <summary>
		/// IsActive turns false once DOTween has killed the tween. The method then completes it,
		/// detaches the handlers, clears the reference and returns true.
		/// </summary>
		bool CheckTweener()
		{
			if(!_takeOffTweener.IsActive())
			{
				_takeOffTweener.Kill(true);
				_takeOffTweener.onComplete -= SetIsFlyingTrue;
				_takeOffTweener.onComplete -= SetIsFlyingFalse;
				_takeOffTweener = null;
				return true;
			}
			return false;
		}


    }
}
