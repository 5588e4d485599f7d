/*
 * Boots the whole program to the hangar, offline from a cached profile built out of the Profile
 * and Wallet texts or online against newly started servers, then calls view-model methods and
 * asserts on the profile, screens and popups. Live fetches a running instance by its type's full
 * name. Press calls a method on that instance, then lets half a second of game time pass before
 * the assertions. A reach helper must run first: it sets _profile, which Currency reads, and
 * online it also sets _servers. Settings persist in PlayerPrefsUtils.Storage, so Dispose deletes
 * the keys and stops the servers after every test.
 */
using System;
using System.IO;
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.GameNotifications;
using FullMetalMonsters.Localization;
using FullMetalMonsters.Meta;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.StoreActions;
using FullMetalMonsters.Meta.Ui.PostGameScreen;
using FullMetalMonsters.Meta.View;
using FullMetalMonsters.Popups;
using FullMetalMonsters.Quality;
using FullMetalMonsters.Social;
using FullMetalMonsters.UI;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;
using static Game.Tests.OfflineMatchTests;

namespace Game.Tests
{
    /// <summary>
    /// What a returning player does in the hangar, offline (online where the profile server
    /// does the work): the start builds the hangar, the test presses the view models' buttons and
    /// reads the profile and the screens.
    /// </summary>
    public class HangarTests : IDisposable
    {
        /// <summary>
        /// Key/value pairs: 1234 soft, 56 hard, level 3 with 0 experience, one pilot and 5 ad
        /// tokens. The tests' sums start here; for example, the 30-hard monster leaves 56 - 30 =
        /// 26. Replace("56", "5") changes only the hard value, since no other number contains 56.
        /// </summary>
        private const string Wallet = @"[{""Key"":""ID_SOFT_CURRENCY"",""Value"":1234},{""Key"":""ID_HARD_CURRENCY"",""Value"":56},{""Key"":""ID_PRIMARY_LVL"",""Value"":3},{""Key"":""ID_PRIMARY_EXP"",""Value"":0},{""Key"":""ID_PILOTS_COUNT"",""Value"":1},{""Key"":""ADS_TOKEN"",""Value"":5}]";

        /// <summary>
        /// The raptor's first slot holds the machine gun and its second is empty (null).
        /// ReachHangar puts the wallet JSON in place of WALLET, and a second hangar entry or
        /// nothing in place of PTERO.
        /// </summary>
        private const string Profile = @"{""PlayerId"":""offline-1"",""Nickname"":""Rex"",""BattlesCount"":12,
""Hangar"":[{""Uid"":""DEFAULT_DINO_1"",""DataId"":""ID_DINO_RAPTOR_1"",""PurchaseType"":""CURRENCY"",""Weapons"":[{""Uid"":""DEFAULT_WEAPON_1"",""DataId"":""ID_WEAPON_MACHINEGUN_1"",""PurchaseType"":""CURRENCY""},null]}PTERO],
""Storage"":{""Dinos"":[],""Weapons"":[]},""Wallet"":WALLET,""UpgradesTimers"":[],""CurrencyRegenerationTS"":[]}";

        /// <summary>
        /// Profile is read through this on every use and never stored, so each read shows changes
        /// made after the hangar loaded.
        /// </summary>
        private IProfileProvider _profile;

        private static string Experienced(int level, int experience)
        {
            // The doubled braces in the interpolated string produce single braces, so
            // Experienced(1, 120) yields level 1 with 120 experience. The search text must match
            // Wallet exactly; otherwise Replace leaves level 3 and 0 experience as they are.
            return Wallet.Replace(@"""ID_PRIMARY_LVL"",""Value"":3},{""Key"":""ID_PRIMARY_EXP"",""Value"":0", $@"""ID_PRIMARY_LVL"",""Value"":{level}}},{{""Key"":""ID_PRIMARY_EXP"",""Value"":{experience}");
        }

        /// <summary>
        /// Starts with a comma so it can follow the raptor inside the Hangar array; its one weapon
        /// slot is empty. The default empty string leaves the raptor alone in the array.
        /// </summary>
        private const string Ptero = @",{""Uid"":""DINO_2"",""DataId"":""ID_DINO_PTERO_1"",""PurchaseType"":""CURRENCY"",""Weapons"":[null]}";

        /// <summary>
        /// Starts the program offline for a returning player (terms accepted, tutorials done, the
        /// cached profile with this wallet and maybe a second monster) and plays until the hangar
        /// shows.
        /// </summary>
        private void ReachHangar(string wallet = Wallet, string ptero = "")
        {
            Engine.Reset();
            // Offline, the program boots from the cached profile written below.
            ApplicationConfig.UseOnlineMode = false;
            var storage = PlayerPrefsUtils.Storage;
            storage.Set("TermsAccepted", "yes");
            var config = new ConfigService();
            config.Load(Resources.Load<TextAsset>("Configs/Config").bytes, "");
            // Marks every tutorial step in the loaded config, plus Tutorial_gameplay, as done,
            // separated by semicolons after a leading one.
            storage.Set("CompletedTutorials", ";Tutorial_gameplay;" + string.Join(";", config.GetAll<TutorialStepConfig>().Select(t => t.Id)));
            // The placeholders are filled in before deserializing, so the cached profile carries
            // this call's wallet and monsters.
            storage.Set(new PlayerProfileProviderBase.CachedProfile { Version = 2, Profile = JsonConvert.DeserializeObject<PlayerProfile>(Profile.Replace("WALLET", wallet).Replace("PTERO", ptero)) });

            Start.Scenes.RegisterAll();
            SceneManager.LoadScene("Bootstrap");
            // Steps single frames, at most 300, until the hangar's MetaUIViewModel is active; the
            // null checks cover frames before it exists. Reaching 300 frames ends the loop without
            // an error.
            for (var i = 0; i < 300 && !(Object.FindObjectOfType<MetaUIViewModel>()?.gameObject.activeInHierarchy ?? false); i++)
            {
                Engine.Frame();
            }
            // The extra half second lets popups that open after the hangar appear, which the
            // level-up tests check right after this returns.
            Engine.Run(0.5f);
            _profile = Live<IProfileProvider>();
        }

        private Servers.RunningServers _servers;

        /// <summary>
        /// Starts the stand-in servers and the program online for a player whose settings hold no
        /// key (a fresh server profile), the terms accepted and the tutorials done, and plays on the
        /// real clock until the hangar shows.
        /// </summary>
        private void ReachHangarOnline()
        {
            Engine.Reset();
            // New servers start on each call, and their ports are set on Start.Scenes before the
            // boot scene loads.
            _servers = Servers.StandInServers.Start();
            Start.Scenes.ProfileServerPort = _servers.ProfilePort;
            Start.Scenes.MatchmakingPort = _servers.MatchmakingPort;
            var storage = PlayerPrefsUtils.Storage;
            // Removing the saved mode and the secret key leaves the program with no identity, so
            // each online boot gets a new PlayerId, which the sign-in test depends on.
            storage.Delete("ApplicationConfig.Mode");
            storage.Delete<PlayerProfileProviderBase.CachedSecretKey>();
            storage.Set("TermsAccepted", "yes");
            var config = new ConfigService();
            config.Load(Resources.Load<TextAsset>("Configs/Config").bytes, "");
            storage.Set("CompletedTutorials", ";Tutorial_gameplay;" + string.Join(";", config.GetAll<TutorialStepConfig>().Select(t => t.Id)));

            Start.Scenes.RegisterAll();
            SceneManager.LoadScene("Bootstrap");
            // The result is not checked here; a boot that never reaches the hangar shows up in the
            // later asserts.
            PlayUntil(() => Object.FindObjectOfType<MetaUIViewModel>()?.gameObject.activeInHierarchy ?? false, 30);
            Start.Hand.Play(0.5f);
            _profile = Live<IProfileProvider>();
        }

        private static T Live<T>()
        {
            // The key is T's full name, so an interface and its class are different lookups; the
            // cast throws if the object found is not a T.
            return (T)Start.Hand.Find(typeof(T).FullName);
        }

        private static T Press<T>(Action<T> button)
        {
            // The action runs on the live instance, and half a second of game time then passes so
            // its effects land before the caller asserts. The same instance is returned for
            // further reads.
            var target = Live<T>();
            button(target);
            Engine.Run(0.5f);
            return target;
        }

        private long Currency(string id)
        {
            return _profile.Profile.GetCurrency(id);
        }

        /// <summary>The address the button opens, as the engine logs it.</summary>
        private static string OpenedUrl(Action press)
        {
            string url = null;
            // 21 is the length of the prefix "Application.OpenURL: " including its space, so the
            // rest of the message is the address. Other messages keep the previous value, so the
            // result is the last address opened, or null if none was.
            Application.LogCallback listen = (message, stack, type) => url = message.StartsWith("Application.OpenURL: ") ? message.Substring(21) : url;
            // The handler is attached only while press runs, so log messages from other steps are
            // not captured.
            Application.logMessageReceived += listen;
            press();
            Application.logMessageReceived -= listen;
            return url;
        }

        private void SelectDino(string dataId)
        {
            var store = Live<HangarStoreViewModel>();
            // The All tab lists both owned and purchasable monsters, so any configured monster can
            // be picked; First throws if no card has that data id.
            store.OnAllButtonClick();
            // The clicked card becomes the monster that DinoInfoScreen and its buy button act on
            // in these tests.
            store.DinoCards.First(c => c.DinoPrice.GetInstance().DataId == dataId).OnCardClick();
        }

        public void Dispose()
        {
            Engine.Reset();
            // Only the online tests set _servers, hence the null check.
            _servers?.Stop();
            var storage = PlayerPrefsUtils.Storage;
            // Keys these tests set or cause the program to write (rate-us, login, last match, ping
            // cache) are deleted so the next test starts only from what its reach helper writes.
            foreach (var key in new[] { "ApplicationConfig.Mode", "CompletedTutorials", "TermsAccepted", "RateUsConfirm", "RateUsTime", "allow_GP_login", "_lastMatchInfo", "PingCache", "PingLastRequestTime" })
            {
                storage.Delete(key);
            }
            storage.Delete<PlayerProfileProviderBase.CachedProfile>();
            storage.Delete<PlayerProfileProviderBase.CachedSecretKey>();
            storage.Delete<SavedLanguage>();
            storage.Delete<MatchSettings>();
        }

        [Fact]
        public void ScreensOpenAndGoBackAndTheBackKeyOnTheHangarAsksToQuit()
        {
            ReachHangar();
            var meta = Press<MetaUIViewModel>(m => m.OpenScreen(Live<EquipmentViewModel>()));
            Assert.True(Live<EquipmentViewModel>().IsVisible);
            Assert.False(Live<HangarViewModel>().IsVisible);
            Assert.True(Live<HeaderBackButtonViewModel>().IsShow);

            // Escape on a screen opened from the hangar goes back one step and hides the back
            // button. The next Escape, on the hangar itself, opens the exit confirmation instead.
            Press<ISignalBus>(bus => bus.RaiseEvent(new KeyPressedEvent { Button = KeyCode.Escape }));
            Assert.True(Live<HangarViewModel>().IsVisible);
            Assert.False(Live<HeaderBackButtonViewModel>().IsShow);

            Press<ISignalBus>(bus => bus.RaiseEvent(new KeyPressedEvent { Button = KeyCode.Escape }));
            var quit = Object.FindObjectOfType<ConfirmExitPopupViewModel>();
            Assert.True(quit.gameObject.activeInHierarchy);
            // Cancel hides the popup, and the hangar stays the current screen.
            Press<ConfirmExitPopupViewModel>(p => p.Cancel());
            Assert.False(quit.gameObject.activeInHierarchy);
            Assert.Same(Live<HangarViewModel>(), meta.CurrentScreen);
        }

        [Fact]
        public void TheStoreTabsSplitOwnedAndForSaleAndTheEquipmentStepsThroughTheOwnedMonsters()
        {
            ReachHangar(ptero: Ptero);
            // With the pterosaur in the profile both monsters are owned, so the shop tab has no
            // cards and the garage lists them in hangar order.
            var store = Press<HangarStoreViewModel>(s => s.OnShopButtonClick());
            Assert.Empty(store.DinoCards);
            Press<HangarStoreViewModel>(s => s.OnGarageButtonClick());
            Assert.Equal(new[] { "ID_DINO_RAPTOR_1", "ID_DINO_PTERO_1" }, store.DinoCards.Select(c => c.DinoPrice.GetInstance().DataId));
            Assert.True(store.GarageTab.On && !store.ShopTab.On);
            var model = Live<IHangarModel>();
            // The selected raptor's two slots: the machine gun and the empty one.
            Assert.Equal(new[] { "ID_WEAPON_MACHINEGUN_1", null }, model.DinoWeapons.Select(w => w.Instance?.DataId));
            // The rocket is on sale for 15, compared as a string; a later test pays it from the 56
            // hard currency, leaving 41.
            Assert.Contains(model.Weapons, w => w.Instance.DataId == "ID_WEAPON_ROCKET_1" && w.IsForBuying && w.Price == "15");

            // The screen opens on the first hangar monster, whose name is its data id without the
            // trailing _1, and only the right arrow is shown.
            var equipment = Press<MetaUIViewModel>(m => m.OpenScreen(Live<EquipmentViewModel>())).CurrentScreen as EquipmentViewModel;
            Assert.Equal("ID_DINO_RAPTOR", equipment.Name);
            Assert.True(equipment.HaveRightButton && !equipment.HaveLeftButton);
            // Next moves to the pterosaur, the arrows flip, and DinoWeapons now holds that
            // monster's single empty slot.
            Press<EquipmentViewModel>(e => e.ClickNext());
            Assert.Equal("ID_DINO_PTERO", equipment.Name);
            Assert.True(equipment.HaveLeftButton && !equipment.HaveRightButton);
            Assert.Equal(new string[] { null }, model.DinoWeapons.Select(w => w.Instance?.DataId));
        }

        [Fact]
        public void TheInfoScreensShowTheMonsterAndTheWeaponParameters()
        {
            // The pterosaur is not owned in the default profile, so its info screen offers it for
            // 30 hard currency.
            ReachHangar();
            SelectDino("ID_DINO_PTERO_1");
            Press<MetaUIViewModel>(m => m.OpenScreen(Live<DinoInfoScreen>()));
            var dino = Live<DinoInfoScreen>();
            Assert.True(dino.IsVisible);
            Assert.Equal("ID_DINO_PTERO", dino.DinoName);
            Assert.Equal(700, dino.DinoHealth);
            Assert.True(dino.IsHardBuyButtonNeeded);
            Assert.Equal("30", dino.PriceValue);

            // The unowned rocket's info screen is opened through its price object with
            // OpenInfoScreen rather than OpenScreen.
            var rocket = Live<IHangarModel>().Weapons.First(w => w.Instance.DataId == "ID_WEAPON_ROCKET_1");
            Press<MetaUIViewModel>(m => m.OpenInfoScreen(rocket.WeaponPrice));
            var weapon = Live<WeaponInfoScreen>();
            Assert.True(weapon.IsVisible);
            Assert.Equal("ID_WEAPON_ROCKET", weapon.Name);
            Assert.Equal(1, weapon.Level);
            Assert.Equal(SlotType.Large, weapon.Slot);
        }

        [Fact]
        public void BuyingAMonsterPaysForItAndPutsItInTheHangar()
        {
            ReachHangar();
            SelectDino("ID_DINO_PTERO_1");
            // The info screen is not opened first; the buy acts on the monster SelectDino chose,
            // and 56 - 30 = 26 hard currency remains.
            Press<DinoInfoScreen>(s => s.OnBuyButtonClick());
            Assert.Equal(26, Currency("ID_HARD_CURRENCY"));
            Assert.Contains(_profile.Profile.GetDinos(), d => d.DataId == "ID_DINO_PTERO_1");
            Assert.False(Live<DinoInfoScreen>().IsForBuying);
        }

        [Fact]
        public void AnUpgradeRunsOnItsTimerAndASecondOneMeetsTheConflictPopup()
        {
            ReachHangar();
            SelectDino("ID_DINO_RAPTOR_1");
            Press<MetaUIViewModel>(m => m.OpenScreen(Live<DinoInfoScreen>()));
            // For an owned monster the button starts an upgrade: 1234 - 834 = 400 soft currency is
            // paid and a timer begins.
            var info = Press<DinoInfoScreen>(s => s.OnBuyButtonClick());
            Assert.Equal(834, Currency("ID_SOFT_CURRENCY"));
            Assert.True(info.IsDuringUpgrade);

            var gun = Live<IHangarModel>().Weapons.First(w => w.Instance.Uid == "DEFAULT_WEAPON_1");
            // Upgrading the owned machine gun while that timer runs brings up the conflict popup,
            // which offers a speed-up for 8.
            Press<MetaUIViewModel>(m => m.ExecuteBuy(gun.WeaponPrice, () => { }));
            var conflict = Object.FindObjectOfType<UpgradeConflictPopupViewModel>();
            Assert.True(conflict.gameObject.activeInHierarchy);
            Assert.True(conflict.IsSpeedupButtonVisible);
            Assert.Equal("8", conflict.SpeedUpCost);

            // 61 seconds of game time end the raptor's timer. The empty timer list shows the gun's
            // upgrade never started, and the monster's data id is now ID_DINO_RAPTOR_2.
            Engine.Run(61f);
            Assert.Empty(_profile.Profile.UpgradesTimers);
            Assert.Equal("ID_DINO_RAPTOR_2", _profile.Profile.GetDinos().Single().DataId);
        }

        [Fact]
        public void AWeaponBoughtForAnEmptySlotIsEquippedThere()
        {
            ReachHangar();
            var model = Live<IHangarModel>();
            Press<MetaUIViewModel>(m => m.OpenScreen(Live<EquipmentViewModel>()));
            // Index 1 is the raptor's empty second slot.
            Assert.False(model.DinoWeapons[1].NewBadge);
            model.DinoWeapons[1].OnCardClick();
            // Picks the rocket card whose price has no Hangar set, then buys it with the panel's
            // button: 56 - 15 = 41 hard currency remains.
            model.Weapons.First(w => w.Instance.DataId == "ID_WEAPON_ROCKET_1" && w.WeaponPrice.Hangar == null).OnCardClick();
            Press<EquipmentStoreWeaponPanelViewModel>(p => p.OnBuyButtonClick());
            Assert.Equal(41, Currency("ID_HARD_CURRENCY"));
            Assert.True(Live<EquipmentViewModel>().IsEquipButtonEnabled);

            Press<EquipmentViewModel>(e => e.EquipWeapon());
            Assert.Equal("ID_WEAPON_ROCKET_1", _profile.Profile.GetDinos().Single().Weapons[1]?.DataId);
            // The stand shows the monster rebuilt with its new weapon, and the old model is gone.
            Assert.Single(Object.FindObjectsOfType<Player>());
            // Equipping takes the bought rocket out of storage, leaving storage empty.
            Assert.Empty(_profile.Profile.Storage.Weapons);
        }

        [Fact]
        public void ThePilotButtonOpensThePopupThatBuysTheNextPilot()
        {
            ReachHangar();
            // The first extra pilot costs 500. Buying it leaves 1234 - 500 = 734 soft currency and
            // raises the pilot count from 1 to 2, after which the next pilot is priced at 20.
            Assert.Equal(500, Live<PilotButtonViewModel>().Price);
            Press<PilotButtonViewModel>(p => p.OnPilotButtonClick());
            var popup = Object.FindObjectOfType<BuyingPilotPopup>();
            Assert.True(popup.gameObject.activeInHierarchy);
            Press<BuyingPilotPopup>(p => p.Buy());
            Assert.Equal(2, Currency("ID_PILOTS_COUNT"));
            Assert.Equal(734, Currency("ID_SOFT_CURRENCY"));
            Assert.Equal(20, Live<PilotButtonViewModel>().Price);
            // The popup closes by itself after the purchase.
            Assert.False(popup.gameObject.activeInHierarchy);
        }

        [Fact]
        public void EnoughExperienceShowsTheLevelUpWithItsRewards()
        {
            // Level 1 with 120 experience is enough for level 2, so the popup is up right after
            // boot. Its two rewards are credited before it is closed: 1234 + 300 = 1534.
            ReachHangar(Experienced(1, 120));
            var popup = Object.FindObjectOfType<LevelUpPopupViewModel>();
            Assert.True(popup.gameObject.activeInHierarchy);
            Assert.Equal(2, popup.Level);
            Assert.Equal(2, popup.RewardList.Count);
            Assert.Equal(1534, Currency("ID_SOFT_CURRENCY"));
            Press<LevelUpPopupViewModel>(p => p.Close());
            Assert.False(popup.gameObject.activeInHierarchy);
            Assert.Equal(2, Live<HeaderPlayerInfoViewModel>().Level);
        }

        [Fact]
        public void TheBankShowsTheTabsAndOfflineSellsNoPacks()
        {
            ReachHangar();
            // The hard currency button opens the bank on its gold tab, and offline the only card
            // there is the video ad.
            Press<HeaderPlayerInfoViewModel>(h => h.OnHardClick());
            var bank = Live<BankScreen>();
            Assert.True(bank.IsVisible && bank.IsGoldTab);
            Assert.IsType<VideoAdBankCard>(Assert.Single(bank.Cards));
            // The silver tab also holds exactly one card; its type is not checked.
            Press<BankScreen>(b => b.SwitchSilver());
            Assert.True(bank.IsSilverTab);
            Assert.Single(bank.Cards);
        }

        [Fact]
        public void OfflineTheStoreIsNotRunningSoNoOfferIsShown()
        {
            // Offline no offers are active, yet clicking the hidden notification still opens the
            // bank's offer tab, which is empty.
            ReachHangar();
            Assert.Null(Object.FindObjectOfType<OfferScreenPopup>());
            Assert.False(Live<OfferNotificationViewModel>().IsVisible);
            Assert.Empty(Live<IOffersService>().GetActiveOffers());
            Press<OfferNotificationViewModel>(n => n.Click());
            Assert.True(Live<BankScreen>().IsOfferTab);
            Assert.Empty(Live<BankScreen>().Cards);
        }

        [Fact]
        public void AdsGiveFreeCurrencyAShorterUpgradeAndTheIncreasedMatchRewardOncePerBattle()
        {
            // Runs online with a fresh server profile. The soft tab's first card is the video ad;
            // watching it raises soft currency to 1200 and spends one ad token, going from 5 to 4.
            ReachHangarOnline();
            Press<MetaUIViewModel>(m => m.ShowBank(BankTab.Soft));
            var card = Assert.IsType<VideoAdBankCard>(Live<BankScreen>().Cards.First());
            Assert.True(card.Avaialble);
            card.BuyIt();
            Assert.True(PlayUntil(() => Currency("ID_SOFT_CURRENCY") == 1200));
            Assert.Equal(4, Currency("ADS_TOKEN"));

            SelectDino("ID_DINO_RAPTOR_1");
            Press<MetaUIViewModel>(m => m.OpenScreen(Live<DinoInfoScreen>()));
            var info = Press<DinoInfoScreen>(s => s.OnBuyButtonClick());
            Assert.True(PlayUntil(() => info.IsVideoAdSkipAvailable));
            info.VideoAdSkipUpgrade();
            // The boost (ADS_UpgradeBoostSeconds) is longer than the upgrade, which ends at once.
            Assert.True(PlayUntil(() => _profile.Profile.GetDinos().Single().DataId == "ID_DINO_RAPTOR_2"));
            Assert.Equal(3, Currency("ADS_TOKEN"));

            var soft = Currency("ID_SOFT_CURRENCY");
            var experience = Currency("ID_PRIMARY_EXP");
            // The live config's TDM entry is shortened to a duration of 2 with no countdown, and
            // TDM is preferred, so the battle started below ends quickly.
            var mode = Live<ConfigService>().GetAll<MatchConfigData>().First(c => c.Objective == MatchObjective.TDM);
            mode.MatchDuration = 2;
            mode.Countdown = 0;
            Live<MMService>().PreferredObjective = MatchObjective.TDM;
            Live<HangarBattleViewModel>().StartMatch();
            Assert.True(PlayUntil(() => Object.FindObjectOfType<VideoAdsPopup>()?.gameObject.activeInHierarchy ?? false, 30));
            var result = Object.FindObjectOfType<MatchResultVM>();
            // The multiplied match reward is found by its text, and its Click method is called
            // through reflection on the reward's runtime type.
            var reward = Live<VideoAdsPopup>().Rewards.Single(r => r.ToString().StartsWith("MatchMultiplied"));
            reward.GetType().GetMethod("Click").Invoke(reward, null);
            Assert.True(PlayUntil(() => Currency("ID_SOFT_CURRENCY") >= soft + result.SoftCurrencyVip));
            Exception again = null;
            // Claiming the same reward again must fail. Catch stores the error and the wait checks
            // that it arrived, so the reward pays once per battle.
            reward.Claim(Live<IProfileEditor>()).Catch(e => again = e);
            Assert.True(PlayUntil(() => again != null));

            result.LeaveToBoot();
            // Leaving goes back through boot; the wait needs the result screen gone and the hangar
            // active again.
            Assert.True(PlayUntil(() => Object.FindObjectOfType<MatchResultVM>() == null && (Object.FindObjectOfType<MetaUIViewModel>()?.gameObject.activeInHierarchy ?? false), 20));
            // Over the whole battle, soft currency and experience grew by exactly the VIP amounts
            // from the result screen.
            Assert.Equal(soft + result.SoftCurrencyVip, Currency("ID_SOFT_CURRENCY"));
            Assert.Equal(experience + result.ExpCurrencyVip, Currency("ID_PRIMARY_EXP"));
        }

        [Fact]
        public void WithoutAnAdTokenNoAdRewardIsOfferedAndTheServerRefusesTheBoost()
        {
            ReachHangarOnline();
            // Removes all 5 tokens a fresh profile holds, and the wait confirms the balance
            // reaches 0.
            Live<ICheatProfileEditor>().AddCurrency("ADS_TOKEN", -5).Done();
            Assert.True(PlayUntil(() => Currency("ADS_TOKEN") == 0));
            Press<MetaUIViewModel>(m => m.ShowBank(BankTab.Soft));
            Assert.False(((VideoAdBankCard)Live<BankScreen>().Cards.First()).Avaialble);

            SelectDino("ID_DINO_RAPTOR_1");
            Press<MetaUIViewModel>(m => m.OpenScreen(Live<DinoInfoScreen>()));
            var info = Press<DinoInfoScreen>(s => s.OnBuyButtonClick());
            // Without a token the video ad button is shown, but the skip is not available.
            Assert.True(PlayUntil(() => info.IsVideoAdVisible));
            Assert.False(info.IsVideoAdSkipAvailable);
            // The timed upgrade reloads the profile, and the server's stamp replaces the client's.
            Start.Hand.Play(2f);
            var ends = _profile.Profile.UpgradesTimers.Single().untilStamp;
            // The skip is requested anyway. Two more seconds later the timer's end and the
            // monster's data id are unchanged.
            info.VideoAdSkipUpgrade();
            Start.Hand.Play(2f);
            Assert.Equal(ends, _profile.Profile.UpgradesTimers.Single().untilStamp);
            Assert.Equal("ID_DINO_RAPTOR_1", _profile.Profile.GetDinos().Single().DataId);
        }

        [Fact]
        public void TheServerChecksANewNicknameAndOnlyAGoodOneIsSaved()
        {
            ReachHangarOnline();
            // Adds a second player named Taken to the files in the ProfileServer folder. Below,
            // the lowercase name taken is still refused as used.
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "ProfileServer", "other.json"), @"{""Nickname"":""Taken""}");
            var old = _profile.Profile.Nickname;
            Press<HeaderPlayerInfoViewModel>(h => h.ChangeNickname());
            var window = Live<ProfileWindowViewModel>();
            Assert.True(window.IsVisible);
            void Submit(string name)
            {
                window.Name = name;
                window.ChangeName();
                Start.Hand.Play(0.5f);
            }
            // Each bad name yields its own error key and keeps the old nickname: an empty name is
            // too short, the 18-character name too long, the exclamation mark a bad symbol, and
            // taken already used.
            foreach (var (name, error) in new[] { ("", "shortname"), ("Tyrannosaurus Rex1", "longname"), ("Rex!", "symbols"), ("taken", "used") })
            {
                Submit(name);
                Assert.Equal("popup_change_name_" + error, window.LidError);
                Assert.Equal(old, _profile.Profile.Nickname);
            }
            // Seven letters pass, and the header shows the new name as well.
            Submit("Tyranno");
            Assert.Equal("Tyranno", _profile.Profile.Nickname);
            Assert.Equal("Tyranno", Live<HeaderPlayerInfoViewModel>().Nickname);
        }

        [Fact]
        public void SigningInLinksTheProfileAndAFreshProfileSigningInToThatAccountLoadsItFromTheCloud()
        {
            ReachHangarOnline();
            // The account variable is set to rex, which the sign-in then reports as the display
            // name.
            Environment.SetEnvironmentVariable(GooglePlayGames.PlayGamesPlatform.AccountVariable, "rex");
            try
            {
                var linked = _profile.Profile.PlayerId;
                var window = Live<ProfileWindowViewModel>();
                window.AuthrorizeInGoogle();
                PlayUntil(() => window.IsSocialConnected);
                Assert.Equal("rex", window.DisplayName);
                window.SignOutGoogle();
                Assert.False(window.IsSocialConnected);

                // A second online boot starts new servers and has no stored key, so the program
                // gets a new PlayerId.
                _servers.Stop();
                ReachHangarOnline();
                Assert.NotEqual(linked, _profile.Profile.PlayerId);
                window = Live<ProfileWindowViewModel>();
                // Signing in to the account already linked to the first profile opens the conflict
                // popup. LoadCloud switches to that profile, so UserId becomes the first PlayerId
                // again.
                window.AuthrorizeInGoogle();
                PlayUntil(() => Object.FindObjectOfType<ProfileConnectionConflictPopup>()?.gameObject.activeInHierarchy ?? false);
                var conflict = Live<ProfileConnectionConflictPopup>();
                Assert.True(conflict.gameObject.activeInHierarchy);
                conflict.LoadCloud();
                PlayUntil(() => window.UserId == linked);
                Assert.Equal(linked, window.UserId);
                Assert.True(window.IsSocialConnected);
            }
            finally
            {
                // Cleared in finally so later tests neither see the account nor stay signed in.
                Environment.SetEnvironmentVariable(GooglePlayGames.PlayGamesPlatform.AccountVariable, null);
                GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
            }
        }

        [Fact]
        public void TheCommunityLinkOpensAndAfterEnoughWinsAFiveStarRatingOpensTheStoreOnce()
        {
            ReachHangar();
            // The community button's address is read from the engine log.
            Assert.Equal("https://vk.com/", OpenedUrl(() => Press<VKButtonViewModel>(v => v.OnVKButtonClick())));

            // Three wins in the session's temporary data make the rate-us popup appear after the
            // next pilot purchase.
            _profile.TemporaryData.WinCount = 3;
            Press<PilotButtonViewModel>(p => p.OnPilotButtonClick());
            Press<BuyingPilotPopup>(p => p.Buy());
            var rateUs = Object.FindObjectOfType<RateUsPopupViewModel>();
            Assert.True(rateUs.gameObject.activeInHierarchy);
            // Five stars and then Ok open the store page and save RateUsConfirm. The second
            // purchase below, the third pilot in all, therefore no longer shows the popup.
            Press<RateUsPopupViewModel>(r => r.ClickStar5());
            Assert.Equal("market://details?id=com.example.arena", OpenedUrl(() => Press<RateUsPopupViewModel>(r => r.Ok())));
            Assert.True(PlayerPrefsUtils.Storage.Has("RateUsConfirm"));

            Press<PilotButtonViewModel>(p => p.OnPilotButtonClick());
            Press<BuyingPilotPopup>(p => p.Buy());
            Assert.Equal(3, Currency("ID_PILOTS_COUNT"));
            Assert.False(rateUs.gameObject.activeInHierarchy);
        }

        [Fact]
        public void ChoosingALanguageSwitchesTheTexts()
        {
            ReachHangar();
            var settings = Live<MatchSettingsViewModel>();
            var russian = settings.Languages.First(l => l.LidText.EndsWith("Russian"));
            // The item comes from settings.Languages rather than Live, so it is clicked directly
            // and the engine is then run for 0.2 seconds.
            russian.Click();
            Engine.Run(0.2f);
            Assert.True(russian.IsSelected);
            Assert.Equal("Russian", Live<IlocalizationManager>().Locale);
            // The converter now returns the Russian text for an error-title key.
            Assert.Equal("Ошибка", Live<IlocalizationManager>().Converter.GetString("popup_error_loading_title"));
        }

        [Fact]
        public void TheFrameRateSettingIsSavedAndTheDeviceQualityRisesWhileFramesAreFast()
        {
            ReachHangar();
            // The high and low quality buttons set IsLowFps both on the view model and in the
            // stored MatchSettings.
            var settings = Press<MatchSettingsViewModel>(s => s.OnHighQualityClick());
            Assert.False(settings.IsLowFps);
            Assert.False(PlayerPrefsUtils.Storage.Get<MatchSettings>().IsLowFps);
            Press<MatchSettingsViewModel>(s => s.OnLowQualityClick());
            Assert.True(PlayerPrefsUtils.Storage.Get<MatchSettings>().IsLowFps);

            var quality = Live<DeviceQualityManager>();
            var level = quality.CurrentLevel;
            // Two seconds of fast frames raise the device quality level.
            Engine.Run(2f);
            Assert.True(quality.CurrentLevel > level);

            // A preset that lists its own tags keeps only those.
            var shipped = Resources.Load<TextAsset>(QualityManager.AssetPath).text;
            // The shipped asset must hold exactly one preset, with its tags written as [
            // "Gameplay", "Meta" ]. Otherwise Replace changes nothing and the tag assert fails.
            var preset = FullMetalMonsters.Quality.QualitySettings.Load(shipped.Replace(@"[ ""Gameplay"", ""Meta"" ]", @"[ ""Meta"" ]")).Presets.Single();
            Assert.Equal(new[] { "Meta" }, preset.Tags);
        }

        [Fact]
        public void BuyingShowsABoughtNotificationInTheHangar()
        {
            ReachHangar();
            SelectDino("ID_DINO_PTERO_1");
            Press<DinoInfoScreen>(s => s.OnBuyButtonClick());
            // The pterosaur purchase leaves exactly one notification, a text notification whose
            // Text is the bought-monster key.
            var notification = Assert.Single(Live<NotificationsService>().Notifications);
            Assert.Equal(NotificationsExtension.DinoBoughtLid, ((TextNotificationViewModel)notification).Text);
        }

        [Fact]
        public void OpeningTheShownScreenAgainAddsNoBackStepAndAShownPopupTakesTheBackKeyFirst()
        {
            ReachHangar();
            var equipment = Live<EquipmentViewModel>();
            // Opening Equipment while it is already shown adds no back step, so a single
            // OpenPreviousScreen returns to the hangar and hides the back button.
            Press<MetaUIViewModel>(m => m.OpenScreen(equipment));
            var meta = Press<MetaUIViewModel>(m => m.OpenScreen(equipment));
            Press<MetaUIViewModel>(m => m.OpenPreviousScreen());
            Assert.Same(Live<HangarViewModel>(), meta.CurrentScreen);
            Assert.False(Live<HeaderBackButtonViewModel>().IsShow);

            // The first Escape on the hangar opens the exit popup without quitting. The second
            // goes to that popup, which then requests quitting.
            Press<ISignalBus>(bus => bus.RaiseEvent(new KeyPressedEvent { Button = KeyCode.Escape }));
            Assert.False(Engine.QuitRequested);
            Press<ISignalBus>(bus => bus.RaiseEvent(new KeyPressedEvent { Button = KeyCode.Escape }));
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void BuyingWithoutEnoughCurrencyOpensTheBankOnThatCurrencysTab()
        {
            // Hard currency is cut to 5, below the pterosaur's 30. Nothing is spent or bought, and
            // the bank becomes the current screen on its gold tab.
            ReachHangar(Wallet.Replace("56", "5"));
            SelectDino("ID_DINO_PTERO_1");
            Press<DinoInfoScreen>(s => s.OnBuyButtonClick());
            Assert.Equal(5, Currency("ID_HARD_CURRENCY"));
            Assert.DoesNotContain(_profile.Profile.GetDinos(), d => d.DataId == "ID_DINO_PTERO_1");
            Assert.Same(Live<BankScreen>(), Live<MetaUIViewModel>().CurrentScreen);
            Assert.True(Live<BankScreen>().IsGoldTab);
        }

        [Fact]
        public void AnInstantUpgradeFromTheConflictPopupWithoutEnoughCurrencyOpensTheBank()
        {
            ReachHangar(Wallet.Replace("56", "3"));
            SelectDino("ID_DINO_RAPTOR_1");
            Press<DinoInfoScreen>(s => s.OnBuyButtonClick());
            var gun = Live<IHangarModel>().Weapons.First(w => w.Instance.Uid == "DEFAULT_WEAPON_1");
            Press<MetaUIViewModel>(m => m.ExecuteBuy(gun.WeaponPrice, () => { }));

            // With 3 hard currency the soft-priced raptor upgrade still starts, but the conflict
            // popup's instant upgrade cannot be paid. The popup closes, the bank opens on gold,
            // the gun keeps its data id and only the raptor's timer exists.
            var conflict = Press<UpgradeConflictPopupViewModel>(c => c.InstantClicked());
            Assert.False(conflict.gameObject.activeInHierarchy);
            Assert.True(Live<BankScreen>().IsVisible && Live<BankScreen>().IsGoldTab);
            Assert.Equal("ID_WEAPON_MACHINEGUN_1", gun.Instance.DataId);
            Assert.Single(_profile.Profile.UpgradesTimers);
        }

        [Fact]
        public void AWeaponAboveThePlayersLevelAsksForTheLevelInsteadOfAPrice()
        {
            // At level 1, the rocket that is on sale at the default level 3 asks for level 2
            // instead of showing a price.
            ReachHangar(Experienced(1, 0));
            var rocket = Live<IHangarModel>().Weapons.First(w => w.Instance.DataId == "ID_WEAPON_ROCKET_1");
            Assert.True(rocket.IsLevelNeeded);
            Assert.False(rocket.IsForBuying);
            Assert.Equal(2, rocket.LevelForBuying);
        }
    
        [Fact]
        public void ExperienceForTwoLevelsShowsTwoLevelUpsAndAsksToLinkTheAccountOnlyOnce()
        {
            // 400 experience at level 1 is enough for two levels, and the first popup shows level
            // 2.
            ReachHangar(Experienced(1, 400));
            var levelUp = Object.FindObjectOfType<LevelUpPopupViewModel>();
            Assert.Equal(2, levelUp.Level);
            Press<LevelUpPopupViewModel>(p => p.Close());
            // Between the two level-ups the program asks to link the account; closing that request
            // brings the level-up popup back at level 3.
            Press<RequestProfileConnectionPopup>(r => r.Close());

            Assert.True(levelUp.gameObject.activeInHierarchy);
            Assert.Equal(3, levelUp.Level);
            Press<LevelUpPopupViewModel>(p => p.Close());
            // After the second level-up no link request is found, and 50 of the 400 experience
            // remain.
            Assert.Null(Object.FindObjectOfType<RequestProfileConnectionPopup>());
            Assert.Equal(50, Currency("ID_PRIMARY_EXP"));
            Assert.Equal(3, Live<HeaderPlayerInfoViewModel>().Level);
        }
    }
}
