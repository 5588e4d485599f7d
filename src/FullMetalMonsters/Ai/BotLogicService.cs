/*
 * Drives every bot's state machine once per simulation tick. Bots are added with the current
 * global strength and get a BotFsm from the factory, and removal stops a machine before dropping
 * it. Each DoUpdate first pushes new bot settings to every bot if the static strength was changed.
 * It then turns this tick's damage records into ReceiveDamageEvent for the damaged bots. Finally
 * it updates every machine while holding the game state's samplers lock.
 */
using System.Collections.Generic;
using FullMetalMonsters.Ai.States;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Ai.Events;

namespace FullMetalMonsters.Ai
{
    class BotLogicService : UpdatableService
    {
        private readonly List<BotFsm> _botBrains = new List<BotFsm>();

        private readonly IBotFsmFactory _botFsmFactory;
        private readonly GameState _gameState;
        private readonly ConfigService _configService;

        /// <summary>
        /// Static, so the strength is shared by all instances of the service; the setter flags a
        /// change even when the value is the same.
        /// </summary>
        private static float _botStrength;
        private static bool _strengthChanged;

        public static float BotStrength
        {
            set {
                _botStrength = value;
                _strengthChanged = true;
            }
            get => _botStrength;
        }

        public BotLogicService(SimulationUpdateService update, IBotFsmFactory botFsmFactory, GameState gameState,
            ConfigService configService) : base(update)
        {
            _botFsmFactory = botFsmFactory;
            _gameState = gameState;
            _configService = configService;
            // Clears any change flagged before this service existed; bots added later still read
            // BotStrength in Add.
            _strengthChanged = false;
        }

        public bool IsPresent(PlayerState state)
        {
            return _botBrains.Find(el => el.InstanceId == state.InstanceId) != null;
        }
        
        public void Add(BotData botData)
        {
            botData.Strength = BotStrength;
            _botBrains.Add(_botFsmFactory.Create(botData));
        }

        public void Remove(Player bot)
        {
            // Every brain with the bot's instance id is stopped first so its current state runs
            // its exit action, then all of them are removed.
            _botBrains.ForEach(br =>
            {
                if (br.InstanceId == bot.InstanceId)
                {
                    br.Stop();
                }
            });
          
    
            _botBrains.RemoveAll(br => br.InstanceId == bot.InstanceId);
        }

        public override void DoUpdate(float delta)
        {
            if (_strengthChanged)
            {
                foreach (var botBrain in _botBrains)
                {
                    // All brains get the settings for the one shared strength, whatever strength
                    // is stored in their own data.
                    botBrain.Data.Config = _configService.GetBotSettings(_botStrength);
                }
                _strengthChanged = false;
            }
            
            foreach (var pair in _gameState.DamageInstances)
            {
                if (pair.Value.Count == 0)
                {
                    continue;
                }
                var botBrain = _botBrains.Find(u => u.InstanceId == pair.Key);

                if (botBrain != null)
                {
                    foreach (var inst in pair.Value)
                    {
                        // One event per damage instance, carrying the sender's id; a bot hit three
                        // times in a tick gets three events.
                        botBrain.Raise(new ReceiveDamageEvent() {InstanceId = inst.Info.SenderInstanceId});
                    }
                }
            }
            
            // Brain updates run under the samplers lock, so they never overlap other code that
            // takes the same lock.
            lock (_gameState.SamplersLock)
            {
                foreach (var botBrain in _botBrains)
                {
                    botBrain.DoUpdate(delta);
                }
            }
        }

        public override int UpdateQueue => 2;
    }
}
