/*
 * Runs persistent tutorial steps, one current step at a time. Steps are built from configs in
 * StepIndex order, and ids already recorded as completed in player-pref storage are skipped.
 * StartService rebuilds the list and starts the first step whose prerequisite ids are completed
 * and whose start condition holds; a step whose completion condition already holds is recorded
 * without running. DoUpdate, driven by the general update service, finishes the current step when
 * it completes or when its start condition lapses. When a step's Run promise resolves, its result
 * is recorded and StartService runs again, chaining into the next step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Meta;
using FullMetalMonsters.Meta.Network;
using FullMetalMonsters.Meta.View;
using static FullMetalMonsters.Core.PlayerPrefsUtils;
using RSG;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;
using Utils = FullMetalMonsters.Core.Utils;

namespace FullMetalMonsters.Core
{
    public class TutorialService : UpdatableService
    {
        private readonly List<TutorialStep> _activeSteps = new List<TutorialStep>();
        private readonly TutorialStepsFactory _factory;
        private readonly DiContainer _container;
        private readonly ConfigService _configService;
        /// <summary>
        /// -1 while no step is current.
        /// </summary>
        public int CurrentStepNumber => _currentStep?.Config.StepIndex ?? -1;
        private TutorialStep _currentStep;

        [Inject]
        public TutorialService(ConfigService configService, GeneralUpdateService service, DiContainer container, IResourceFactory factory) : base(service)
        {
            _factory = new TutorialStepsFactory(factory);
            _container = container;
            _configService = configService;
        }

        public override void End()
        {
            
            // Ends the update registration, abandons any current step as not completed, and
            // switches off the HUD flags through the factory.
            base.End();
            _currentStep?.Finish(false);
            _currentStep = null;
            _factory.Dispose();
        }

        public override void DoUpdate(float delta)
        {
            if (_currentStep == null) return;
            if (_currentStep.IsCompleteConditionReady)
            {
                // The field is cleared before Finish so that anything reached from Finish sees no
                // active step; StartService, for one, does nothing while a step is current.
                var curStep = _currentStep;
                _currentStep = null;
                curStep.Finish(true);
                return;
            }
            if (_currentStep.IsStartConditionReady)
            {
                _currentStep.Update(delta);
                return;
            }
            
            // The start condition no longer holds, so the step is finished with a false result.
            var sureStep = _currentStep;
            _currentStep = null;
            sureStep.Finish(false);
        }

        private IPromise InitPromise()
        {
            this.Log("InitPromise");
            // End followed by Begin resets the service: any current step is abandoned and the
            // update registration restarted before the list is rebuilt.
            End();
            Begin();
            var completedStates = GetCompletedStates();

            Func<TutorialStepConfig, IPromise> ctor = (TutorialStepConfig step) => _factory.CreateStep(_container, step).Then(
                s =>
                {
                    this.Log("Step " + s.Config.Id + " created");
                    _activeSteps.Add(s);
                },
                exception =>
                {
                    // Rethrown after logging so the sequence rejects and later steps are not
                    // built.
                    Debug.LogException(exception);
                    throw exception;
                });
            
            _activeSteps.Clear();

            var metaVM = FullMetalMonsters.Core.Utils.TryToResolve<MetaUIViewModel>();
            metaVM?.UpdateMap();

            // Promise.Sequence creates steps one after another, each waiting for the previous, so
            // _activeSteps fills in StepIndex order.
            return Promise.Sequence(
                _configService.GetAll<TutorialStepConfig>().OrderBy(u => u.StepIndex)
                    .Where(u => !completedStates.Contains(u.Id))
                    .Select(u => new Func<IPromise>(()=> ctor(u))));
        }

        internal static string[] GetCompletedStates()
        {
            // Ids are stored joined by ';' with a leading separator. After completing A and then B
            // the value is ";A;B", which splits to "", "A" and "B".
            return Storage.Get("CompletedTutorials", "").Split(';');
        }

        public IPromise StartService()
        {
            // A step is already running, so there is nothing to restart.
            if (_currentStep != null)
            {
                return Promise.Resolved();
            }

            this.Log("Start session");
            return InitPromise().Then(() =>
            {
                if (_currentStep != null)
                {
                    this.Log("Skip Start, because have active step " + _currentStep.Config.Id);
                    return Promise.Resolved();
                }
                var completedStates = GetCompletedStates();
                for (int i = 0; i < _activeSteps.Count; i++)
                {
                    var step = _activeSteps[i];
                    // A step is eligible only when every id in PreviousSteps is completed and its
                    // start condition holds.
                    if (step.Config.PreviousSteps.Any(stepId => !completedStates.Contains(stepId))) continue;
                    if (!step.IsStartConditionReady) continue;
                    if (!step.IsCompleteConditionReady)
                    {
                        var metaVM = FullMetalMonsters.Core.Utils.TryToResolve<MetaUIViewModel>();
                        metaVM?.UpdateMap();

                        this.Log("Starting step " + step.Config.Id);
                        StartStep(step);
                        return Promise.Resolved();
                    }
                    // The step is already complete, so it is recorded without running. FinishStep
                    // removes it from _activeSteps, and i-- keeps the index on the element that
                    // slid into its place. The refreshed list lets later steps that depend on it
                    // qualify.
                    FinishStep(step, true);
                    completedStates = GetCompletedStates();
                    i--;
                }
                this.Log("Stop tutorial service, because has not active tutorial steps");
                // No eligible step remains, so the service is ended until StartService is called
                // again.
                End();
                return Promise.Resolved();
            });
        }

        private IPromise StartStep(TutorialStep step)
        {
            _activeSteps.Remove(step);
            _currentStep = step;
            this.Log("Starting step " + step.Config.Id);
            // When Run resolves, its result decides whether completion is recorded, and
            // StartService then looks for the next step.
            return _currentStep.Run().Then(isCompleted =>
            {
                FinishStep(step, isCompleted);
                return StartService();
            });
        }

        private void FinishStep(TutorialStep step, bool isComplete)
        {
            // Only the current step's reference is cleared; finishing another step leaves the
            // running one in place.
            if (_currentStep == step)
                _currentStep = null;
            _activeSteps.Remove(step);
            this.Log("Finishing step " + step.Config.Id + " with result " + (isComplete ? "COMPLETED" : "DELAYED"));
            // Only completed steps are persisted and saved immediately. An incomplete step is just
            // removed from the list and comes back on the next rebuild, because only completed ids
            // are excluded there.
            if (isComplete)
            {
                var oldStates = PlayerPrefsUtils.Storage.Get("CompletedTutorials", "");
                PlayerPrefsUtils.Storage.Set<string>("CompletedTutorials", oldStates + ";" + step.Config.Id);
                PlayerPrefsUtils.Storage.Save();
            }
            
        }

        private void Log(string msg)
        {
            NamedLogger.Log("TutorialService", msg);
        }

        public static void SkipCurrentTutorialStep(TutorialService service)
        {
            // Unlike DoUpdate, this calls Finish(true) without clearing _currentStep.
            service._currentStep?.Finish(true);
        }
        
        /// <summary>
        /// Never assigned, so it stays 0.
        /// </summary>
        public override int UpdateQueue { get; }

        internal static bool IsGameplayTutorialCompleted()
        {
            // True only when the exact id Tutorial_gameplay has been recorded.
            return GetCompletedStates().Contains("Tutorial_gameplay");
        }
    }

    /// <summary>
    /// Builds step instances through the container, pairing each config with its step type and a
    /// shared TutorialHUD.
    /// </summary>
    internal class TutorialStepsFactory
    {
        private readonly List<Type> _tutorialStepsTypes;
        private readonly IResourceFactory _resourceFactory;
        /// <summary>
        /// Cached HUD. It is kept across Dispose, so a rebuilt step list reuses it.
        /// </summary>
        private TutorialHUD _tutorialHud;

        private IPromise<TutorialHUD> LoadHud()
        {
            if (_tutorialHud == null)
            {
                // Prefers a HUD already in the scene. Only when none exists is one instantiated
                // from the "TutorialHUD" resource and cached.
                if (null == (_tutorialHud = Object.FindObjectOfType<TutorialHUD>()))
                    return _resourceFactory.Instantiate<TutorialHUD>("TutorialHUD").Then(tut => { return _tutorialHud = tut; });
            }

            return Promise<TutorialHUD>.Resolved(_tutorialHud);
        }

        public TutorialStepsFactory(IResourceFactory resourceFactory)
        {
            _resourceFactory = resourceFactory;
            // Collects every concrete subclass of TutorialStep once, at construction.
            _tutorialStepsTypes = Configs.ConfigSource.XmlConfigSource.GetAllSubTypes(typeof(TutorialStep)).FindAll(t => t.IsClass && !t.IsAbstract);
        }

        public IPromise<TutorialStep> CreateStep(DiContainer container, TutorialStepConfig config)
        {
            // The type is matched by simple class name against config.TypeName, and the first
            // match wins; config and hud are passed as extra constructor arguments.
            return LoadHud().Then(hud => (TutorialStep) container.Instantiate(_tutorialStepsTypes.Find(u => u.Name == config.TypeName),
                new object[] {config, hud}));
        }

        public void Dispose()
        {
            
            // Hides the menu tutorial, arrow and preloader but keeps the HUD object.
            if (_tutorialHud != null)
            {
                _tutorialHud.ShowMenuTutorial = false;
                _tutorialHud.ShowTutorialArrow = false;
                _tutorialHud.ShowPreloader = false;
                _tutorialHud.ApplyChanges();
            }
        }
    }
}
