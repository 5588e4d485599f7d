/*
 * Runs the first gameplay tutorial as a state machine whose states are named after the
 * GameplayTutorial enum values. OnStart registers enter, update and exit handlers for every state
 * and starts at LoadPreloader. That state loads the scenes and builds tutorial match parameters: a
 * local player with three monsters against a bot team. Most later states show a HUD panel after a
 * configured delay, poll each frame for one player action, then schedule the next state through
 * the coroutine runner. The handlers share _switchingState, _temporaryGO, _activeElement and the
 * two coroutine handles; OnStop records completion in player prefs and reloads Bootstrap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using FullMetalMonsters.Ai;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.GameNotifications;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.View;
using FullMetalMonsters.Sounds;
using FullMetalMonsters.UI;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityWeld.Binding;
using Zenject;
using Object = UnityEngine.Object;
using Utils = FullMetalMonsters.Core.Utils;

namespace FullMetalMonsters.Meta {
    public class StartGameplayTutorialStep : TutorialStep {
        /// <summary>
        /// Member order matters: Enum.GetNames returns names in value order, so states[(int) x] is
        /// the name of x. The same integer also indexes the two delay lists in the config, so
        /// reordering members changes both state names and which delay each state reads.
        /// </summary>
        enum GameplayTutorial {
            LoadPreloader,
            Welcome,
            AimAtLocation,
            MoveAtLocation,
            DestroyTarget,
            BiteTarget,
            SpawnFlyingDino,
            StartFlight,
            FlyToLocation,
            SpawnBurstDino,
            DestroyTargetBurst,
            Completed,
            ChooseFlyingDino
        }

        private readonly IResourceFactory _resourceFactory;
        private readonly CoroutineRunner _runner;
        private readonly Shared.IProfileProvider _profileProvider;

        private GameObject _window;
        private GameObject _preloader;
        private IMatch _match;
        private GameState _gameState;
        private TutorialSpawnPoints _spawnPoints;
        private Quaternion _rot;
        /// <summary>
        /// Guard against scheduling a second switch while a delayed switch is pending. It is set
        /// once a state's condition is met and reset by the next state's OnEnter. LoadPreloader
        /// sets it and Welcome does not clear it, so it stays true until AimAtLocation.
        /// </summary>
        private bool _switchingState;

        /// <summary>
        /// Marker object for the aim, move and fly targets. It is assigned only when the resource
        /// factory's promise resolves, which is why the update handlers check it for null before
        /// measuring against it.
        /// </summary>
        private GameObject _temporaryGO;
        private TouchInputView _inputView;
        private ISpawnPanelView _spawnPanel;
        /// <summary>
        /// Pending delayed state switch. OnStop stops it so a switch cannot run after the step has
        /// ended.
        /// </summary>
        private Coroutine _logicCoroutine;
        /// <summary>
        /// Pending delayed HUD message. The callback nulls it after running. The update handlers
        /// stop it when the player finishes early, so a late message cannot replace the
        /// "NicelyDone" panel that was just shown.
        /// </summary>
        private Coroutine _UICoroutine;

        /// <summary>
        /// Tutorial element the HUD arrow points at. Each state that uses it clears it on enter,
        /// and the update handler searches for it every frame until one is found.
        /// </summary>
        private TutorialElement _activeElement;
        
        /// <summary>
        /// Spawn card of the burst monster. It is hidden while SpawnFlyingDino runs and activated
        /// again in that state's OnExit.
        /// </summary>
        private GameObject _burstCardGO;

        private bool _isOneButton;
        
        /// <summary>
        /// These uids are given to the local player's three DinoInstances. SpawnFlyingDino uses the
        /// burst uid to find that monster's battle card.
        /// </summary>
        private const string playerTutorialGroundUid = "player_tutorial_ground";
        private const string playerTutorialFlyingUid = "player_tutorial_flying";
        private const string playerTutorialBurstUid = "player_tutorial_burst";
        
        /// <summary>
        /// True once the profile level is above 1. For example, level 1 gives false and level 2
        /// gives true.
        /// </summary>
        public override bool IsCompleteConditionReady => ProfileProvider.Profile.GetLvl() > 1;

        public override void Update(float delta) {
            base.Update(delta);
        }

        private StartGameplayTutorialConfig StepConfig => Config as StartGameplayTutorialConfig;

        [Inject]
        public StartGameplayTutorialStep(IResourceFactory resourceFactory,
            CoroutineRunner runner, Shared.IProfileProvider profileProvider, TutorialStepConfig config) : base(config) {
            _resourceFactory = resourceFactory;
            _runner = runner;
            _profileProvider = profileProvider;
        }

        /// <summary>
        /// Looks up the per-step message delay by enum index and falls back to 0 when the list is
        /// too short. For example, a list of 3 entries queried with MoveAtLocation (index 3)
        /// returns 0. Each state passes the previous enum value, so Welcome's message uses the
        /// LoadPreloader entry.
        /// </summary>
        private float GetMessageDelayTime(GameplayTutorial step) {
            if (StepConfig.MessageDelayTimes.Count > (int) step) {
                return StepConfig.MessageDelayTimes[(int) step];
            }
            return 0;
        }

        /// <summary>
        /// Same lookup and fallback as the message delay, but against StatesSwitchTimes. The result
        /// is the delay between meeting a state's condition and switching to the next state.
        /// </summary>
        private float GetStateSwitchDelayTime(GameplayTutorial step) {
            if (StepConfig.StatesSwitchTimes.Count > (int) step) {
                return StepConfig.StatesSwitchTimes[(int) step];
            }
            return 0;
        }

        protected override void OnStart() {
            // Thresholds for the aim and reach checks, defaulting to 10 when the design config
            // lacks them. The update closures below capture these values.
            var maxAngle = ConfigService.GetDesignFloat("TutorialMaxAngleDiff", 10);
            var maxDistance = ConfigService.GetDesignFloat("TutorialMaxDistance", 10);
            
            // Reports every state switch to analytics as "<StepIndex>_<stateName>". For example,
            // step index 2 entering Welcome sends "2_Welcome".
            StateFsm.OnStateSwitched((oldState, newState) =>
                Analytics.TrackTutorialState($"{StepConfig.StepIndex}_{newState}"));

            // The ProjectContext container resolves ConfigService directly for the match setup in
            // LoadPreloader.
            var pr = Object.FindObjectOfType<ProjectContext>();

            var states = Enum.GetNames(typeof(GameplayTutorial));

            // Captured before AimAtLocation and SpawnBurstDino change autofire. DestroyTargetBurst
            // writes this value back when the tutorial finishes.
            var oldAutofireSetting = Utils.TryToResolve<MatchSettings>().Autofire;

            // The location is loaded in single mode first, which replaces the open scenes. The
            // tutorial and gameplay scenes are then added on top of it.
            StateFsm.In(states[(int) GameplayTutorial.LoadPreloader]).OnEnter(() => {
                TutorialHud.ShowPreloader = true;
                TutorialHud.ApplyChanges();
                SceneManager.LoadScene(StepConfig.Location);
                SceneManager.LoadScene("GameplayTutorial", LoadSceneMode.Additive);
                SceneManager.LoadScene("Gameplay", LoadSceneMode.Additive);

                if (Meta.Ui.LoadingViewModel.instance != null) {
                    Object.Destroy(Meta.Ui.LoadingViewModel.instance.gameObject);
                }

                // Tutorial match with zero countdown, a 999999 duration and the Endless objective.
                var mpar = new MatchParameters() {
                    MatchLocation = StepConfig.Location,
                    MapPresentIndex = 0,
                    MatchType = MatchType.Tutorial
                };
                // Tutorial match config with a zero countdown, a 999999 duration and the Endless
                // objective.
                mpar.MatchConfig = new MatchConfigData() {
                    Countdown = 0,
                    Id = "tutorial",
                    MatchDuration = 999999,
                    Objective = MatchObjective.Endless
                };
                mpar.ConfigHash = ConfigService.Hash;

                var configService = pr.Container.Resolve<ConfigService>();
                var groundDino = configService.Get<StoreDinoConfigData>(StepConfig.WalkingDinoId);
                var flyingDino = configService.Get<StoreDinoConfigData>(StepConfig.FlyingDinoId);
                var groundWeapons = groundDino.EquippedWeapons.ConvertAll(el => new WeaponInstance() {
                    Data = configService.Get<WeaponConfigData>(el), DataId = el, Uid = "tutorial_weapon"
                });
                var flyingWeapons = flyingDino.EquippedWeapons.ConvertAll(el => new WeaponInstance() {
                    Data = configService.Get<WeaponConfigData>(el), DataId = el, Uid = "tutorial_weapon"
                });

                var flyingDinoConfig = configService.Get<DinoConfigData>(flyingDino.ItemId);
                // The JSON round trip builds a separate DinoConfigData, so replacing its abilities
                // leaves the configService copy unchanged. Only the Flight ability is kept. If
                // none exists, Find yields null and the list holds a single null entry.
                var flyDino =
                    JsonConvert.DeserializeObject<DinoConfigData>(JsonConvert.SerializeObject(flyingDinoConfig));
                flyDino.AbilitiesData = new List<AbilityConfigData> {
                    flyingDinoConfig.AbilitiesData.Find(ab => ab.AbilityType == AbilityState.AbilitiesMask.Flight)
                };

                var groundDinoConfig = configService.Get<DinoConfigData>(groundDino.ItemId);
                var groundDinoDino =
                    JsonConvert.DeserializeObject<DinoConfigData>(
                        JsonConvert.SerializeObject(
                            configService.Get<DinoConfigData>(groundDino.ItemId)));
                
                // The walking monster's copy has every ability removed.
                groundDinoDino.AbilitiesData.Clear();
                
                // When BurstDinoId is null, the walking monster's store config is used for the
                // burst slot.
                var burstDino = configService.Get<StoreDinoConfigData>(StepConfig.BurstDinoId ?? StepConfig.WalkingDinoId);
                var burstWeapons = burstDino.EquippedWeapons.ConvertAll(el => new WeaponInstance() {
                    Data = configService.Get<WeaponConfigData>(el), DataId = el, Uid = "tutorial_weapon"
                });
                var burstDinoConfig = configService.Get<DinoConfigData>(burstDino.ItemId);
                var burstDinoData =
                    JsonConvert.DeserializeObject<DinoConfigData>(
                        JsonConvert.SerializeObject(
                            configService.Get<DinoConfigData>(burstDino.ItemId)));
                                
                burstDinoData.AbilitiesData.Clear();
                
                // The local player is Id 0 on team 1. Its monsters are ordered ground, flying,
                // burst, and the uids above let later states find them.
                mpar.Players.Add(new MatchPlayer() {
                    Id = 0, PlayerType = PlayerType.Local, Team = 1,
                    Config = new List<DinoInstance> {
                        new DinoInstance(playerTutorialGroundUid) {
                            Data = groundDinoDino, DataId = StepConfig.WalkingDinoId, Weapons = groundWeapons
                        },
                        new DinoInstance(playerTutorialFlyingUid) {
                            Data = flyDino, DataId = StepConfig.FlyingDinoId, Weapons = flyingWeapons
                        },
                        
                        new DinoInstance(playerTutorialBurstUid) {
                            Data = burstDinoData, DataId = StepConfig.BurstDinoId, Weapons = burstWeapons
                        }
                    },
                    PilotsCount = 3
                });

                // The bot config is a copy of the ability-free ground config. Bite damage is
                // zeroed and health is scaled, for example 1000 health with BotHpMultiplier 0.5
                // becomes 500.
                var brainlessConfig =
                    JsonConvert.DeserializeObject<DinoConfigData>(JsonConvert.SerializeObject(groundDinoDino));
                brainlessConfig.BiteDamage = 0;
                brainlessConfig.Health *= StepConfig.BotHpMultiplier;
                // Bot player Id 1 on team 2. All three instances reference the same
                // brainlessConfig and groundWeapons objects.
                mpar.Players.Add(new MatchPlayer() {
                    Id = 1, PlayerType = PlayerType.Bot, Team = 2,
                    Config = new List<DinoInstance> {
                        new DinoInstance("tutorial_ground") {
                            Data = brainlessConfig, DataId = StepConfig.WalkingDinoId, Weapons = groundWeapons
                        },
                        new DinoInstance("tutorial_ground") {
                            Data = brainlessConfig, DataId = StepConfig.WalkingDinoId, Weapons = groundWeapons
                        },
                        new DinoInstance("tutorial_ground") {
                            Data = brainlessConfig, DataId = StepConfig.WalkingDinoId, Weapons = groundWeapons
                        }
                    },
                    PilotsCount = 3
                });

                // The match parameters are stored in this static field just before the Match and
                // BattleHudUI scenes are requested.
                MatchInstaller.ExternalMatchParams = mpar;

                SceneManager.LoadScene("Match", LoadSceneMode.Additive);
                SceneManager.LoadScene("BattleHudUI", LoadSceneMode.Additive);
            }).OnUpdate(() => {
                // Services are resolved on the first update where _match is still null, and again
                // every frame until IMatch resolves. The spawn points provider is cast to
                // TutorialSpawnPoints, whose marker positions the later states use.
                if (_match == null) {
                    _gameState = Utils.TryToResolve<GameState>();
                    _match = Utils.TryToResolve<IMatch>();
                    _spawnPoints = Utils.TryToResolve<ISpawnPointsProvider>() as TutorialSpawnPoints;
                    Utils.TryToResolve<IHudTargetFullInfo>().IsVisibleOverride = false;
                }

                // The spawn is requested once while no player monster exists, and the completed
                // request schedules the switch to Welcome.
                if (!_switchingState && _match.GetPlayerControlled() == null) {
                    _switchingState = true;
                    _match.RequestPlayerSpawn(0, 0, 0).Then(() => {
                        _logicCoroutine = _runner.ExecuteAfterSeconds(() => {
                            StateFsm.Switch(states[(int) GameplayTutorial.Welcome]);
                        }, GetStateSwitchDelayTime(GameplayTutorial.LoadPreloader));
                    }).Done();
                }
            });

            StateFsm.In(states[(int) GameplayTutorial.Welcome]).OnEnter(() => {
                // The preloader is hidden and the Welcome panel shown only after the LoadPreloader
                // message delay.
                _UICoroutine = _runner.ExecuteAfterSeconds(() => {
                    TutorialHud.ShowPreloader = false;
                    TutorialHud.ShowGameplayHUD = true;
                    TutorialHud.PanelState = TutorialHUD.TopPanelState.Welcome;
                    TutorialHud.ApplyChanges();
                    _UICoroutine = null;
                }, GetMessageDelayTime(GameplayTutorial.LoadPreloader));
                
                // Every on-screen control is hidden here. Later states turn individual controls
                // back on as each one is taught.
                _inputView = Utils.TryToResolve<ITouchInputView>() as TouchInputView;
                _inputView.ShowMoveJoystick = false;
                _inputView.ShowFireButton = false;
                _inputView.ShowMenuButton = false;
                _inputView.ShowBottomBar = false;
                _inputView.ShowAbilitiesTab = false;
                _inputView.ShowPilots = false;
                // Welcome waits for no action; it advances purely on the configured timer.
                _logicCoroutine = _runner.ExecuteAfterSeconds(() => {
                    StateFsm.Switch(states[(int) GameplayTutorial.AimAtLocation]);
                }, GetStateSwitchDelayTime(GameplayTutorial.Welcome));
            });

            StateFsm.In(states[(int) GameplayTutorial.AimAtLocation]).OnEnter(() => {
                var notificationService = Utils.TryToResolve<INotificationService>();
                // Notifications are disabled for the rest of the tutorial. They are re-enabled
                // just before Finish in DestroyTargetBurst.
                notificationService.MetaEnabled = false;
                notificationService.GameplayEnabled = false;
                _UICoroutine = _runner.ExecuteAfterSeconds(() => {
                    TutorialHud.PanelState = TutorialHUD.TopPanelState.LookAround;
                    TutorialHud.ApplyChanges();
                    _UICoroutine = null;
                }, GetMessageDelayTime(GameplayTutorial.Welcome));

                // Clears the guard that LoadPreloader left set, so the aim check below can fire.
                _switchingState = false;

                // The marker is placed at the LookAtPoint transform once instantiation resolves.
                // Until then, the update check is skipped.
                _resourceFactory.Instantiate<GameObject>(StepConfig.LookAtPointPrefab).Then(res => {
                    _temporaryGO = res;
                    _temporaryGO.transform.position = _spawnPoints.LookAtPoint.position;
                    _temporaryGO.transform.rotation = _spawnPoints.LookAtPoint.rotation;
                });
                
                Utils.TryToResolve<MatchSettings>().Autofire = AutofireState.All;
            }).OnUpdate(() => {
                if (!_switchingState && _match.GetPlayerControlled() != null && _temporaryGO != null) {
                    // Compares the camera's forward vector with the direction from the camera to
                    // the marker. With the default maxAngle of 10, a result of 8 passes and 12
                    // does not.
                    var dir = (_temporaryGO.transform.position - Camera.main.transform.position).normalized;
                    var angle = Utils.AngleBetweenVectors(Camera.main.transform.forward, dir);
                    if (angle < maxAngle) {
                        _switchingState = true;
                        if (_UICoroutine != null) {
                            _runner.Stop(_UICoroutine);
                        }

                        TutorialHud.PanelState = TutorialHUD.TopPanelState.LookAroundNicelyDone;
                        TutorialHud.ApplyChanges();
                        Object.Destroy(_temporaryGO);
                        Analytics.TrackTutorialState("aimed_at_location");
                        _logicCoroutine = _runner.ExecuteAfterSeconds(() => {
                            StateFsm.Switch(states[(int) GameplayTutorial.MoveAtLocation]);
                        }, GetStateSwitchDelayTime((GameplayTutorial.AimAtLocation)));
                    }
                }
            });

            StateFsm.In(states[(int) GameplayTutorial.MoveAtLocation]).OnEnter(() => {
                _UICoroutine = _runner.ExecuteAfterSeconds(() => {
                    TutorialHud.PanelState = TutorialHUD.TopPanelState.MoveToPoint;
                    TutorialHud.ApplyChanges();
                    _UICoroutine = null;
                }, GetMessageDelayTime(GameplayTutorial.AimAtLocation));
                
                // Movement input is enabled for the first time here.
                _inputView.ShowMoveJoystick = true;

                _switchingState = false;

                _resourceFactory.Instantiate<GameObject>(StepConfig.MoveToPointPrefab).Then(res => {
                    _temporaryGO = res;
                    _temporaryGO.transform.position = _spawnPoints.MoveToPoint.position;
                    _temporaryGO.transform.rotation = _spawnPoints.MoveToPoint.rotation;
                });
                
            }).OnUpdate(() => {
                if (!_switchingState && _match.GetPlayerControlled() != null && _temporaryGO != null) {
                    // Straight-line distance between the player monster and the marker. With the
                    // default maxDistance of 10, a monster 7 units away passes.
                    if ((_match.GetPlayerControlled().Position - _temporaryGO.transform.position).magnitude <
                        maxDistance) {
                        _switchingState = true;
                        if (_UICoroutine != null) {
                            _runner.Stop(_UICoroutine);
                        }

                        TutorialHud.PanelState = TutorialHUD.TopPanelState.MoveToPointNicelyDone;
                        TutorialHud.ApplyChanges();
                        Object.Destroy(_temporaryGO);

                        _logicCoroutine = _runner.ExecuteAfterSeconds(() => {
                            StateFsm.Switch(states[(int) GameplayTutorial.DestroyTarget]);
                        }, GetStateSwitchDelayTime(GameplayTutorial.MoveAtLocation));
                    }
                }
            });

            StateFsm.In(states[(int) GameplayTutorial.DestroyTarget]).OnEnter(() => {
                // The fire button is enabled, and SpawnBrainlessBot(2) is called on the match cast
                // to TutorialMatch.
                _inputView.ShowFireButton = true;
                _UICoroutine = _runner.ExecuteAfterSeconds(() => {
                    TutorialHud.PanelState = TutorialHUD.TopPanelState.ShootAtTarget;
                    TutorialHud.ApplyChanges();
                    _UICoroutine = null;
                }, GetMessageDelayTime(GameplayTutorial.MoveAtLocation));
                
                _switchingState = false;
                
                (_match as TutorialMatch).SpawnBrainlessBot(2);
            }).OnUpdate(() => {
                // The condition is met once _gameState.PlayerStates is down to a single entry
                // while a player monster exists.
                if (!_switchingState && _match.GetPlayerControlled() != null && _gameState.PlayerStates.Count == 1) {
                    _switchingState = true;
                    if (_UICoroutine != null) {
                        _runner.Stop(_UICoroutine);
                    }

                    TutorialHud.PanelState = TutorialHUD.TopPanelState.ShootAtTargetNicelyDone;
                    TutorialHud.ApplyChanges();
                    _logicCoroutine = _runner.ExecuteAfterSeconds(() => {
                        StateFsm.Switch(states[(int) GameplayTutorial.BiteTarget]);
                    }, GetStateSwitchDelayTime(GameplayTutorial.DestroyTarget));
                }
            });

            StateFsm.In(states[(int) GameplayTutorial.BiteTarget]).OnEnter(() => {
                // In this state the joystick stays on and the fire button is hidden again.
                _inputView.ShowMoveJoystick = true;
                _inputView.ShowFireButton = false;

                _UICoroutine = _runner.ExecuteAfterSeconds(() => {
                    TutorialHud.PanelState = TutorialHUD.TopPanelState.MoveToTargetAndBite;
                    TutorialHud.ApplyChanges();
                    _UICoroutine = null;
                }, GetMessageDelayTime(GameplayTutorial.DestroyTarget));
                
                _switchingState = false;

                (_match as TutorialMatch).SpawnBrainlessBot(2);

                // The controlled player's state has both its active and ready weapon groups
                // switched to Second.
                var playerState = _gameState.Players.Find(pl => pl.PlayerId == _match.GetPlayerControlledId());
                playerState.Weapons.WeaponGroup = ActiveWeaponGroup.Second;
                playerState.Weapons.ReadyWeaponGroup = ActiveWeaponGroup.Second;

            }).OnUpdate(() => {
                // Uses the same single-entry PlayerStates check as DestroyTarget.
                if (!_switchingState && _match.GetPlayerControlled() != null && _gameState.PlayerStates.Count == 1) {
                    _switchingState = true;
                    if (_UICoroutine != null) {
                        _runner.Stop(_UICoroutine);
                    }

                    TutorialHud.PanelState = TutorialHUD.TopPanelState.MoveToTargetAndBiteNicelyDone;
                    TutorialHud.ApplyChanges();

                    // Two nested delays: first the match is destroyed, then 0.1 s later the
                    // machine switches to SpawnFlyingDino. The state switch therefore never
                    // happens in the same callback as DestroySelf.
                    _logicCoroutine = _runner.ExecuteAfterSeconds(() => {
                        _match.DestroySelf();
                        _logicCoroutine = _runner.ExecuteAfterSeconds(() => {
                            StateFsm.Switch(states[(int) GameplayTutorial.SpawnFlyingDino]);
                        }, .1f);
                    }, GetStateSwitchDelayTime(GameplayTutorial.BiteTarget));
                }
            });

            // Points the arrow at an active FlyingDinoCard element. The state then waits until the
            // spawn panel's selected card carries FlyingDinoId.
            StateFsm.In(states[(int) GameplayTutorial.ChooseFlyingDino]).OnEnter(() => {
                _UICoroutine = _runner.ExecuteAfterSeconds(() => {
                    TutorialHud.PanelState = TutorialHUD.TopPanelState.SpawnOtherDino;
                    TutorialHud.ApplyChanges();
                    _UICoroutine = null;
                }, GetMessageDelayTime(GameplayTutorial.BiteTarget));
                
                _switchingState = false;
                _activeElement = null;
            }).OnUpdate(() => {
                if (!_switchingState) {
                    if (_activeElement == null) {
                        _activeElement = Object.FindObjectsOfType<TutorialElement>().ToList()
                            .FirstOrDefault(el => el.TutorialElementType == TutorialElement.ElementType.FlyingDinoCard
                                         && el.gameObject.activeInHierarchy);

                        if (_activeElement != null) {
                            TutorialHud.ShowTutorialArrow = true;
                            TutorialHud.ApplyChanges();

                            _activeElement.AttachArrow(TutorialHud.ArrowTransform);
                        }
                    }

                    if (_spawnPanel == null) {
                        _spawnPanel = Utils.TryToResolve<ISpawnPanelView>();
                    } else {
                        // A SelectedSlot of -1 means no card is selected, so nothing is checked.
                        // The spawn panel is resolved on one frame and inspected from the next
                        // frame on.
                        if (_spawnPanel.SelectedSlot == -1) return;

                        if (_spawnPanel.DinoCards[_spawnPanel.SelectedSlot].DinoInstance.DataId != StepConfig.FlyingDinoId) {
                            return;
                        }

                        _switchingState = true;
                        TutorialHud.ApplyChanges();
                        _logicCoroutine = _runner.ExecuteAfterSeconds(() => {
                            StateFsm.Switch(states[(int) GameplayTutorial.SpawnFlyingDino]);
                        }, GetStateSwitchDelayTime(GameplayTutorial.SpawnFlyingDino));
                    }
                }
            });

            StateFsm.In(states[(int) GameplayTutorial.SpawnFlyingDino]).OnEnter(() => {
                _switchingState = false;
                _inputView.ShowAbilitiesTab = true;
                _activeElement = null;
            }).OnUpdate(() => {
                // Scans Template objects each frame until it finds one whose view model is a
                // DinoBattleCardViewModel with the burst uid. If several match, the last one found
                // is the one kept. That card is deactivated until this state's OnExit.
                if (_burstCardGO == null) {
                    foreach (var template in Object.FindObjectsOfType<Template>()) {
                        var card = template.GetViewModel() as DinoBattleCardViewModel;
                        if (card != null && card.DinoInstance.Uid == playerTutorialBurstUid) {
                            _burstCardGO = template.gameObject;
                            _burstCardGO.SetActive(false);
                        }
                    }
                }

                if (!_switchingState) {
                    // The arrow points at the ToBattle element.
                    if (_activeElement == null) {
                        _activeElement = Object.FindObjectsOfType<TutorialElement>().ToList()
                            .Find(el => el.TutorialElementType == TutorialElement.ElementType.ToBattle);

                        if (_activeElement != null) {
                            TutorialHud.ShowTutorialArrow = true;
                            TutorialHud.ApplyChanges();

                            _activeElement.AttachArrow(TutorialHud.ArrowTransform);
                        }
                    }

                    // The state ends when a player-controlled monster exists again after the match
                    // was destroyed in BiteTarget.
                    if (_match.GetPlayerControlled() != null) {
                        _switchingState = true;
                        if (_UICoroutine != null) {
                            _runner.Stop(_UICoroutine);
                        }

                        TutorialHud.PanelState = TutorialHUD.TopPanelState.SpawnOtherDinoNicelyDone;
                        TutorialHud.ShowTutorialArrow = false;
                        TutorialHud.ApplyChanges();
                        _inputView.ShowMoveJoystick = true;
                        _logicCoroutine = _runner.ExecuteAfterSeconds(() => {
                            StateFsm.Switch(states[(int) GameplayTutorial.StartFlight]);
                        }, GetStateSwitchDelayTime(GameplayTutorial.SpawnFlyingDino));
                    }
                }
            }).OnExit(() => {
                if (_burstCardGO != null) {
                    _burstCardGO.SetActive(true);
                }
            });

            StateFsm.In(states[(int) GameplayTutorial.StartFlight]).OnEnter(() => {
                _UICoroutine = _runner.ExecuteAfterSeconds(() => {
                    TutorialHud.PanelState = TutorialHUD.TopPanelState.StartFlying;
                    TutorialHud.ApplyChanges();
                    _UICoroutine = null;
                }, GetMessageDelayTime(GameplayTutorial.SpawnFlyingDino));

                _switchingState = false;
                _activeElement = null;
                
                // FlyByOneButton is read once on entry. When it is true, the abilities tab is
                // hidden as soon as flight starts.
                _isOneButton = Utils.TryToResolve<MatchSettings>().FlyByOneButton;
            }).OnUpdate(() => {
                if (!_switchingState) {
                    if (_activeElement == null) {
                        // The arrow points at the FlyingAbility element.
                        _activeElement = Object.FindObjectsOfType<TutorialElement>().ToList()
                            .FirstOrDefault(el => el.TutorialElementType == TutorialElement.ElementType.FlyingAbility);

                        if (_activeElement != null) {
                            TutorialHud.ShowTutorialArrow = true;
                            TutorialHud.ApplyChanges();

                            _activeElement.AttachArrow(TutorialHud.ArrowTransform);
                        }
                    }

                    // Flight is read from the first entry of _gameState.Players. The state keeps
                    // waiting while there is no player monster or that entry is not flying.
                    if (_match.GetPlayerControlled() == null || !_gameState.Players[0].Physic.IsFlying) {
                        return;
                    }

                    _switchingState = true;
                    if (_UICoroutine != null) {
                        _runner.Stop(_UICoroutine);
                    }

                    TutorialHud.PanelState = TutorialHUD.TopPanelState.StartFlyingNicelyDone;
                    TutorialHud.ApplyChanges();
                    if (_isOneButton) 
                        _inputView.ShowAbilitiesTab = false;
                    
                    _logicCoroutine = _runner.ExecuteAfterSeconds(() => {
                        StateFsm.Switch(states[(int) GameplayTutorial.FlyToLocation]);
                    }, GetStateSwitchDelayTime(GameplayTutorial.StartFlight));
                } else {
                    // After the condition is met, the arrow is hidden on every later frame until
                    // the switch happens.
                    TutorialHud.ShowTutorialArrow = false;
                    TutorialHud.ApplyChanges();
                }
            });

            StateFsm.In(states[(int) GameplayTutorial.FlyToLocation]).OnEnter(() => {
                _UICoroutine = _runner.ExecuteAfterSeconds(() => {
                    TutorialHud.PanelState = TutorialHUD.TopPanelState.FlyToLocation;
                    TutorialHud.ApplyChanges();
                    _UICoroutine = null;
                }, GetMessageDelayTime(GameplayTutorial.StartFlight));
                
                _switchingState = false;

                _inputView.ShowMoveJoystick = true;

                // Same marker flow as MoveAtLocation, placed at FlyToPoint, with the same
                // maxDistance check below.
                _resourceFactory.Instantiate<GameObject>(StepConfig.FlyToPointPrefab).Then(res => {
                    _temporaryGO = res;
                    _temporaryGO.transform.position = _spawnPoints.FlyToPoint.position;
                    _temporaryGO.transform.rotation = _spawnPoints.FlyToPoint.rotation;
                });
                
            }).OnUpdate(() => {
                if (!_switchingState && _match.GetPlayerControlled() != null && _temporaryGO != null) {
                    if ((_match.GetPlayerControlled().Position - _temporaryGO.transform.position).magnitude <
                        maxDistance) {
                        _switchingState = true;
                        if (_UICoroutine != null) {
                            _runner.Stop(_UICoroutine);
                        }

                        TutorialHud.PanelState = TutorialHUD.TopPanelState.FlyToLocationNicelyDone;
                        TutorialHud.ApplyChanges();
                        Object.Destroy(_temporaryGO);

                        // As in BiteTarget, the match is destroyed first and SpawnBurstDino is
                        // entered 0.1 s later.
                        _logicCoroutine = _runner.ExecuteAfterSeconds(() => {
                            _match.DestroySelf();
                            _logicCoroutine = _runner.ExecuteAfterSeconds(() => {
                                StateFsm.Switch(states[(int) GameplayTutorial.SpawnBurstDino]);
                            }, .1f);
                        }, GetStateSwitchDelayTime(GameplayTutorial.FlyToLocation));
                    }
                }
            });

            StateFsm.In(states[(int) GameplayTutorial.SpawnBurstDino]).OnEnter(() => {
                _UICoroutine = _runner.ExecuteAfterSeconds(() => {
                    TutorialHud.PanelState = TutorialHUD.TopPanelState.SpawnBurstDino;
                    TutorialHud.ApplyChanges();
                    _UICoroutine = null;
                }, GetMessageDelayTime(GameplayTutorial.FlyToLocation));

                _switchingState = false;

                // The abilities tab is shown again, since StartFlight may have hidden it.
                _inputView.ShowAbilitiesTab = true;

                _activeElement = null;
                
                // Autofire is switched from All to Sustain for the burst section.
                Utils.TryToResolve<MatchSettings>().Autofire = AutofireState.Sustain;
            }).OnUpdate(() => {
                // Like SpawnFlyingDino, the state points at ToBattle and ends once a player
                // monster exists.
                if (!_switchingState) {
                    if (_activeElement == null) {
                        _activeElement = Object.FindObjectsOfType<TutorialElement>().ToList()
                            .Find(el => el.TutorialElementType == TutorialElement.ElementType.ToBattle);

                        if (_activeElement != null) {
                            TutorialHud.ShowTutorialArrow = true;
                            TutorialHud.ApplyChanges();

                            _activeElement.AttachArrow(TutorialHud.ArrowTransform);
                        }
                    }

                    if (_match.GetPlayerControlled() != null) {
                        _switchingState = true;
                        if (_UICoroutine != null) {
                            _runner.Stop(_UICoroutine);
                        }

                        TutorialHud.PanelState = TutorialHUD.TopPanelState.SpawnBurstDinoNicelyDone;
                        TutorialHud.ApplyChanges();
                        _inputView.ShowMoveJoystick = true;
                        _logicCoroutine = _runner.ExecuteAfterSeconds(() => {
                            StateFsm.Switch(states[(int) GameplayTutorial.DestroyTargetBurst]);
                        }, GetStateSwitchDelayTime(GameplayTutorial.SpawnBurstDino));
                    }
                }
            });

            StateFsm.In(states[(int) GameplayTutorial.DestroyTargetBurst]).OnEnter(() => {
                // The fire button is shown and any arrow left over from SpawnBurstDino is hidden.
                // The update handler then points the arrow at the FireButton element.
                _inputView.ShowFireButton = true;

                TutorialHud.ShowTutorialArrow = false;
                TutorialHud.ApplyChanges();

                _UICoroutine = _runner.ExecuteAfterSeconds(() => {
                    TutorialHud.PanelState = TutorialHUD.TopPanelState.ShotDinoFromBurst;
                    TutorialHud.ApplyChanges();
                    _UICoroutine = null;
                }, GetMessageDelayTime(GameplayTutorial.SpawnBurstDino));
                
                _activeElement = null;
                _switchingState = false;

                (_match as TutorialMatch).SpawnBrainlessBot(2);
            }).OnUpdate(() => {
                if (!_switchingState) {
                    if (_activeElement == null) {
                        _activeElement = Object.FindObjectsOfType<TutorialElement>().ToList()
                            .Find(el => el.TutorialElementType == TutorialElement.ElementType.FireButton);

                        if (_activeElement != null) {
                            TutorialHud.ShowTutorialArrow = true;
                            TutorialHud.ApplyChanges();

                            _activeElement.AttachArrow(TutorialHud.ArrowTransform);
                        }
                    }

                    // Uses the same single-entry PlayerStates check as DestroyTarget. Meeting it
                    // restores the autofire value captured at OnStart.
                    if (_match.GetPlayerControlled() != null && _gameState.PlayerStates.Count == 1) {
                        _switchingState = true;
                        if (_UICoroutine != null) {
                            _runner.Stop(_UICoroutine);
                        }

                        TutorialHud.PanelState = TutorialHUD.TopPanelState.Completed;
                        TutorialHud.ApplyChanges();

                        Utils.TryToResolve<MatchSettings>().Autofire = oldAutofireSetting;
                        
                        _logicCoroutine = _runner.ExecuteAfterSeconds(() => {
                            // The null-conditional call skips End when PlayerHudStateSwitchService
                            // does not resolve.
                            Utils.TryToResolve<PlayerHudStateSwitchService>()?.End();
                            _match.DestroySelf();
                            // Notifications are re-enabled 0.1 s after the match is destroyed, and
                            // then Finish(true) ends the step.
                            _logicCoroutine = _runner.ExecuteAfterSeconds(() => {
                                var notificationService =
                                    Utils.TryToResolve<INotificationService>();
                                notificationService.MetaEnabled = true;
                                notificationService.GameplayEnabled = true;

                                TutorialHud.ApplyChanges();
                                Finish(true);
                            }, .1f);
                        }, GetStateSwitchDelayTime(GameplayTutorial.DestroyTargetBurst));
                    }
                }
            });
            
            // Completed is registered with no enter, update or exit handlers.
            StateFsm.In(states[(int) GameplayTutorial.Completed]);
            
            // Starting here runs the LoadPreloader OnEnter, which kicks off the scene loads and
            // the match setup.
            StateFsm.Start(states[(int) GameplayTutorial.LoadPreloader]);
        }

        /// <summary>
        /// The completion flag is written to player prefs whatever the value of completed. Only the
        /// pending state switch is stopped. The HUD overlays are then cleared, the location is
        /// reloaded in single mode, the gameplay sounds are released, and Bootstrap is loaded in
        /// single mode.
        /// </summary>
        protected override void OnStop(bool completed) {
            PlayerPrefsUtils.Set(PlayerPrefsUtils.Storage, "IsGameplayTutorialCompleted");
            if (_logicCoroutine != null) {
                _runner.Stop(_logicCoroutine);
            }

            TutorialHud.ShowGameplayHUD = false;
            TutorialHud.ShowPreloader = false;
            TutorialHud.ShowTutorialArrow = false;
            TutorialHud.ApplyChanges();
            SceneManager.LoadScene(StepConfig.Location);
            Utils.TryToResolve<ISoundManager>()?.ReleaseGameplayScene();
            SceneManager.LoadScene("Bootstrap");
        }
    }
}
