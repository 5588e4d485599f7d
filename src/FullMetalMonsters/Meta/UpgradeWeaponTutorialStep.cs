/*
 * Guides the player through upgrading a weapon: get to the hangar, select the first dino, open its
 * equipment screen, press upgrade on the weapon info screen, and then the skip-upgrade control. A
 * timed last state then shows the nicely-done panel and finishes the step. The step may start only
 * in the Menu game state, and it counts as already complete when any weapon is above level 1. The
 * machine starts at ClickUpgrade. When that button is unavailable it falls back to
 * OpenEquipScreen, which can step back to SelectDino, which can step back to GoToGarage, so the
 * earlier states are reached only through these fallbacks.
 */
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.View;

namespace FullMetalMonsters.Meta
{
    public class UpgradeWeaponTutorialStep : TutorialStep
    {
        private enum SubSteps
        {
            GoToGarage,
            SelectDino,
            OpenEquipScreen,
            ClickUpgrade,
            SkipUpgrade,
            OnCompleted
        }

        private readonly GameStateMachineService _gameStateMachine;

        public override bool IsStartConditionReady => _gameStateMachine.CurrentState == GameStateMachineService.GameStates.Menu;

        /// <summary>
        /// A weapon above level 1 counts as already upgraded, so Run resolves at once.
        /// </summary>
        public override bool IsCompleteConditionReady =>
            ProfileProvider.Profile.GetWeapons().Any(u => u.GetData().Level > 1);

        public override void Update(float delta)
        {
            base.Update(delta);
        }

        public UpgradeWeaponTutorialStep(TutorialStepConfig config, GameStateMachineService gameStateMachine) : base(
            config)
        {
            _gameStateMachine = gameStateMachine;
        }

        protected override void OnStart()
        {
            AddState(
                SubSteps.GoToGarage, SubSteps.SelectDino, null,
                TutorialHUD.TopPanelState.UpgradeWeapon, null,
                call =>
                {
                    if (MetaUi == null)
                    {
                        return;
                    }

                    Utils.TryToResolve<HangarStoreViewModel>();
                    // Assumes the profile holds at least one dino, since First throws on an empty
                    // sequence.
                    var dino = ProfileProvider.Profile.GetDinos().First().Uid;
                    // With the target dino selected on either the equipment screen or the hangar
                    // screen, the flow jumps straight to OpenEquipScreen.
                    if (MetaUi.CurrentScreen.ScreenId == PredefinedConstants.ScreenId.EquipmentScreen
                        && Utils.TryToResolve<IHangarModel>().SelectedDino.InstanceId == dino)
                    {
                        StateFsm.Switch(SubSteps.OpenEquipScreen);
                    }
                    else if (MetaUi.CurrentScreen.ScreenId == PredefinedConstants.ScreenId.HangarScreen
                             && Utils.TryToResolve<IHangarModel>().SelectedDino.InstanceId == dino)
                    {
                        StateFsm.Switch(SubSteps.OpenEquipScreen);
                    }
                    else
                    {
                        call.Invoke(PredefinedConstants.ScreenId.HangarScreen, "garage");
                    }
                });

            AddState(
                SubSteps.SelectDino, SubSteps.OpenEquipScreen, SubSteps.GoToGarage,
                TutorialHUD.TopPanelState.UpgradeWeapon, null,
                call =>
                {
                    var viewModel = Utils.TryToResolve<HangarStoreViewModel>();
                    if (viewModel == null)
                    {
                        return;
                    }

                    // An open shop tab returns to GoToGarage.
                    if (viewModel.ShopTab.On)
                    {
                        StateFsm.Switch(SubSteps.GoToGarage);
                        return;
                    }

                    var dino = ProfileProvider.Profile.GetDinos().First().Uid;
                    if (Utils.TryToResolve<IHangarModel>().SelectedDino.InstanceId == dino)
                    {
                        StateFsm.Switch(SubSteps.OpenEquipScreen);
                        return;
                    }

                    // The dino's Uid is passed as the element id, so the arrow points at that dino
                    // on the hangar screen.
                    call.Invoke(PredefinedConstants.ScreenId.HangarScreen, dino);
                });

            AddState(
                SubSteps.OpenEquipScreen, SubSteps.ClickUpgrade, SubSteps.SelectDino,
                TutorialHUD.TopPanelState.UpgradeWeapon, null,
                call =>
                {
                    // Each update re-checks the preconditions. With no hangar view model it waits,
                    // with the shop tab open it goes back to the garage, and with the wrong dino
                    // selected it returns to SelectDino.
                    var viewModel = Utils.TryToResolve<HangarStoreViewModel>();
                    if (viewModel == null)
                    {
                        return;
                    }

                    if (viewModel.ShopTab.On)
                    {
                        StateFsm.Switch(SubSteps.GoToGarage);
                        return;
                    }

                    var dino = ProfileProvider.Profile.GetDinos().First().Uid;
                    if (Utils.TryToResolve<IHangarModel>().SelectedDino.InstanceId == dino)
                    {
                        // With a null element id, NavigateToScreen skips its pressed check, so
                        // this state advances to ClickUpgrade only when navigation finds no target
                        // on the equipment screen.
                        call.Invoke(PredefinedConstants.ScreenId.EquipmentScreen, null);
                    }
                    else
                    {
                        StateFsm.Switch(SubSteps.SelectDino);
                    }
                });

            // Success moves on to SkipUpgrade, and an unavailable upgrade button falls back to
            // OpenEquipScreen.
            AddState(
                SubSteps.ClickUpgrade, SubSteps.SkipUpgrade, SubSteps.OpenEquipScreen,
                TutorialHUD.TopPanelState.UpgradeWeapon, null,
                PredefinedConstants.ScreenId.WeaponInfoScreen, "upgradeButton");

            // There is no previous state here, so an unavailable skip button leaves this state
            // waiting.
            AddState(
                SubSteps.SkipUpgrade, SubSteps.OnCompleted, null,
                TutorialHUD.TopPanelState.SkipWeaponUpgrade, null,
                call =>
                {
                    if (MetaUi == null)
                    {
                        return;
                    }

                    // The skip control is looked for on the weapon info screen while that screen
                    // is current, and on the hangar screen otherwise.
                    call.Invoke(MetaUi.CurrentScreen.ScreenId == PredefinedConstants.ScreenId.WeaponInfoScreen
                        ? PredefinedConstants.ScreenId.WeaponInfoScreen
                        : PredefinedConstants.ScreenId.HangarScreen, "skipUpgrade");
                });

            AddLastStep(SubSteps.OnCompleted, TutorialHUD.TopPanelState.SkipWeaponUpgradeNicelyDone);

            // The machine starts at ClickUpgrade rather than GoToGarage, relying on the fallback
            // chain to reach the earlier states.
            StateFsm.Start(SubSteps.ClickUpgrade);
        }

        protected override void OnStop(bool completed)
        {
        }
    }
}
