using System;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Localization;
using FullMetalMonsters.Meta.Services;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.UI;
using Newtonsoft.Json;
using Start;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

namespace Game.Tests
{
    public class MatchTests : IDisposable
    {
        private const string Location = "Arena";

        public MatchTests()
        {
            Engine.Reset();
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        /// <summary>
        /// Loads the tutorial's scenes the way StartGameplayTutorialStep does: the location, Gameplay,
        /// then Match with its parameters (the local player and a bot) and BattleHudUI.
        /// </summary>
        private static IMatch StartMatch()
        {
            Scenes.RegisterAll();
            MatchScenes.RegisterAll();
            ApplicationConfig.UseOnlineMode = false;
            var config = ProjectContext.Instance.Container.Resolve<ConfigService>();
            config.Load(Resources.Load<TextAsset>("Configs/Config").bytes, "test");
            ProjectContext.Instance.Container.Resolve<IlocalizationManager>().Load(Resources.Load<TextAsset>("Localization/localizationSource").bytes, "test");
            ProjectContext.Instance.Container.Resolve<MapsConfigsProvider>().Load(Resources.Load<TextAsset>("Configs/MapsConfig").bytes, "test");

            var parameters = new MatchParameters
            {
                MatchLocation = Location,
                MatchType = MatchType.Tutorial,
                MatchConfig = new MatchConfigData { Id = "test", MatchDuration = 600, Objective = MatchObjective.Endless }
            };
            parameters.Players.Add(Side(config, 0, PlayerType.Local, 1));
            parameters.Players.Add(Side(config, 1, PlayerType.Bot, 2));

            SceneManager.LoadScene(Location);
            SceneManager.LoadScene("GameplayTutorial", LoadSceneMode.Additive);
            SceneManager.LoadScene("Gameplay", LoadSceneMode.Additive);
            Engine.Frame();
            MatchInstaller.ExternalMatchParams = parameters;
            SceneManager.LoadScene("Match", LoadSceneMode.Additive);
            SceneManager.LoadScene("BattleHudUI", LoadSceneMode.Additive);
            Engine.Frame();
            return FullMetalMonsters.Core.Utils.TryToResolve<IMatch>();
        }

        private static MatchPlayer Side(ConfigService config, byte id, PlayerType type, byte team)
        {
            // A copy through JSON, as the tutorial makes for its bots, with the tutorial's low health.
            var dino = JsonConvert.DeserializeObject<DinoConfigData>(JsonConvert.SerializeObject(config.Get<DinoConfigData>("ID_DINO_RAPTOR_1")));
            if (type == PlayerType.Bot)
            {
                dino.Health = 100;
            }
            var weapons = new List<WeaponInstance>
            {
                new WeaponInstance { Data = config.Get<WeaponConfigData>("ID_WEAPON_MACHINEGUN_1"), DataId = "ID_WEAPON_MACHINEGUN_1", Uid = "w" + id }
            };
            return new MatchPlayer
            {
                Id = id, PlayerType = type, Team = team, PilotsCount = 3,
                Config = new List<DinoInstance> { new DinoInstance("d" + id) { Data = dino, DataId = dino.Id, Weapons = weapons } }
            };
        }

        [Fact]
        public void ThePlayersMonsterSpawns()
        {
            var match = StartMatch();
            match.RequestPlayerSpawn(0, 0, 0).Done();
            Engine.Run(1f);

            Assert.NotNull(match.GetPlayerControlled());
        }

        [Fact]
        public void TheMoveJoystickDrivesTheMonstersForwardGait()
        {
            var match = StartMatch();
            match.RequestPlayerSpawn(0, 0, 0).Done();
            Engine.Run(1f);
            var view = UnityEngine.Object.FindObjectOfType<PlayerView>();
            Assert.Equal(0f, view.ForwardAmount);

            var joystick = UnityEngine.Object.FindObjectOfType<Joystick2Axis>();
            joystick.OnPointerDown(new PointerEventData(null) { position = (Vector2)joystick.transform.position + new Vector2(0, 100) });
            Engine.Run(1f);

            Assert.True(view.ForwardAmount > 0.5f, "forward " + view.ForwardAmount);
        }

        [Fact]
        public void TheFireButtonShootsTheBotDead()
        {
            var match = (TutorialMatch)StartMatch();
            var state = FullMetalMonsters.Core.Utils.TryToResolve<GameState>();
            match.RequestPlayerSpawn(0, 0, 0).Done();
            Engine.Run(1f);
            match.SpawnBrainlessBot(0);
            Engine.Run(1f);
            var bot = state.PlayerStates.Single(p => p.PlayerId == 1);

            UnityEngine.Object.FindObjectOfType<TouchInputView>().FireWeaponPressed = true;
            Engine.Run(1f);
            Assert.True(bot.Hp < 100, "hp " + bot.Hp);
            Engine.Run(10f);

            Assert.DoesNotContain(state.PlayerStates, p => p.PlayerId == 1);
        }

        [Fact]
        public void AnAbilityRunsThenCoolsDown()
        {
            var match = StartMatch();
            var state = FullMetalMonsters.Core.Utils.TryToResolve<GameState>();
            match.RequestPlayerSpawn(0, 0, 0).Done();
            Engine.Run(1f);
            var jump = (JumpState)match.GetPlayerControlled().AbilityStates[0];

            UnityEngine.Object.FindObjectOfType<TouchInputView>().Ability1ButtonPressed = true;
            Engine.Run(0.5f);
            var cooldown = ((JumpState)match.GetPlayerControlled().AbilityStates[0]).Cooldown;
            Assert.True(cooldown > 0, "cooldown " + cooldown);
        }
    }
}
