/*
 * Runs one tutorial step as a small state machine that points the player at UI elements with an
 * arrow and a top panel. Run starts the step, or hands back an already-resolved promise when the
 * step's id is among the completed states or its complete condition already holds. Otherwise it
 * hooks the HUD skip event and lets the subclass build states in OnStart. Update must be called
 * every frame: it advances both the promise timer and the state machine, whose per-state update
 * callbacks do the navigation checks. Finish tears the HUD back down, calls OnStop and settles the
 * promise that Run returned.
 */
using System;
using System.Linq;
using FullMetalMonsters.Ai;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Network;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.View;
using RSG;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Meta
{
    public abstract class TutorialStep
    {
        /// <summary>
        /// Waits started by StartTimer elapse only by the deltas passed to Update, so they never
        /// fire while Update is not being called.
        /// </summary>
        private readonly PromiseTimer _promiseTimer = new PromiseTimer();
        /// <summary>
        /// Stays null until Run runs or the constructor finds the step already completed. Repeated
        /// Run calls return this same promise and do not call OnStart again.
        /// </summary>
        private Promise<bool> _runPromise;

        [Inject(Optional = true)]
        MetaUIViewModel _metaUi;

        HangarNavigation _navigation;

        protected IStateSwitchFsm StateFsm { get; } = new StateSwitchNotificationsFsm();

        protected TutorialHUD TutorialHud { get; private set; }

        protected TutorialElement ActiveElement { get; set; }

        protected ConfigService ConfigService { get; private set; }

        protected AnalyticsDataProvider Analytics { get; private set; }

        protected IProfileProvider ProfileProvider { get; private set; }

        /// <summary>
        /// Returns the cached view model when it tests true. Otherwise it tries to resolve one and
        /// caches the result, which may be null.
        /// </summary>
        protected MetaUIViewModel MetaUi => _metaUi ? _metaUi : _metaUi = Utils.TryToResolve<MetaUIViewModel>();

        protected abstract void OnStart();

        protected abstract void OnStop(bool completed);

        protected void Log(string message)
        {
            NamedLogger.Log("TutorialService." + Config.Id, message);
        }

        protected TutorialStep(TutorialStepConfig config)
        {
            Config = config;
            Log("Constructor STARTED");
            // A step whose id is already recorded as completed gets a promise resolved to true at
            // once, so Run returns it without subscribing to the HUD or calling OnStart.
            var completedTutorial = TutorialService.GetCompletedStates();
            if (completedTutorial.Contains(Config.Id))
            {
                _runPromise = new Promise<bool>();
                _runPromise.Resolve(true);
            }

            Log("Constructor FINISHED");
        }

        /// <summary>
        /// Zenject calls this after the constructor, so the HUD, config, analytics and profile are
        /// still unset inside the constructor and must not be used there.
        /// </summary>
        [Inject]
        private void InjectDependencies(
            TutorialHUD hud,
            ConfigService configService,
            AnalyticsDataProvider analytics,
            IProfileProvider profileProvider,
            HangarNavigation hangarNavigation)
        {
            Log("Dependencies STARTED");
            TutorialHud = hud;
            ConfigService = configService;
            Analytics = analytics;
            ProfileProvider = profileProvider;
            _navigation = hangarNavigation;
            Log("Dependencies FINISHED");
        }

        public TutorialStepConfig Config { get; }

        public virtual bool IsStartConditionReady => true;

        public virtual bool IsCompleteConditionReady => false;

        /// <summary>
        /// Handler for the HUD skip event, which Run subscribes to. A skipped step counts as
        /// completed (true).
        /// </summary>
        private void SkipStep()
        {
            Log("Skip STARTED");
            Finish(true);
            Log("Skip FINISHED");
        }

        /// <summary>
        /// State update callbacks registered through AddState run from StateFsm.DoUpdate here, so
        /// navigation and state changes happen only while this is called.
        /// </summary>
        public virtual void Update(float delta)
        {
            _promiseTimer.Update(delta);
            StateFsm.DoUpdate(delta);
        }

        public IPromise<bool> Run()
        {
            Log("Run STARTED");
            if (_runPromise == null)
            {
                _runPromise = new Promise<bool>();
                if (IsCompleteConditionReady)
                {
                    Log("Already completed");
                    _runPromise.Resolve(true);
                }
                else
                {
                    // The skip handler is subscribed before OnStart and removed again in Finish.
                    TutorialHud.OnSkipStep += SkipStep;
                    TutorialHud.IsStepCanBeSkipped = Config.CanBeSkipped;
                    Log("OnStart STARTED");
                    // The analytics callback is registered before OnStart, so state switches made
                    // during OnStart are tracked too. For example, StepIndex 3 switching to
                    // SelectDino sends "3_SelectDino".
                    StateFsm.OnStateSwitched(
                        (oldState, newState) =>
                            Analytics.TrackTutorialState($"{Config.StepIndex}_{newState}"));
                    OnStart();
                    Log("OnStart FINISHED");
                }
            }

            Log("Run FINISHED");
            return _runPromise;
        }

        /// <summary>
        /// Requires _runPromise to exist, which means Run has been called or the constructor
        /// pre-resolved the promise. HUD flags are cleared before OnStop, so whatever a subclass
        /// sets in OnStop goes out in the same ApplyChanges.
        /// </summary>
        public void Finish(bool completed)
        {
            Log($"Finish STARTED with {completed}");
            TutorialHud.OnSkipStep -= SkipStep;
            TutorialHud.ShowMenuTutorial = false;
            TutorialHud.ShowTutorialArrow = false;
            TutorialHud.ShowGameplayHUD = false;
            TutorialHud.StringFormatArg1 = string.Empty;
            TutorialHud.StringFormatArg2 = string.Empty;
            Log("OnStop STARTED");
            OnStop(completed);
            Log("OnStop FINISHED");
            TutorialHud.ApplyChanges();
            // Finish can be reached more than once, for example by a skip and by the last-step
            // timer. RSG throws when an already-settled promise is resolved, so only a pending
            // promise is resolved, with the first caller's value.
            if (_runPromise.CurState == PromiseState.Pending)
            {
                _runPromise.Resolve(completed);
            }

            Log("Finish FINISHED");
        }

        protected IPromise StartTimer(float seconds)
        {
            Log($"Timer for {seconds} STARTED");
            return _promiseTimer.WaitFor(seconds);
        }

        /// <summary>
        /// Convenience overload for a state that always points at one fixed screen and element. It
        /// wraps them into a navigate call that invokes the callback every frame.
        /// </summary>
        protected void AddState(
            object id,
            object nextState,
            object previousState,
            TutorialHUD.TopPanelState? panelState,
            string[] panelArgs,
            PredefinedConstants.ScreenId screen,
            string elementId)
        {
            AddState(
                id,
                nextState,
                previousState,
                panelState,
                panelArgs,
                call => { call.Invoke(screen, elementId); });
        }

        /// <summary>
        /// Registers a state: entering it sets up the arrow and panel, and each update hands
        /// navigateCall a callback. When that callback runs, NavigateToScreen decides the move:
        /// Success switches to nextState, Unavailable switches to previousState when one is given
        /// and otherwise stays, and Process stays put. A navigateCall that skips the callback, for
        /// example to switch states itself, does no navigation that frame.
        /// </summary>
        protected void AddState(
            object id,
            object nextState,
            object previousState,
            TutorialHUD.TopPanelState? panelState,
            string[] panelArgs,
            Action<Action<PredefinedConstants.ScreenId, string>> navigateCall)
        {
            StateFsm.In(id).OnEnter(
                () =>
                {
                    if (MetaUi != null)
                    {
                        MetaUi.UpdateMap();
                    }

                    Log($"Enter step {id}");
                    TutorialHud.ShowTutorialArrow = true;
                    // A null panelState hides the menu tutorial and leaves the previous PanelState
                    // value in place.
                    TutorialHud.ShowMenuTutorial = panelState != null;
                    if (panelState != null)
                    {
                        TutorialHud.PanelState = (TutorialHUD.TopPanelState)panelState;
                    }

                    // Missing or short arguments become empty strings. For example, {"A"} gives
                    // Arg1 "A" and Arg2 "".
                    TutorialHud.StringFormatArg1 = panelArgs?.Length > 0 ? panelArgs[0] : String.Empty;
                    TutorialHud.StringFormatArg2 = panelArgs?.Length > 1 ? panelArgs[1] : String.Empty;

                    TutorialHud.ApplyChanges();
                }).OnUpdate(() =>
            {
                try
                {
                    navigateCall.Invoke(
                        (screen, elementId) =>
                        {
                            var state = NavigateToScreen(screen, elementId);
                            switch (state)
                            {
                                case NavigationState.Unavailable:
                                    if (previousState != null)
                                    {
                                        StateFsm.Switch(previousState);
                                    }

                                    break;
                                case NavigationState.Success:
                                    StateFsm.Switch(nextState);
                                    break;
                                default:
                                    break;
                            }
                        });
                }
                catch (Exception ex)
                {
                    Debug.LogError($"{ex} In {GetType().Name}");
                }
            });
        }

        /// <summary>
        /// The final state hides the arrow, optionally shows a panel, and then finishes the step as
        /// completed once the design delay has run out on the promise timer.
        /// </summary>
        protected void AddLastStep(
            object id,
            TutorialHUD.TopPanelState? panelState = null,
            string[] panelArgs = null)
        {
            StateFsm.In(id).OnEnter(() =>
            {
                Log($"Enter last step {id}");
                TutorialHud.ShowTutorialArrow = false;
                TutorialHud.ShowMenuTutorial = panelState != null;
                if (panelState != null)
                {
                    TutorialHud.PanelState = (TutorialHUD.TopPanelState)panelState;
                }

                TutorialHud.StringFormatArg1 = panelArgs?.Length > 0 ? panelArgs[0] : String.Empty;
                TutorialHud.StringFormatArg2 = panelArgs?.Length > 1 ? panelArgs[1] : String.Empty;

                TutorialHud.ApplyChanges();

                // "TutorialSignsDelay" is read from design config, and 3 is passed as the
                // fallback.
                var delay = ConfigService.GetDesignFloat("TutorialSignsDelay", 3);
                StartTimer(delay)
                    .Then(() => { Finish(true); })
                    .Done();
            });
        }

        /// <summary>
        /// Uses the _metaUi field directly and tries to resolve it once when it is null. With no
        /// view model the navigation is Unavailable.
        /// </summary>
        protected NavigationState NavigateToScreen(PredefinedConstants.ScreenId screenId, string buttonId = null)
        {
            if (_metaUi == null && null == (_metaUi = Utils.TryToResolve<MetaUIViewModel>()))
            {
                return NavigationState.Unavailable;
            }

            var target = _navigation.Find(_metaUi, screenId, buttonId);
            // Finding no target is reported as Success, so the state moves on.
            if (target == null)
            {
                TutorialHud.ShowTutorialArrow = false;
                TutorialHud.ApplyChanges();
                return NavigationState.Success;
            }

            // A target that exists but is not visible hides the arrow and counts as Unavailable,
            // which lets the caller fall back to its previous state.
            if (!_navigation.IsVisible(target.gameObject))
            {
                TutorialHud.ShowTutorialArrow = false;
                TutorialHud.ApplyChanges();
                return NavigationState.Unavailable;
            }

            // The pressed check only applies when buttonId is non-empty and names one of the
            // target's navigation entries. With a null buttonId an existing visible target always
            // ends in Process.
            if (!string.IsNullOrEmpty(buttonId) && target.Navigation.Any(u => u.TargetInfo == buttonId))
            {
                if (target.Pressed)
                {
                    TutorialHud.ShowTutorialArrow = false;
                    TutorialHud.ApplyChanges();
                    return NavigationState.Success;
                }
            }

            // Still in progress: the arrow is shown and attached to the target, and the same check
            // repeats on the next update.
            TutorialHud.ShowTutorialArrow = true;
            TutorialHud.ApplyChanges();
            target.AttachArrow(TutorialHud.ArrowTransform);
            return NavigationState.Process;
        }

        protected enum NavigationState
        {
            Unavailable,
            Success,
            Process
        }

        /// <summary>
        /// Scans the active TutorialElement objects in the loaded scenes and picks the first one of
        /// the given type. If none is found it returns null and leaves the arrow as it was.
        /// </summary>
        protected TutorialElement TryPointingOn(TutorialElement.ElementType elementType)
        {
            var result = UnityEngine.Object.FindObjectsOfType<TutorialElement>()?.ToList()
                .FirstOrDefault(el => el.TutorialElementType == elementType);

            if (result != null)
            {
                TutorialHud.ShowTutorialArrow = true;
                TutorialHud.ApplyChanges();
                result.AttachArrow(TutorialHud.ArrowTransform);
            }

            return result;
        }

        /// <summary>
        /// Moves the arrow onto the attach point and turns it about Z. Bottom gives 0°, Top 180°,
        /// Left −90° and Right 90°, and any other value throws.
        /// </summary>
        protected void AttachArrow(
            Transform arrow,
            Transform arrowAttachPoint,
            TutorialElement.ArrowAttachType attachType)
        {
            arrow.position = arrowAttachPoint.position;
            var angle = 0f;
            switch (attachType)
            {
                case TutorialElement.ArrowAttachType.Top:
                    angle = 180;
                    break;
                case TutorialElement.ArrowAttachType.Bottom:
                    angle = 0;
                    break;
                case TutorialElement.ArrowAttachType.Left:
                    angle = -90;
                    break;
                case TutorialElement.ArrowAttachType.Right:
                    angle = 90;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(attachType), attachType, null);
            }

            arrow.rotation = Quaternion.Euler(0, 0, angle);
        }
    }
}
