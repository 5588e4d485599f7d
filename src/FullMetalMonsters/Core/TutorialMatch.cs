/*
 * The tutorial version of the bot match: bots spawn only on demand and never get an input
 * generator, so they stand still. StartMatch stops every bot spawner after the base start.
 * SpawnBrainlessBot records a spawn slot and asks the first spawner for one bot.
 * RequestPlayerSpawn mirrors the single-player spawn but always uses the recorded slot for the
 * player's team and ignores beaconId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Meta.Shared;
using RSG;
using UnityEngine;
using Random = UnityEngine.Random;

namespace FullMetalMonsters.Core
{
    public class TutorialMatch : BotMatch
    {
        /// <summary>
        /// The spawn slot RequestPlayerSpawn uses for every team. It stays 0 until
        /// SpawnBrainlessBot sets it, so any player spawned before that uses slot 0.
        /// </summary>
        byte _activeSpawnPoint = 0;
        
        public override void StartMatch()
        {
            base.StartMatch();
            
            foreach (var botSpawner in _botSpawners)
            {
                // Spawners are stopped after base.StartMatch so that nothing spawns automatically.
                botSpawner.Stop();
            }
        }

        public void SpawnBrainlessBot(byte pointIndex)
        {
            _activeSpawnPoint = pointIndex;
            // The slot must be stored before the request is made. First throws if there are no
            // spawners.
            _botSpawners.First().RequestSpawn();
        }

        protected override void CreateBotInputGenerator(PlayerState state)
        {
            //Not create to prevent movement in tutorial    
        }
        
        public override IPromise RequestPlayerSpawn(byte playerId, byte hangarId, byte beaconId = 0)
        {
            var player = _settings.Players.Find((el) => el.Id == playerId);
            
            // Unlike the single-player version, the index is the stored slot rather than the
            // player's position in the team, so consecutive spawns share a slot unless
            // SpawnBrainlessBot changes it.
            _spawnPoints.GetPosition(player.Team, _activeSpawnPoint, out var position, out var rotation);
            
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
            
            // Null weapon slots keep a null state so that WeaponStates indices still match the
            // hangar's slots.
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
                // Shields take an instance id from the same counter as players and get their own
                // health record linked to the player.
                var state = AbilityCreator.CreateStateById(ab.AbilityType);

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
            
            // The state is applied once everything has been added, and the returned promise is
            // already resolved.
            ApplyState();
            
            return Promise.Resolved();
        }
    }
}
