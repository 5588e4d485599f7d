/*
 * Plays the hangar tutorials offline. Each test starts with a different run of finished tutorials
 * in CompletedTutorials, so the next step is the one under test. InTheHangarWithCompletedTutorials
 * stores those settings, loads Bootstrap, waits for the hangar UI, runs the checks and clears
 * everything afterwards. The checks read TutorialHUD's panel state and use TapAndPress, which
 * first asserts that the tutorial arrow points at the named control and then runs that control's
 * handler. A step counts as done when its id appears in the stored list, and Live fetches running
 * services through Start.Hand by full type name.
 */
using System.Linq;
using FullMetalMonsters;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.View;
using Newtonsoft.Json;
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
                // The arrow's target is looked up through HangarNavigation by screen id and the
                // name "battle", and it must be the battle view's own object.
                var navigation = (HangarNavigation)Start.Hand.Find(typeof(HangarNavigation).FullName);
                Assert.Same(battle.gameObject, navigation.Find(Object.FindObjectOfType<MetaUIViewModel>(), PredefinedConstants.ScreenId.HangarScreen, "battle").gameObject);

                battle.StartMatch();
                // Starting a match completes the step. The loop polls up to 300 frames, sleeping 5
                // ms each, until the id shows in the stored string.
                for (var i = 0; i < 300 && !PlayerPrefsUtils.Storage.Get("CompletedTutorials", "").Contains("Tutorial_play_match"); i++)
                {
                    Engine.Frame();
                    System.Threading.Thread.Sleep(5);
                }
                // The stored string is split on ';' so that only a whole entry counts, not a
                // substring of a longer id.
                Assert.Contains("Tutorial_play_match", PlayerPrefsUtils.Storage.Get("CompletedTutorials", "").Split(';'));
            });
        }

        [Fact]
        public void TheUpgradeMonsterStepLeadsBackFromTheEquipmentToTheInfoScreensUpgradeAndSkipButtons()
        {
            InTheHangarWithCompletedTutorials(";Tutorial_gameplay;Tutorial_play_match;", () =>
            {
                var hud = Object.FindObjectOfType<TutorialHUD>();
                var metaUi = Object.FindObjectOfType<MetaUIViewModel>();
                var info = Object.FindObjectOfType<DinoInfoScreen>();
                Assert.Equal(TutorialHUD.TopPanelState.UpgradeDino, hud.PanelState);
                // Opening the equipment screen first takes the player away from the info screen,
                // so the arrow must lead back through the header's back button.
                metaUi.OpenScreen(Object.FindObjectOfType<EquipmentViewModel>());
                Engine.Run(0.5f);

                TapAndPress("Header/BackButton", Object.FindObjectOfType<HeaderBackButtonViewModel>().OnButtonClick);
                TapAndPress("HangarScreen/Upgrade", () => metaUi.OpenScreen(info));
                // The upgrade press moves the step to SkipDinoUpgrade without finishing it. The
                // skip press, which here also calls OnBuyButtonClick, is what records
                // Tutorial_upgrade_dino.
                TapAndPress("DinoInfoScreen/UpgradeButton", info.OnBuyButtonClick);
                Assert.Equal(TutorialHUD.TopPanelState.SkipDinoUpgrade, hud.PanelState);
                Assert.DoesNotContain("Tutorial_upgrade_dino", Completed());
                TapAndPress("DinoInfoScreen/SkipUpgradeButton", info.OnBuyButtonClick);
                Assert.Contains("Tutorial_upgrade_dino", Completed());
            });
        }

        [Fact]
        public void TheUpgradeWeaponStepLeadsThroughTheEquipmentToTheWeaponInfoScreensUpgradeAndSkipButtons()
        {
            InTheHangarWithCompletedTutorials(";Tutorial_gameplay;Tutorial_play_match;Tutorial_upgrade_dino;", () =>
            {
                var hud = Object.FindObjectOfType<TutorialHUD>();
                var metaUi = Object.FindObjectOfType<MetaUIViewModel>();
                var info = Object.FindObjectOfType<WeaponInfoScreen>();
                Assert.Equal(TutorialHUD.TopPanelState.UpgradeWeapon, hud.PanelState);

                // From the hangar, the arrow leads to the equipment screen and then to the first
                // monster weapon's panel, which opens the info screen for that weapon's price.
                TapAndPress("HangarScreen/EquipButton", () => metaUi.OpenScreen(Object.FindObjectOfType<EquipmentViewModel>()));
                TapAndPress("DinoWeapons/Panel", () => metaUi.OpenInfoScreen(Live<IHangarModel>().DinoWeapons[0].WeaponPrice));
                TapAndPress("WeaponInfoScreen/UpgradeButton", info.OnBuyButtonClick);
                Assert.Equal(TutorialHUD.TopPanelState.SkipWeaponUpgrade, hud.PanelState);
                Assert.DoesNotContain("Tutorial_upgrade_weapon", Completed());
                TapAndPress("WeaponInfoScreen/SkipUpgradeButton", info.OnBuyButtonClick);
                Assert.Contains("Tutorial_upgrade_weapon", Completed());
            });
        }

        [Fact]
        public void TheBuyPilotStepWaitsForLevelTwoAndLeadsThroughThePilotButtonToThePopupsBuyButton()
        {
            InTheHangarWithCompletedTutorials(";Tutorial_gameplay;Tutorial_play_match;Tutorial_upgrade_dino;Tutorial_upgrade_weapon;", () =>
            {
                var hud = Object.FindObjectOfType<TutorialHUD>();
                // With the four earlier steps done, no menu tutorial shows yet. ToLevelTwo with an
                // unchanged profile is what brings up BuyPilot.
                Assert.False(hud.ShowMenuTutorial);
                ToLevelTwo(profile => profile);
                Assert.Equal(TutorialHUD.TopPanelState.BuyPilot, hud.PanelState);

                TapAndPress("Header/PilotButton", Object.FindObjectOfType<PilotButtonViewModel>().OnPilotButtonClick);
                // The header press alone does not finish the step; buying through the popup does.
                Assert.DoesNotContain("Tutorial_buy_pilot", Completed());
                TapAndPress("BuyingPilotPopup/BuyButton", Object.FindObjectOfType<BuyingPilotPopup>().Buy);
                Assert.Equal(2, Live<IProfileProvider>().Profile.GetCurrency("ID_PILOTS_COUNT"));
                Assert.Contains("Tutorial_buy_pilot", Completed());
            });
        }

        [Fact]
        public void TheBuyWeaponStepLeadsToTheFirstMonstersCardAndForItsEmptySlotToTheWeaponsCardAndBuyAndEquipButtons()
        {
            InTheHangarWithCompletedTutorials(";Tutorial_gameplay;Tutorial_play_match;Tutorial_upgrade_dino;Tutorial_upgrade_weapon;Tutorial_buy_pilot;", () =>
            {
                var hud = Object.FindObjectOfType<TutorialHUD>();
                var model = Live<IHangarModel>();
                var store = Object.FindObjectOfType<HangarStoreViewModel>();
                // The profile's first monster, a pterodactyl with its slot empty, is not the one selected.
                ToLevelTwo(profile =>
                {
                    // The Uid DINO_2 is also the name of this monster's store card control below.
                    profile.Hangar.Insert(0, JsonConvert.DeserializeObject<DinoInstance>(@"{""Uid"":""DINO_2"",""DataId"":""ID_DINO_PTERO_1"",""Weapons"":[null]}"));
                    return profile;
                });
                Assert.Equal(TutorialHUD.TopPanelState.BuyWeaponGoToEquipScreen, hud.PanelState);

                // The arrow leads through the garage tab to that monster's card, since it is not
                // the selected one.
                TapAndPress("Store/GarageTab", store.OnGarageButtonClick);
                TapAndPress("Store/DINO_2", store.DinoCards.First(c => c.InstanceId == "DINO_2").OnCardClick);
                TapAndPress("HangarScreen/EquipButton", () => Object.FindObjectOfType<MetaUIViewModel>().OpenScreen(Object.FindObjectOfType<EquipmentViewModel>()));
                // The machinegun card is pressed without an arrow check, before the arrowed
                // minigun card.
                model.StoreWeapons.First(w => w.StoreData.Id == "ID_STORE_WEAPON_MACHINEGUN").OnCardClick();
                Engine.Run(0.5f);
                var minigun = model.StoreWeapons.First(w => w.StoreData.Id == "ID_STORE_WEAPON_MINIGUN");
                // A store weapon card's control name is StoreWeapons/ followed by the card's
                // InstanceId.
                TapAndPress("StoreWeapons/" + minigun.InstanceId, minigun.OnCardClick);
                TapAndPress("Panel/BuyButton", Object.FindObjectOfType<EquipmentStoreWeaponPanelViewModel>().OnBuyButtonClick);
                Assert.Equal(TutorialHUD.TopPanelState.BuyWeaponEquip, hud.PanelState);
                Assert.DoesNotContain("Tutorial_buy_weapon", Completed());
                TapAndPress("Panel/EquipButton", Object.FindObjectOfType<EquipmentViewModel>().EquipWeapon);
                // The minigun's level-1 weapon now fills slot 0 of the inserted first monster.
                Assert.Equal("ID_WEAPON_MINIGUN_1", Live<IProfileProvider>().Profile.Hangar[0].Weapons[0].DataId);
                Assert.Contains("Tutorial_buy_weapon", Completed());
            });
        }

        /// <summary>
        /// Looks up a running object through Start.Hand by the type's full name and casts it to
        /// that type.
        /// </summary>
        private static T Live<T>()
        {
            return (T)Start.Hand.Find(typeof(T).FullName);
        }

        /// <summary>
        /// Splitting on ';' gives empty entries for the leading and trailing separators. For
        /// example, ";a;b;" gives "", "a", "b", "", and the Contains checks then match only whole
        /// ids.
        /// </summary>
        private static string[] Completed()
        {
            return PlayerPrefsUtils.Storage.Get("CompletedTutorials", "").Split(';');
        }

        /// <summary>Raises the player to level 2 with this change to the profile, as a cheat does.</summary>
        private static void ToLevelTwo(System.Func<PlayerProfile, PlayerProfile> change)
        {
            // The cheat adds one ID_PRIMARY_LVL before the caller's change, so the change sees the
            // raised level. Half a second of frames afterwards lets the HUD react.
            Live<ICheatProfileEditor>().CheatProfile(profile =>
            {
                profile.AddCurrency("ID_PRIMARY_LVL", 1);
                return change(profile);
            }).Done();
            Engine.Run(0.5f);
        }

        /// <summary>
        /// What the player does where the tutorial's arrow points: taps the control under it and
        /// presses that control.
        /// </summary>
        private static void TapAndPress(string control, System.Action press)
        {
            // The assert comes first, so a tap or press on the wrong control fails before anything
            // changes. The 0.5 s run after the press lets the tutorial move to its next step.
            var arrow = Object.FindObjectOfType<Start.TutorialArrow>();
            Assert.Equal(control, arrow.PointsAt);
            arrow.Tap();
            press();
            Engine.Run(0.5f);
        }

        /// <summary>
        /// Starts offline with the terms accepted and those tutorials completed, plays until the
        /// hangar shows, runs the checks, and clears the settings again.
        /// </summary>
        private static void InTheHangarWithCompletedTutorials(string completed, System.Action checks)
        {
            // The reset starts each test from a fresh engine, since this class has no constructor
            // or Dispose of its own.
            Engine.Reset();
            var storage = PlayerPrefsUtils.Storage;
            try
            {
                ApplicationConfig.UseOnlineMode = false;
                storage.Set("TermsAccepted", "yes");
                storage.Set("CompletedTutorials", completed);
                Start.Scenes.RegisterAll();
                SceneManager.LoadScene("Bootstrap");
                // Runs up to 300 frames until MetaUIViewModel exists and is active. Before it
                // exists, ?. yields null and ?? counts that as not shown. Hitting the cap does not
                // fail here; only the checks will.
                for (var i = 0; i < 300 && !(Object.FindObjectOfType<MetaUIViewModel>()?.gameObject.activeInHierarchy ?? false); i++)
                {
                    Engine.Frame();
                }
                Engine.Run(0.5f);
                checks();
            }
            finally
            {
                // This runs in finally, so a failing check still leaves no stored settings behind
                // for the next test. Storage is read again after the reset.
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
