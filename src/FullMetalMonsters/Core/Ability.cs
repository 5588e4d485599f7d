using FullMetalMonsters.Core.Network;
using FullMetalMonsters.FX;
using static FullMetalMonsters.Core.InputData;
using FullMetalMonsters.Configs;
using UnityEngine;

namespace FullMetalMonsters.Core
{
	// Interface defining ability: input, applying to state, saving to state, consume input and gamestate, have action logic
	public interface IAbility {
		bool IsActive {get; }
		ButtonsEnum ControlButton { get; set; }

		/// <summary>
		/// Init by game state, MUST INITIALIZE STATICS
		/// </summary>
		void InjectData(AbilityConfigData configs, Player player, GameState state, IResourceFactory resourceFactory);
		/// <summary>
		/// Method must return active configuration
		/// </summary>
		/// <returns></returns>
		AbilityConfigData GetConfig();

		/// <summary>
		/// Initialization call after connection is established
		/// </summary>
		void InjectIds(byte playerId, byte instanceId, byte teamId, bool isEnemy);
		/// <summary>
		/// This method is called: on game state synchronization, after full simulation, and after session reset
		/// </summary>
		void ApplyState(AbilityState state, InputFrame input, bool initial);
		/// <summary>
		/// This method is called before including snapshot to the game state of other clients
		/// </summary>
		void SaveState(AbilityState state);
		/// <summary>
		/// _MUST_ do all aproporiate action
		/// </summary>
		void Update(float delta, InputFrame input);
		
		/// <summary>
		/// Called when we recieve non zero damage. Known limitation -- you can't change damage source here, but you can use this method to read it.
		/// </summary>
		void OnDamageReceived(DamageInstance info);
		
		/// <summary>
		/// Perform closing logic before the destruction
		/// </summary>
		void Release();
	}

	/// <summary>
	/// Base for abilities with a typed config. Derived classes own their tick counters, and
	/// SaveState/ApplyState must round-trip every counter so a resynchronised client continues from
	/// the same tick.
	/// </summary>
	public abstract class Ability<TConfig> : IAbility where TConfig : AbilityConfigData {
		
		public abstract bool IsActive { get; }
		public ButtonsEnum ControlButton { get; set; }
		
		protected const int MaxTicksToReplayEffect = 10;
		
		protected TConfig _config;
		protected Player _player;
		protected GameState _gameState;
		protected ComplexVisualEffect _fx;
		private ISoundConsumer _consumer;
		protected VisualEffectParams _params = new VisualEffectParams();
		
		protected abstract void TriggerAbility(InputFrame input);

		public abstract void ApplyState(AbilityState state, InputFrame input, bool initial);

		public abstract void SaveState(AbilityState state);

		public abstract void Update(float delta, InputFrame input);

		public TConfig ConfigData {
			get { return _config; }
		}

		public void InjectData(AbilityConfigData configs, Player player, GameState state, IResourceFactory resourceFactory) {
			// The "as" cast yields null when the config belongs to another ability type, and the
			// FxPath read below then throws, so each ability must be given its own config type.
			_config = configs as TConfig;
			_consumer = _player = player;
			_gameState = state;
			
			// The effect loads asynchronously, so _fx stays null until the load resolves.
			// PlayEffect skips playback while it is null instead of failing.
			if (!string.IsNullOrEmpty(_config.FxPath))
			{
				resourceFactory
					.Load<ComplexVisualEffect>(_config.FxPath)
					.Then(res => _fx = res)
					.Catch(ex => Debug.LogException(ex));
			}
			
			// Init runs after config, player and state are set, so overrides may read all three.
			// It is also the hook for resetting to the initial state without touching config.
			Init();
		}


		/// <summary>
		/// Override for proper reset to initial state without touching config
		/// </summary>
		protected virtual void Init()
		{
			//do nothing
		}

		protected virtual void PlayEffect()
		{
			// The attach point is looked up on every play, so the effect follows the player's
			// current dummy for this ability type.
			_params.TransformToAttach = _player.GetAbilityDummy(_config.AbilityType);
			if (_fx != null)
				_fx.Play(_params);
		}

		public void StartSoundPlay()
		{
			// The sound consumer is the player itself. An empty sound name in the config means no
			// start sound.
			if (_consumer != null && !string.IsNullOrEmpty(_config.StartSound))
			{
				_consumer.PushSoundEvent(_config.StartSound);
			}
		}

		public void StopSoundPlay()
		{
			if (_consumer != null && !string.IsNullOrEmpty(_config.StopSound))
			{
				_consumer.PushSoundEvent(_config.StopSound);
			}
		}

		//Known limitation: you can't change damage here, but you can read damage.
		public virtual void OnDamageReceived(DamageInstance info)
		{
			//do nothing
			
		}

		/// <summary>
		/// Retrieves active configuration for this ability
		/// </summary>
		public AbilityConfigData GetConfig()
		{
			return _config;
		}

		public void Release()
		{
			// On teardown only the stop sound is pushed. Cooldowns and effects are not touched
			// here.
			StopSoundPlay();
		}

		public virtual void InjectIds(byte playerId, byte instanceId, byte teamId, bool isEnemy)
		{
			
		}
	}
}
