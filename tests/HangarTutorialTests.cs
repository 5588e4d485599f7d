using FullMetalMonsters;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.View;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class HangarTutorialTests
    {
        [Fact]
        public void AfterTheGameplayTutorialThePlayMatchStepPointsAtTheBattleButtonUntilAMatchStarts()
        {
            InTheHangarWithCompletedTutorials(";Tutorial_gameplay;", () =>
            {
                var hud = Object.FindObjectOfType<TutorialHUD>();
                Assert.Equal(TutorialHUD.TopPanelState.PlayMatch, hud.PanelState);
                Assert.True(hud.ShowMenuTutorial && hud.ShowTutorialArrow);
                var battle = Object.FindObjectOfType<HangarBattleViewModel>();
                var navigation = (HangarNavigation)Start.Hand.Find(typeof(HangarNavigation).FullName);
                Assert.Same(battle.gameObject, navigation.Find(Object.FindObjectOfType<MetaUIViewModel>(), PredefinedConstants.ScreenId.HangarScreen, "battle").gameObject);

                battle.StartMatch();
                for (var i = 0; i < 300 && !PlayerPrefsUtils.Storage.Get("CompletedTutorials", "").Contains("Tutorial_play_match"); i++)
                {
                    Engine.Frame();
                    System.Threading.Thread.Sleep(5);
                }
                Assert.Contains("Tutorial_play_match", PlayerPrefsUtils.Storage.Get("CompletedTutorials", "").Split(';'));
            });
        }

        [Fact]
        public void TheUpgradeMonsterStepPointsThroughTheHangarToTheInfoScreensUpgradeAndSkipButtons()
        {
            InTheHangarWithCompletedTutorials(";Tutorial_gameplay;Tutorial_play_match;", () =>
            {
                var hud = Object.FindObjectOfType<TutorialHUD>();
                var metaUi = Object.FindObjectOfType<MetaUIViewModel>();
                Assert.Equal(TutorialHUD.TopPanelState.UpgradeDino, hud.PanelState);
                var navigation = (HangarNavigation)Start.Hand.Find(typeof(HangarNavigation).FullName);
                Assert.Equal("Upgrade", navigation.Find(metaUi, PredefinedConstants.ScreenId.DinoInfoScreen, "upgradeDino").name);

                metaUi.OpenInfoScreen(((IHangarModel)Start.Hand.Find(typeof(IHangarModel).FullName)).SelectedDino.DinoPrice);
                Engine.Run(0.5f);
                var upgrade = navigation.Find(metaUi, PredefinedConstants.ScreenId.DinoInfoScreen, "upgradeDino");
                Assert.Equal("UpgradeButton", upgrade.name);
                upgrade.OnPointerDown(null);
                Engine.Run(0.5f);
                Assert.Equal(TutorialHUD.TopPanelState.SkipDinoUpgrade, hud.PanelState);
            });
        }

        /// <summary>
        /// Starts offline with the terms accepted and those tutorials completed, plays until the
        /// hangar shows, runs the checks, and clears the settings again.
        /// </summary>
        private static void InTheHangarWithCompletedTutorials(string completed, System.Action checks)
        {
            Engine.Reset();
            var storage = PlayerPrefsUtils.Storage;
            try
            {
                ApplicationConfig.UseOnlineMode = false;
                storage.Set("TermsAccepted", "yes");
                storage.Set("CompletedTutorials", completed);
                Start.Scenes.RegisterAll();
                SceneManager.LoadScene("Bootstrap");
                for (var i = 0; i < 300 && !(Object.FindObjectOfType<MetaUIViewModel>()?.gameObject.activeInHierarchy ?? false); i++)
                {
                    Engine.Frame();
                }
                Engine.Run(0.5f);
                checks();
            }
            finally
            {
                Engine.Reset();
                storage = PlayerPrefsUtils.Storage;
                storage.Delete("ApplicationConfig.Mode");
                storage.Delete("CompletedTutorials");
                storage.Delete("TermsAccepted");
                storage.Delete<PlayerProfileProviderBase.CachedProfile>();
            }
        }
    }
}
