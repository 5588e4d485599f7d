/*
 * Tests the match in three ways. One test runs the gameplay tutorial from a fresh profile to the
 * hangar, with Hand acting on each panel that TutorialHUD shows. StartMatch loads the config,
 * localization and maps into the project container, gives MatchInstaller a tutorial match between
 * the local raptor and a weak bot, and loads the scenes. The tests built on it spawn, move, fire,
 * use an ability, lock on, die and respawn, read the HUD and leave. The rest drive InputSampler,
 * CircularSampler, InputData's bit packing and DamageSystem directly, without scenes, and Dispose
 * removes the stored settings after the engine reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.GameServer;
using FullMetalMonsters.Localization;
using FullMetalMonsters.Meta;
using FullMetalMonsters.Meta.Services;
using FullMetalMonsters.Meta.View;
using FullMetalMonsters.Popups;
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
        /// <summary>
        /// This is used both as the scene to load and as the match's location.
        /// </summary>
        private const string Location = "Arena";

        public MatchTests()
        {
            Engine.Reset();
        }

        public void Dispose()
        {
            Engine.Reset();
            PlayerPrefsUtils.Storage.Delete("ApplicationConfig.Mode");
            PlayerPrefsUtils.Storage.Delete("CompletedTutorials");
            PlayerPrefsUtils.Storage.Delete("TermsAccepted");
            PlayerPrefsUtils.Storage.Delete<PlayerProfileProviderBase.CachedProfile>();
        }

        /// <summary>
        /// Loads what MetaLoader loads (config, localization, maps), then the tutorial's scenes the way
        /// StartGameplayTutorialStep does: the location, Gameplay, then Match with its parameters
        /// (the local player and a bot) and BattleHudUI.
        /// </summary>
        private static IMatch StartMatch(Action<MatchPlayer> local = null)
        {
            Scenes.RegisterAll();
            ApplicationConfig.UseOnlineMode = false;
            // Resolving through ProjectContext.Instance creates the project context on first use,
            // so these services exist before any scene loads.
            var config = ProjectContext.Instance.Container.Resolve<ConfigService>();
            config.Load(Resources.Load<TextAsset>("Configs/Config").bytes, "test");
            ProjectContext.Instance.Container.Resolve<IlocalizationManager>().Load(Resources.Load<TextAsset>("Localization/localizationSource").bytes, "test");
            ProjectContext.Instance.Container.Resolve<MapsConfigsProvider>().Load(Resources.Load<TextAsset>("Configs/MapsConfig").bytes, "test");

            // With no countdown the match starts at once. The 600 s duration is what the HUD test
            // below reads counting down from 10:00.
            var parameters = new MatchParameters
            {
                MatchLocation = Location,
                MatchType = MatchType.Tutorial,
                MatchConfig = new MatchConfigData { Id = "test", Countdown = 0, MatchDuration = 600, Objective = MatchObjective.Endless }
            };
            // Player 0 is local on team 1, and player 1 is a bot on team 2; the tests find the bot
            // by PlayerId 1.
            parameters.Players.Add(Side(config, 0, PlayerType.Local, 1));
            parameters.Players.Add(Side(config, 1, PlayerType.Bot, 2));
            // The caller's changes to the local player are made before the parameters reach the
            // match.
            local?.Invoke(parameters.Players[0]);

            // The location replaces whatever was loaded, and the other scenes are added to it. One
            // frame runs before ExternalMatchParams is set and Match is loaded, and another runs
            // after, before IMatch is resolved.
            SceneManager.LoadScene(Location);
            SceneManager.LoadScene("GameplayTutorial", LoadSceneMode.Additive);
            SceneManager.LoadScene("Gameplay", LoadSceneMode.Additive);
            Engine.Frame();
            MatchInstaller.ExternalMatchParams = parameters;
            SceneManager.LoadScene("Match", LoadSceneMode.Additive);
            SceneManager.LoadScene("BattleHudUI", LoadSceneMode.Additive);
            Engine.Frame();
            // Callers that need SpawnBrainlessBot cast the result to TutorialMatch.
            return FullMetalMonsters.Core.Utils.TryToResolve<IMatch>();
        }

        private static MatchPlayer Side(ConfigService config, byte id, PlayerType type, byte team)
        {
            // Both sides start from the config's raptor, and the local side keeps that object
            // unchanged.
            var dino = config.Get<DinoConfigData>("ID_DINO_RAPTOR_1");
            // The bots get a copy through JSON with low health, as the tutorial gives them.
            if (type == PlayerType.Bot)
            {
                // A JSON round trip makes a separate object, so setting its Health does not change
                // the object Get returned.
                dino = JsonConvert.DeserializeObject<DinoConfigData>(JsonConvert.SerializeObject(dino));
                dino.Health = 100;
            }
            // Each side gets one machinegun, with Uid w0 or w1 taken from the player id.
            var weapons = new List<WeaponInstance>
            {
                new WeaponInstance { Data = config.Get<WeaponConfigData>("ID_WEAPON_MACHINEGUN_1"), DataId = "ID_WEAPON_MACHINEGUN_1", Uid = "w" + id }
            };
            // Each side gets three pilots and one monster, with Uid d0 or d1.
            return new MatchPlayer
            {
                Id = id, PlayerType = type, Team = team, PilotsCount = 3,
                Config = new List<DinoInstance> { new DinoInstance("d" + id) { Data = dino, DataId = dino.Id, Weapons = weapons } }
            };
        }

        /// <summary>
        /// A fresh profile meets the gameplay tutorial at the start: the hand does what each
        /// panel asks (move, fire, walk up and bite, fly, fire; the spawn panel brings in the next
        /// monster) until the tutorial ends and the hangar shows.
        /// </summary>
        [Fact]
        public void AFreshProfilePlaysTheGameplayTutorialToTheHangar()
        {
            // A fresh profile has no finished tutorials, no accepted terms and no cached profile,
            // so the terms popup shows and the gameplay tutorial runs.
            var storage = PlayerPrefsUtils.Storage;
            storage.Delete("CompletedTutorials");
            storage.Delete("TermsAccepted");
            storage.Delete<PlayerProfileProviderBase.CachedProfile>();
            ApplicationConfig.UseOnlineMode = false;
            Scenes.RegisterAll();
            SceneManager.LoadScene("Bootstrap");
            // After a second of frames the terms popup is up, and accepting it lets the start go
            // on.
            Engine.Run(1f);
            UnityEngine.Object.FindObjectOfType<TermsOfUsePopup>().Ok();

            var panels = new List<TutorialHUD.TopPanelState>();
            // Runs at most 30 * 120 = 3600 frames, stopping once the gameplay tutorial counts as
            // completed.
            for (var frame = 0; frame < 30 * 120 && !TutorialService.IsGameplayTutorialCompleted(); frame++)
            {
                Engine.Frame();
                var hud = UnityEngine.Object.FindObjectOfType<TutorialHUD>();
                // Frames without the HUD, or with the gameplay HUD hidden, get no input.
                if (hud == null || !hud.ShowGameplayHUD)
                {
                    continue;
                }
                // Each panel is recorded once, when it first follows a different one, so the list
                // holds the panels in the order they appeared.
                if (panels.LastOrDefault() != hud.PanelState)
                {
                    panels.Add(hud.PanelState);
                }
                // The hand acts on every frame the panel is up, not only when the panel changes.
                Hand(hud.PanelState);
            }

            // Looking around is done at the spawn: the camera faces the marker.
            Assert.Equal(new[]
            {
                "LookAroundNicelyDone", "MoveToPoint", "MoveToPointNicelyDone", "ShootAtTarget", "ShootAtTargetNicelyDone",
                "MoveToTargetAndBite", "MoveToTargetAndBiteNicelyDone", "SpawnOtherDinoNicelyDone", "StartFlying", "StartFlyingNicelyDone",
                "FlyToLocation", "FlyToLocationNicelyDone", "SpawnBurstDino", "SpawnBurstDinoNicelyDone", "ShotDinoFromBurst", "Completed"
            }, panels.Select(p => p.ToString()));
            Assert.True(TutorialService.IsGameplayTutorialCompleted());
            // Three more seconds take the game from the tutorial's end to the hangar UI.
            Engine.Run(3f);
            Assert.True(UnityEngine.Object.FindObjectOfType<MetaUIViewModel>().gameObject.activeInHierarchy);
        }

        /// <summary>What the player does for the panel the tutorial shows.</summary>
        private static void Hand(TutorialHUD.TopPanelState panel)
        {
            // Both views are looked up on each call. The joystick may be missing, which only the
            // default case allows for.
            var touch = UnityEngine.Object.FindObjectOfType<TouchInputView>();
            var joystick = UnityEngine.Object.FindObjectOfType<Joystick2Axis>();
            switch (panel)
            {
                case TutorialHUD.TopPanelState.MoveToPoint:
                    // The press at (0, 100) is the point that the gait test drags to for forward
                    // motion.
                    joystick.OnPointerDown(new PointerEventData(null) { position = new Vector2(0, 100) });
                    break;
                case TutorialHUD.TopPanelState.FlyToLocation:
                    // Up to the marker's height, and forward.
                    var flyer = FullMetalMonsters.Core.Utils.TryToResolve<IMatch>().GetPlayerControlled();
                    // The up button stays held while the flyer is below 18 on y and is let go at
                    // or above it. With no controlled monster it is let go.
                    UnityEngine.Object.FindObjectOfType<HudAbilityFlightViewModel>().IsUpButtonClick = flyer != null && ((Vector3)flyer.Position).y < 18f;
                    joystick.OnPointerDown(new PointerEventData(null) { position = new Vector2(0, 100) });
                    break;
                case TutorialHUD.TopPanelState.MoveToTargetAndBite:
                    // Up to the bot, then stand and bite.
                    var player = FullMetalMonsters.Core.Utils.TryToResolve<IMatch>().GetPlayerControlled();
                    // The bot is the first player state that is not the controlled one.
                    var bot = FullMetalMonsters.Core.Utils.TryToResolve<GameState>().PlayerStates.FirstOrDefault(p => p != player);
                    // Within 2.5 units, or with either one missing, the press goes to the centre
                    // so the monster stands and bites; otherwise it pushes forward. For example, 3
                    // units away gives (0, 100).
                    var near = player == null || bot == null || Vector3.Distance(bot.Position, player.Position) < 2.5f;
                    joystick.OnPointerDown(new PointerEventData(null) { position = near ? Vector2.zero : new Vector2(0, 100) });
                    break;
                case TutorialHUD.TopPanelState.ShootAtTarget:
                case TutorialHUD.TopPanelState.ShotDinoFromBurst:
                    // The move joystick is let go and the fire flag set, both for the first target
                    // and for the monster from the burst.
                    joystick.OnPointerUp(null);
                    touch.FireWeaponPressed = true;
                    break;
                case TutorialHUD.TopPanelState.StartFlying:
                    UnityEngine.Object.FindObjectOfType<HudAbilityFlightViewModel>().IsUpButtonClick = true;
                    break;
                default:
                    // Every other panel, including each NicelyDone one, lets the joystick go.
                    joystick?.OnPointerUp(null);
                    break;
            }
        }

        [Fact]
        public void ThePlayersMonsterSpawns()
        {
            var match = StartMatch();
            match.RequestPlayerSpawn(0, 0, 0).Done();
            Engine.Run(1f);

            Assert.NotNull(match.GetPlayerControlled());
            // The local side's HP bar shows 1000, not the bot's lowered 100.
            Assert.Equal(1000, UnityEngine.Object.FindObjectOfType<HPBarVM>().HPValue);
        }

        [Fact]
        public void TheMoveJoystickDrivesTheMonstersForwardGait()
        {
            var match = StartMatch();
            match.RequestPlayerSpawn(0, 0, 0).Done();
            Engine.Run(1f);
            var view = UnityEngine.Object.FindObjectOfType<PlayerView>();
            // Right after spawning the monster stands still, with no forward amount yet.
            Assert.Equal(0f, view.ForwardAmount);

            var joystick = UnityEngine.Object.FindObjectOfType<Joystick2Axis>();
            // The joystick is pressed at the centre and dragged 100 up; after a second the forward
            // amount must be above 0.5.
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
            // The bot is player 1 from Side. This reference stays usable for the Hp check after
            // the bot leaves PlayerStates.
            var bot = state.PlayerStates.Single(p => p.PlayerId == 1);

            // A held fire button: the view sets the flag each frame, the input takes it once a tick.
            var touch = UnityEngine.Object.FindObjectOfType<TouchInputView>();
            // This is the one HUD weapon with ammo, full at 30.
            var ammo = UnityEngine.Object.FindObjectsOfType<HudWeaponViewModel>().Single(w => w.AmmoCount > 0);
            Assert.Equal(30, ammo.AmmoCount);
            // Runs up to 300 frames, stopping once the bot is gone from PlayerStates.
            for (var frame = 0; frame < 30 * 10 && state.PlayerStates.Contains(bot); frame++)
            {
                touch.FireWeaponPressed = true;
                Engine.Frame();
            }

            Assert.True(bot.Hp <= 0, "hp " + bot.Hp);
            // A count from 0 to 29 means at least one of the 30 rounds was spent.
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
            // The cast fails unless the first ability is a jump.
            ushort Cooldown() => ((JumpState)match.GetPlayerControlled().AbilityStates[0]).Cooldown;
            Assert.Equal(0, Cooldown());

            touch.Ability1ButtonPressed = true;
            Engine.Run(0.5f);
            var first = Cooldown();
            // After half a second the cooldown lies between 1 and 5 * 30 = 150.
            Assert.InRange(first, (ushort)1, (ushort)(5 * 30));
            Assert.True(button.IsCooldownTimerActive);
            Assert.True(button.CooldownTimer > 0, "timer " + button.CooldownTimer);

            // A press while cooling down does not restart the cooldown.
            touch.Ability1ButtonPressed = true;
            Engine.Run(1f);
            // The value is strictly lower than before, so the cooldown kept counting down instead
            // of starting over.
            Assert.True(Cooldown() < first, "cooldown " + Cooldown());

            // Five more seconds bring the cooldown to 0 and end the HUD timer.
            Engine.Run(5f);
            Assert.Equal(0, Cooldown());
            Assert.False(button.IsCooldownTimerActive);
        }

        [Fact]
        public void TheLockButtonLocksOntoTheBotInView()
        {
            var match = (TutorialMatch)StartMatch();
            match.RequestPlayerSpawn(0, 0, 0).Done();
            Engine.Run(1f);
            match.SpawnBrainlessBot(0);
            Engine.Run(1f);
            var input = FullMetalMonsters.Core.Utils.TryToResolve<PlayerInputService>().Input;
            Assert.False(input.IsTargetLocked);

            // Setting the flag on the touch view is the lock press. Within 0.2 s both the input
            // and the view report the lock.
            UnityEngine.Object.FindObjectOfType<TouchInputView>().LockTarget = true;
            Engine.Run(0.2f);

            Assert.True(input.IsTargetLocked);
            Assert.True(UnityEngine.Object.FindObjectOfType<TouchInputView>().IsTargetLocked);
        }

        [Fact]
        public void RespawnOtherDestroysThePlayersMonsterAndItsSlot()
        {
            var match = StartMatch();
            match.RequestPlayerSpawn(0, 0, 0).Done();
            Engine.Run(1f);
            var state = FullMetalMonsters.Core.Utils.TryToResolve<GameState>();

            UnityEngine.Object.FindObjectOfType<MatchUIViewModel>().RespawnOtherClicked();
            Engine.Run(1f);

            // The monster is lost: its slot counts as dead.
            Assert.Null(match.GetPlayerControlled());
            // PlayerScore is a list of key-value pairs, and the entry for player 0 must list slot
            // 0 as dead.
            Assert.Contains((byte)0, state.MatchState.PlayerScore.Find(u => u.Key == 0).Value.DeadSlots);
        }

        /// <summary>
        /// Three monsters, two pilots: the spawn panel brings in a monster, a killing hit through
        /// DamageSystem brings the panel back with one pilot left, the second death uses the
        /// pilots up and the panel stays shut.
        /// </summary>
        [Fact]
        public void AfterADeathTheSpawnPanelRespawnsWhilePilotsLast()
        {
            // Two pilots and three entries of the same monster object give the local hangar slots
            // 0, 1 and 2.
            var match = StartMatch(local =>
            {
                local.PilotsCount = 2;
                local.Config.Add(local.Config[0]);
                local.Config.Add(local.Config[0]);
            });
            var state = FullMetalMonsters.Core.Utils.TryToResolve<GameState>();
            var ui = UnityEngine.Object.FindObjectOfType<MatchUIViewModel>();
            var panel = UnityEngine.Object.FindObjectOfType<SpawnPanelVM>();

            // Queues a 5000-point bite from player 1 on the controlled monster and runs five
            // seconds of frames. It needs a controlled monster to exist.
            void Kill()
            {
                var player = match.GetPlayerControlled();
                var hit = new DamageInfo { SenderInstanceId = 99, SenderPlayerId = 1 };
                state.DamageInstances[player.InstanceId] = new List<DamageInstance> { new DamageInstance(DamageType.Bite, hit, 5000f) };
                Engine.Run(5f);
            }

            // Trace: with 2 pilots, slot 0 spawns. The first death leaves 1 pilot and card 0
            // destroyed, and slot 1 spawns. The second death leaves no pilots, so the panel stays
            // shut and a further click spawns nothing.
            Engine.Run(1f);
            Assert.True(ui.SpawnPanelEnabled);
            Assert.Equal(2, panel.PilotsCount);
            panel.GoToBattleClicked();
            Engine.Run(1f);
            Assert.Equal(0, match.GetPlayerControlled().HangarId);
            Assert.False(ui.SpawnPanelEnabled);

            Kill();
            Assert.Null(match.GetPlayerControlled());
            Assert.True(ui.SpawnPanelEnabled);
            Assert.Equal(1, panel.PilotsCount);
            Assert.True(panel.DinoCards[0].IsDestroyed);
            panel.GoToBattleClicked();
            Engine.Run(1f);
            Assert.Equal(1, match.GetPlayerControlled().HangarId);

            Kill();
            Assert.False(ui.SpawnPanelEnabled);
            Assert.True(panel.ShowPilotPopup);
            panel.GoToBattleClicked();
            Engine.Run(1f);
            Assert.Null(match.GetPlayerControlled());
            // Slots 0 and 1 are dead, and slot 2 was never spawned.
            Assert.Equal(new byte[] { 0, 1 }, state.MatchState.PlayerScore.Find(u => u.Key == 0).Value.DeadSlots);
        }

        [Fact]
        public void TheHudCountsTheMatchDownAndMarksTheBot()
        {
            var match = (TutorialMatch)StartMatch();
            var ui = UnityEngine.Object.FindObjectOfType<MatchUIViewModel>();
            match.RequestPlayerSpawn(0, 0, 0).Done();
            match.SpawnBrainlessBot(0);
            Engine.Run(0.5f);
            var first = ui.TimePassed;
            // Offline, the match clock is the wall clock.
            System.Threading.Thread.Sleep(1100);
            Engine.Run(0.2f);

            // The 600 s of match time counts down from 10:00, so after about half a second the
            // clock reads 09:5x.
            Assert.Matches("^09:5[0-9]$", first);
            // The mm:ss strings are zero-padded, so ordinal order follows time. For example,
            // "09:58" sorts before "09:59", and a later reading is the smaller one.
            Assert.True(string.CompareOrdinal(ui.TimePassed, first) < 0, ui.TimePassed + " after " + first);
            // Only the bot's marker shows health; it is full, and the bot is 40 m away.
            var marker = UnityEngine.Object.FindObjectsOfType<MarkerVM>().Single(m => m.IsHpEnabled);
            Assert.Equal(1f, marker.HPPercentage);
            Assert.Equal("40m", marker.Distance);
        }

        [Fact]
        public void FullAutofireShootsTheBotUnderTheCrosshairAndLeavingEndsTheMatch()
        {
            var match = (TutorialMatch)StartMatch();
            var settings = UnityEngine.Object.FindObjectOfType<MatchSettingsViewModel>();
            // Autofire for all weapons is set and checked before the match starts.
            settings.SetAutofireAll();
            Assert.True(settings.IsAutofireAll);
            match.RequestPlayerSpawn(0, 0, 0).Done();
            Engine.Run(1f);
            match.SpawnBrainlessBot(0);
            Engine.Run(1f);
            var state = FullMetalMonsters.Core.Utils.TryToResolve<GameState>();
            var input = FullMetalMonsters.Core.Utils.TryToResolve<PlayerInputService>().Input;

            // The hand drags the view down until the crosshair is on the bot, no fire button.
            var pane = UnityEngine.Object.FindObjectOfType<ViewPane>();
            // Runs up to 300 frames while the bot lives. The view is dragged 2 down per frame only
            // while nothing is aimed at, so once the crosshair is on the bot it stays there.
            for (var frame = 0; frame < 30 * 10 && state.PlayerStates.Count > 1; frame++)
            {
                if (!input.IsTargetAimed)
                {
                    pane.OnDrag(new PointerEventData(null) { delta = new Vector2(0, -2) });
                }
                Engine.Frame();
            }
            Assert.Single(state.PlayerStates);

            // Leaving must record Left as the finish reason.
            UnityEngine.Object.FindObjectOfType<MatchUIViewModel>().LeaveMatchClicked();
            Engine.Run(0.5f);
            Assert.Equal(MatchFinishReason.Left, state.MatchState.Result.FinishReason);
        }

        [Fact]
        public void TheSamplerKeepsTheLastTicksInOrderAndLooksThemUp()
        {
            var sampler = new InputSampler();
            // The sampler keeps the last three ticks, as the drop of tick 5 below shows.
            sampler.Init(3, 7);
            // Ticks arrive out of order, 5, 8, 6, and come back sorted. The button set as Shoot
            // reads back as SustainWeapon.
            sampler.CreateSample(5).Data.Buttons = InputData.ButtonsEnum.Shoot;
            sampler.CreateSample(8);
            sampler.CreateSample(6);

            Assert.Equal(new uint[] { 5, 6, 8 }, sampler.GetSamples().Select(s => s.SimulationTick));
            Assert.Equal(InputData.ButtonsEnum.SustainWeapon, sampler.GetSample(5).Data.Buttons);
            Assert.Null(sampler.GetSample(7));
            // Tick 7 has no sample of its own, so the closest lookup gives 6. For 1, which is
            // below every tick, it gives the earliest, 5.
            Assert.Equal(6u, sampler.GetClosestSample(7).SimulationTick);
            Assert.Equal(5u, sampler.GetClosestSample(1).SimulationTick);

            // A fourth tick pushes out the oldest one, 5.
            sampler.CreateSample(9);
            Assert.Equal(new uint[] { 6, 8, 9 }, sampler.GetSamples().Select(s => s.SimulationTick));
            Assert.Equal(9u, sampler.GetMaxTick());

            var ring = new CircularSampler<InputData>();
            // Ticks 2 and 6 are 4 apart, so in a ring of 4 the later sample takes the earlier's
            // place and tick 2 is no longer found.
            ring.Init(4);
            ring.CreateSample(2);
            ring.CreateSample(6);
            Assert.Null(ring.GetSample(2));
            Assert.NotNull(ring.GetSample(6));
        }

        [Fact]
        public void InputSurvivesTheWireWholeAndAsADiff()
        {
            // The reference matches the input in MoveDirection and AimedTargetId but not in
            // ViewDirection, so the diff has both equal and changed fields to carry.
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

            // Each copy is written once, either whole or as a diff against the reference, and the
            // reader of the diff is given the same reference.
            var whole = RoundTrip(p => input.Ser(p), (p, o) => o.Deser(p));
            var diff = RoundTrip(p => input.SerDiff(p, reference), (p, o) => o.DeserDiff(p, reference));

            foreach (var copy in new[] { whole, diff })
            {
                Assert.Equal(input.MoveDirection, copy.MoveDirection);
                Assert.Equal(input.ViewDirection, copy.ViewDirection);
                Assert.Equal(input.AimingPosition, copy.AimingPosition);
                // AlternativeFire and PrimaryAbility read back as BurstWeapon and Ability1.
                Assert.Equal(InputData.ButtonsEnum.BurstWeapon | InputData.ButtonsEnum.Ability1, copy.Buttons);
                Assert.Equal(3, copy.AimedTargetId);
                Assert.True(copy.IsTargetLocked);
                var flight = Assert.IsType<FlightAbilityInputData>(Assert.Single(copy.AbilitiesData));
                Assert.Equal(InputData.ButtonsEnum.Ability1, flight.ControlButton);
                Assert.Equal(FlightAbilityInput.Direction.Up, ((FlightAbilityInput)flight.Input).Value);
            }
        }

        /// <summary>
        /// Writes with one StrictBitsPacker, loads the flushed data into a second one and reads
        /// into a new InputData, so only the packed data passes between writer and reader.
        /// </summary>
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
            // Instance 9 is a 10-point shield tied to the monster, instance 2, by
            // PlayerInstanceId.
            state.ServerSyncHealth.Add(new HPRecord { InstanceId = 9, HP = 10, PlayerInstanceId = 2 });
            var shooter = new DamageInfo { SenderInstanceId = 1, SenderPlayerId = 0 };
            var other = new DamageInfo { SenderInstanceId = 4, SenderPlayerId = 3 };
            // The statistic belongs to player 5, who is neither shooter nor target.
            var system = new DamageSystem(new SimulationUpdateService(), state, new MatchParameters { MatchType = MatchType.Tutorial },
                new ClientPlayerStatistic { PlayerId = 5 });

            // Two 30.7-point bullets from one shooter on the monster and a 25-point rocket on its
            // shield leave it at 25 and alive.
            state.DamageInstances[2] = new List<DamageInstance> { new DamageInstance(DamageType.Bullet, shooter, 30.7f), new DamageInstance(DamageType.Bullet, shooter, 30.7f) };
            state.DamageInstances[9] = new List<DamageInstance> { new DamageInstance(DamageType.Rocket, shooter, 25f) };
            system.DoUpdate(0.03f);

            Assert.Equal(25f, target.Hp);
            Assert.Empty(state.DeadPlayers);

            state.DamageInstances.Clear();
            // 30 points from the shooter and 20 from another source take 50 more: 25 - 50 = -25.
            // The death is recorded once, though two sources hit.
            state.DamageInstances[2] = new List<DamageInstance> { new DamageInstance(DamageType.Bullet, shooter, 30f), new DamageInstance(DamageType.Bite, other, 20f) };
            system.DoUpdate(0.03f);

            Assert.Equal(-25f, target.Hp);
            var death = Assert.Single(state.DeadPlayers);
            Assert.Same(target, death.Key);
            Assert.Equal(1, death.Value);
        }
    }
}
