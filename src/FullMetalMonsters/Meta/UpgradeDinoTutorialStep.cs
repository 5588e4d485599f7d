/*
 * Guides the player through upgrading a dino: open the hangar garage, select the first dino in the
 * profile, press upgrade on the dino info screen, then press the skip-upgrade control before a
 * timed last state finishes the step. The step may start only while the game state machine is in
 * Menu. It already counts as complete when any dino is above level 1, in which case Run resolves
 * at once without building states. Each state either switches directly by inspecting hangar models
 * or hands a screen and element to the base navigation, which moves forward on success and back on
 * unavailability.
 */
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.View;

namespace FullMetalMonsters.Meta
{
    public class UpgradeDinoTutorialStep : TutorialStep
    {
        private enum SubSteps
        {
            GoToGarage,
            SelectDino,
            ClickUpgrade,
            SkipUpgrade,
            OnCompleted
        }

        private readonly GameStateMachineService _gameStateMachine;

        public UpgradeDinoTutorialStep(TutorialStepConfig config, GameStateMachineService gameStateMachine) : base(
            config)
        {
            _gameStateMachine = gameStateMachine;
        }

        /// <summary>
        /// The start condition is checked against the game state machine passed in through the
        /// constructor.
        /// </summary>
        public override bool IsStartConditionReady => _gameStateMachine.CurrentState == GameStateMachineService.GameStates.Menu;

        /// <summary>
        /// A dino above level 1 counts as already upgraded, so Run returns a resolved promise.
        /// </summary>
        public override bool IsCompleteConditionReady =>
            ProfileProvider.Profile.GetDinos().Any(u => u.GetData().Level > 1);

        public override void Update(float delta)
        {
            base.Update(delta);
        }

        protected override void OnStart()
        {
            AddState(
                SubSteps.GoToGarage, SubSteps.SelectDino, null,
                TutorialHUD.TopPanelState.UpgradeDino, null,
                call =>
                {
                    // While there is no meta UI the callback returns without navigating, and the
                    // state waits for a later frame.
                    if (MetaUi == null)
                    {
                        return;
                    }

                    Utils.TryToResolve<HangarStoreViewModel>();
                    // Assumes the profile holds at least one dino, since First throws on an empty
                    // sequence. The first dino's Uid is the one the tutorial targets.
                    var dino = ProfileProvider.Profile.GetDinos().First().Uid;
                    // If the hangar is already open with that dino selected, the garage and
                    // selection states are skipped entirely.
                    if (MetaUi.CurrentScreen.ScreenId == PredefinedConstants.ScreenId.HangarScreen
                        && Utils.TryToResolve<IHangarModel>().SelectedDino.InstanceId == dino)
                    {
                        StateFsm.Switch(SubSteps.ClickUpgrade);
                    }
                    else
                    {
                        call.Invoke(PredefinedConstants.ScreenId.HangarScreen, "garage");
                    }
                });

            AddState(
                SubSteps.SelectDino, SubSteps.ClickUpgrade, SubSteps.GoToGarage,
                TutorialHUD.TopPanelState.UpgradeDino, null,
                call =>
                {
                    var viewModel = Utils.TryToResolve<HangarStoreViewModel>();
                    if (viewModel == null)
                    {
                        return;
                    }

                    // An open shop tab sends the flow back to GoToGarage to point at the garage
                    // button again.
                    if (viewModel.ShopTab.On)
                    {
                        StateFsm.Switch(SubSteps.GoToGarage);
                        return;
                    }

                    var dino = ProfileProvider.Profile.GetDinos().First().Uid;
                    if (Utils.TryToResolve<IHangarModel>().SelectedDino.InstanceId == dino)
                    {
                        StateFsm.Switch(SubSteps.ClickUpgrade);
                        return;
                    }

                    // The dino's Uid doubles as the element id, so the arrow points at that dino's
                    // entry on the hangar screen.
                    call.Invoke(PredefinedConstants.ScreenId.HangarScreen, dino);
                });

            // Success moves on to SkipUpgrade, and an unavailable upgrade button falls back to
            // SelectDino.
            AddState(
                SubSteps.ClickUpgrade, SubSteps.SkipUpgrade, SubSteps.SelectDino,
                TutorialHUD.TopPanelState.UpgradeDino, null,
                PredefinedConstants.ScreenId.DinoInfoScreen, "upgradeDino");

            // This state has no previous state, so an unavailable target keeps it waiting rather
            // than stepping back.
            AddState(
                SubSteps.SkipUpgrade, SubSteps.OnCompleted, null,
                TutorialHUD.TopPanelState.SkipDinoUpgrade, null,
                (call) =>
                {
                    if (MetaUi == null)
                    {
                        return;
                    }

                    call.Invoke(MetaUi.CurrentScreen.ScreenId == PredefinedConstants.ScreenId.DinoInfoScreen
                        ? PredefinedConstants.ScreenId.DinoInfoScreen
                        : PredefinedConstants.ScreenId.HangarScreen, "skipUpgrade");
                });

            AddLastStep(SubSteps.OnCompleted);

            // The machine starts at GoToGarage.
            StateFsm.Start(SubSteps.GoToGarage);
        }

        protected override void OnStop(bool completed)
        {
        }
    }
}
