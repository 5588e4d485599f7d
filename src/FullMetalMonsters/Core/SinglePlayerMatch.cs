/*
 * A match variant that builds player states locally. RequestPlayerSpawn picks a spawn pose and
 * creates the PlayerState with weapon and ability states, health records and an input sampler. It
 * adds them to the shared game state, applies it, and resolves immediately. The class also tracks
 * the locally controlled player's state: it attaches the camera on spawn and moves it to the level
 * view point after a delay when that player is removed.
 */
using RSG;
using System;
using System.Collections.Generic;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.FX;
using UnityEngine;
using Zenject;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Meta.Shared;
using UnityEngine.Serialization;
using FullMetalMonsters.Quality;


namespace FullMetalMonsters.Core
{
    public class SinglePlayerMatch : Match
    {
        [Inject] protected InputSamplerConfig _samplersConfig;
        [Inject] protected ConfigService _configService;
        
        /// <summary>
        /// One counter hands out instance ids to both players and their shields. It is a byte, so
        /// in an unchecked context it wraps to 0 after 255.
        /// </summary>
        protected byte _instanceIdGen = 1;

        protected PlayerState _playerControlled;

        /// <summary>
        /// Returns the game state's entry for the controlled player id, which may be null. If a
        /// cached state exists but differs from that entry, the cache is replaced and a warning is
        /// logged; a null cache is not filled here.
        /// </summary>
        public override PlayerState GetPlayerControlled()
        {
            var wantedId = GetPlayerControlledId();
            var gameStateHavePlayer = _gameState.PlayerStates.Find((u) => u.PlayerId == wantedId);
            
            if (_playerControlled != null && gameStateHavePlayer != null && gameStateHavePlayer != _playerControlled)
            {
                Debug.LogWarning("Patching _playerControlled");
                _playerControlled = gameStateHavePlayer;
            }
            
            return gameStateHavePlayer;
            
        }

        protected override void OnPlayerSpawned(Player player, PlayerState state)
        {
            _camera.AttachTarget(player);
            _playerControlled = state;
        }

        protected virtual void CreateInputGenerator(PlayerState state)
        {
            
        }


        public override IPromise RequestPlayerSpawn(byte playerId, byte hangarId, byte beaconId = 0)
        {
            var player = _settings.Players.Find((el) => el.Id == playerId);
            Vector3 position; Quaternion rotation;
            // This is the player's index within its own team in roster order. For example, with a
            // roster of A (team 1), B (team 2), C (team 1), C gets index 1, which selects its team
            // spawn slot.
            int index = _settings.Players.FindAll(el => el.Team == player.Team).IndexOf(player);
            
            
            // A beaconId of 0 means the team spawn points. Any other value is a 1-based beacon
            // index, and one of that beacon's spawn points is chosen at random.
            if (beaconId == 0)
            {
                _spawnPoints.GetPosition(player.Team, index, out position, out rotation);
            }
            else
            {
                var allBeaconPoints = _beaconsProvider.GetBeacons();
                Transform[] spawnPoints = allBeaconPoints[beaconId-1].GetSpawnPoints();
                Transform point = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Length)];
                position = point.position;
                rotation = point.rotation;
            }
            
            
            var botHangarConfig = player.Config[hangarId];

            var playerState = new PlayerState()
            {
                Position = (Vector3Shared)position,
                RotationY = rotation.eulerAngles.y,
                Velocity = (Vector3Shared)Vector3.zero,
                HangarId = hangarId,
            
                Config = botHangarConfig,
                Hp = botHangarConfig.GetData().Health,
                TeamId = player.Team,
                PlayerId = player.Id,
                InstanceId = _instanceIdGen++,
                WeaponStates = new List<WeaponState>()
            };

            var newState = playerState;
            
            // Empty weapon slots get a null state so that WeaponStates keeps the same indices as
            // the hangar's weapon slots.
            botHangarConfig.Weapons.ForEach((wep) => 
            {
                if (wep != null)
                {
                    newState.WeaponStates.Add(new WeaponState()
                    {
                        AmmoLeft = wep.GetData().AmmoCount,
                        RechargeState = 0,
                        WeaponConfig = wep.GetData()
                    });
                }
                else
                    newState.WeaponStates.Add(null);
            });
            
            botHangarConfig.GetData().AbilitiesData.ForEach((ab) =>
            {
                var state = AbilityCreator.CreateStateById(ab.AbilityType);

                // Shields get their own instance id from the shared counter, plus a health record
                // linked to the owning player. For example, the first spawned player gets 1, its
                // shield 2, and the next player 3.
                if (state is ShieldState)
                {
                    var shield = state as ShieldState;

                    shield.InstanceId = _instanceIdGen++;
                    
                    _gameState.ServerSyncHealth.Add(new HPRecord()
                    {
                        InstanceId = shield.InstanceId,
                        PlayerInstanceId = newState.InstanceId,
                        HP = (int)(ab as ShieldAbilityConfigData).ShieldMaxHp,
                        HPMax = (int)(ab as ShieldAbilityConfigData).ShieldMaxHp,
                        IsPlayerNotShield = false
                    });
                }
                
                newState.AbilityStates.Add(state);
            });
            
            var sampler = new InputSampler();
            
            // The sampler is keyed by playerId, not by instance id.
            sampler.Init(_samplersConfig.SamplesCount, playerId);

            _gameState.Samplers.Add(sampler);
            _gameState.PlayerStates.Add(newState);
            
            _gameState.ServerSyncHealth.Add(new HPRecord()
            {
                InstanceId = newState.InstanceId,
                HP = (int)botHangarConfig.GetData().Health,
                HPMax = (int)botHangarConfig.GetData().Health,
                IsPlayerNotShield = true
            });
            
            // The state is applied only after the player state, sampler and health records have
            // all been added.
            ApplyState();
            
            return Promise.Resolved();
        }        
        
        
        protected override void RemovePlayer(Player player)
        {
            base.RemovePlayer(player);
            
            if (_playerControlled != null && _playerControlled.PlayerId == player.PlayerId)
            {
                _camera.AttachTarget(null);
                // After DeathCamDuration seconds (default 3), the camera moves to the view point
                // only if no controlled player has been set in the meantime, for example by a
                // respawn through OnPlayerSpawned.
                _coroutineRunner.ExecuteAfterSeconds(() =>
                {
                    if (_playerControlled == null && _viewPoint != null)
                    {
                        _camera.AttachTarget(_viewPoint);
                    }
                }, _configService.GetDesignFloat("DeathCamDuration", 3.0f));
                
                // The field is cleared after scheduling; the callback reads the field when it
                // runs, not this value.
                _playerControlled = null;
            }
        }
    }
}
