using System;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.GameServer;
using FullMetalMonsters.Localization;
using FullMetalMonsters.Meta.Services;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.UI;
using Newtonsoft.Json;
using Start;
using UnityEngine;
using UnityEngine.EventSystems;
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
            PlayerPrefsUtils.Storage.Delete("ApplicationConfig.Mode");
        }

        /// <summary>
        /// Loads what MetaLoader loads (config, localization, maps), then the tutorial's scenes the way
        /// StartGameplayTutorialStep does: the location, Gameplay, then Match with its parameters
        /// (the local player and a bot) and BattleHudUI.
        /// </summary>
        private static IMatch StartMatch()
        {
            Scenes.RegisterAll();
            ApplicationConfig.UseOnlineMode = false;
            var config = ProjectContext.Instance.Container.Resolve<ConfigService>();
            config.Load(Resources.Load<TextAsset>("Configs/Config").bytes, "test");
            ProjectContext.Instance.Container.Resolve<IlocalizationManager>().Load(Resources.Load<TextAsset>("Localization/localizationSource").bytes, "test");
            ProjectContext.Instance.Container.Resolve<MapsConfigsProvider>().Load(Resources.Load<TextAsset>("Configs/MapsConfig").bytes, "test");

            var parameters = new MatchParameters
            {
                MatchLocation = Location,
                MatchType = MatchType.Tutorial,
                MatchConfig = new MatchConfigData { Id = "test", Countdown = 0, MatchDuration = 600, Objective = MatchObjective.Endless }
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
            var dino = config.Get<DinoConfigData>("ID_DINO_RAPTOR_1");
            // The bots get a copy through JSON with low health, as the tutorial gives them.
            if (type == PlayerType.Bot)
            {
                dino = JsonConvert.DeserializeObject<DinoConfigData>(JsonConvert.SerializeObject(dino));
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
            Assert.Equal(1000, UnityEngine.Object.FindObjectOfType<HPBarVM>().HPValue);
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
            joystick.OnPointerDown(new PointerEventData(null) { position = Vector2.zero });
            joystick.OnDrag(new PointerEventData(null) { position = new Vector2(0, 100) });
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

            // A held fire button: the view sets the flag each frame, the input takes it once a tick.
            var touch = UnityEngine.Object.FindObjectOfType<TouchInputView>();
            var ammo = UnityEngine.Object.FindObjectsOfType<HudWeaponViewModel>().Single(w => w.AmmoCount > 0);
            Assert.Equal(30, ammo.AmmoCount);
            for (var frame = 0; frame < 30 * 10 && state.PlayerStates.Contains(bot); frame++)
            {
                touch.FireWeaponPressed = true;
                Engine.Frame();
            }

            Assert.True(bot.Hp <= 0, "hp " + bot.Hp);
            Assert.InRange(ammo.AmmoCount, 0, 29);
            Assert.DoesNotContain(state.PlayerStates, p => p.PlayerId == 1);
        }

        [Fact]
        public void AnAbilityRunsThenCoolsDownOnTheHud()
        {
            var match = StartMatch();
            match.RequestPlayerSpawn(0, 0, 0).Done();
            Engine.Run(1f);
            var touch = UnityEngine.Object.FindObjectOfType<TouchInputView>();
            var button = UnityEngine.Object.FindObjectOfType<HudAbilityButtonViewModel>();
            ushort Cooldown() => ((JumpState)match.GetPlayerControlled().AbilityStates[0]).Cooldown;
            Assert.Equal(0, Cooldown());

            touch.Ability1ButtonPressed = true;
            Engine.Run(0.5f);
            var first = Cooldown();
            Assert.InRange(first, (ushort)1, (ushort)(5 * 30));
            Assert.True(button.IsCooldownTimerActive);
            Assert.True(button.CooldownTimer > 0, "timer " + button.CooldownTimer);

            // A press while cooling down does not restart the cooldown.
            touch.Ability1ButtonPressed = true;
            Engine.Run(1f);
            Assert.True(Cooldown() < first, "cooldown " + Cooldown());

            Engine.Run(5f);
            Assert.Equal(0, Cooldown());
            Assert.False(button.IsCooldownTimerActive);
        }

        [Fact]
        public void TheSamplerKeepsTheLastTicksInOrderAndLooksThemUp()
        {
            var sampler = new InputSampler();
            sampler.Init(3, 7);
            sampler.CreateSample(5).Data.Buttons = InputData.ButtonsEnum.Shoot;
            sampler.CreateSample(8);
            sampler.CreateSample(6);

            Assert.Equal(new uint[] { 5, 6, 8 }, sampler.GetSamples().Select(s => s.SimulationTick));
            Assert.Equal(InputData.ButtonsEnum.SustainWeapon, sampler.GetSample(5).Data.Buttons);
            Assert.Null(sampler.GetSample(7));
            Assert.Equal(6u, sampler.GetClosestSample(7).SimulationTick);
            Assert.Equal(5u, sampler.GetClosestSample(1).SimulationTick);

            sampler.CreateSample(9);
            Assert.Equal(new uint[] { 6, 8, 9 }, sampler.GetSamples().Select(s => s.SimulationTick));
            Assert.Equal(9u, sampler.GetMaxTick());

            var ring = new CircularSampler<InputData>();
            ring.Init(4);
            ring.CreateSample(2);
            ring.CreateSample(6);
            Assert.Null(ring.GetSample(2));
            Assert.NotNull(ring.GetSample(6));
        }

        [Fact]
        public void InputSurvivesTheWireWholeAndAsADiff()
        {
            var reference = new InputData { MoveDirection = Vector3.forward, ViewDirection = Vector3.forward, AimedTargetId = 3 };
            var input = new InputData
            {
                MoveDirection = Vector3.forward,
                ViewDirection = new Vector3(0.5f, 0f, 0.5f),
                AimingPosition = new Vector3(1f, 2f, 30f),
                Buttons = InputData.ButtonsEnum.AlternativeFire | InputData.ButtonsEnum.PrimaryAbility,
                AimedTargetId = 3,
                IsTargetLocked = true,
                AbilitiesData = new List<AbilityInputData>
                {
                    new FlightAbilityInputData { ControlButton = InputData.ButtonsEnum.Ability1, Input = new FlightAbilityInput { Value = FlightAbilityInput.Direction.Up } }
                }
            };

            var whole = RoundTrip(p => input.Ser(p), (p, o) => o.Deser(p));
            var diff = RoundTrip(p => input.SerDiff(p, reference), (p, o) => o.DeserDiff(p, reference));

            foreach (var copy in new[] { whole, diff })
            {
                Assert.Equal(input.MoveDirection, copy.MoveDirection);
                Assert.Equal(input.ViewDirection, copy.ViewDirection);
                Assert.Equal(input.AimingPosition, copy.AimingPosition);
                Assert.Equal(InputData.ButtonsEnum.BurstWeapon | InputData.ButtonsEnum.Ability1, copy.Buttons);
                Assert.Equal(3, copy.AimedTargetId);
                Assert.True(copy.IsTargetLocked);
                var flight = Assert.IsType<FlightAbilityInputData>(Assert.Single(copy.AbilitiesData));
                Assert.Equal(InputData.ButtonsEnum.Ability1, flight.ControlButton);
                Assert.Equal(FlightAbilityInput.Direction.Up, ((FlightAbilityInput)flight.Input).Value);
            }
        }

        private static InputData RoundTrip(Action<IBitPacker> write, Action<IBitPacker, InputData> read)
        {
            var writer = new StrictBitsPacker();
            write(writer);
            var reader = new StrictBitsPacker();
            reader.LoadData(writer.Flush());
            var copy = new InputData();
            read(reader, copy);
            return copy;
        }

        [Fact]
        public void DamageIsSummedPerSourceOverflowsShieldsAndKillsOnce()
        {
            var state = new GameState();
            var target = new PlayerState { InstanceId = 2, PlayerId = 1, Hp = 100 };
            state.PlayerStates.Add(target);
            state.ServerSyncHealth.Add(new HPRecord { InstanceId = 2, HP = 100, HPMax = 100, IsPlayerNotShield = true });
            state.ServerSyncHealth.Add(new HPRecord { InstanceId = 9, HP = 10, PlayerInstanceId = 2 });
            var shooter = new DamageInfo { SenderInstanceId = 1, SenderPlayerId = 0 };
            var other = new DamageInfo { SenderInstanceId = 4, SenderPlayerId = 3 };
            var system = new DamageSystem(new SimulationUpdateService(), state, new MatchParameters { MatchType = MatchType.Tutorial },
                new ClientPlayerStatistic { PlayerId = 5 });

            state.DamageInstances[2] = new List<DamageInstance> { new DamageInstance(DamageType.Bullet, shooter, 30.7f), new DamageInstance(DamageType.Bullet, shooter, 30.7f) };
            state.DamageInstances[9] = new List<DamageInstance> { new DamageInstance(DamageType.Rocket, shooter, 25f) };
            system.DoUpdate(0.03f);

            Assert.Equal(25f, target.Hp);
            Assert.Empty(state.DeadPlayers);

            state.DamageInstances.Clear();
            state.DamageInstances[2] = new List<DamageInstance> { new DamageInstance(DamageType.Bullet, shooter, 30f), new DamageInstance(DamageType.Bite, other, 20f) };
            system.DoUpdate(0.03f);

            Assert.Equal(-25f, target.Hp);
            var death = Assert.Single(state.DeadPlayers);
            Assert.Same(target, death.Key);
            Assert.Equal(1, death.Value);
        }
    }
}
