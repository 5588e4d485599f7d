/*
 * Runs ProfileEditor's commands against an offline profile and checks the profile, currencies and
 * timers they leave behind. The constructor clears PlayerPrefs storage, switches off online mode
 * and starts the program; StartProgram loads the config and then the profile, and the constructor
 * keeps the services the tests use. Each command returns a promise, which Settle drives by playing
 * engine frames until it resolves or rejects; Refusal expects a rejection. Engine state,
 * PlayerPrefs storage and ApplicationConfig are static and shared across tests, so Dispose resets
 * the engine and clears the storage again.
 */
using System;
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Store;
using RSG;
using UnityEngine;
using Xunit;
using Zenject;

namespace Game.Tests
{
    /// <summary>
    /// The profile commands offline, through ProfileEditor as the project context binds it: the
    /// start's ProjectContext prefab (root, meta, popups, notifications and cheats installers) with
    /// ApplicationConfig.UseOnlineMode false, the shipped Configs/Config loaded and the profile
    /// loaded the way MetaLoader does both.
    /// </summary>
    public class ProfileCommandsTests : IDisposable
    {
        /// <summary>
        /// The screen name passed to commands that take one.
        /// </summary>
        private const string Screen = "HangarScreen";
        private const string Soft = PlayerProfileUtils.SoftCurrencyId;
        private const string Hard = PlayerProfileUtils.HardCurrencyId;

        private readonly DiContainer _container;
        private readonly ProfileEditor _editor;
        private readonly IProfileProvider _provider;
        private readonly ConfigService _config;
        private readonly ITimeProvider _time;

        public ProfileCommandsTests()
        {
            // Clears stored data so no earlier test's leftovers reach this test's start.
            PlayerPrefsUtils.Storage.DeleteAll();
            // Set before StartProgram builds and resolves the services, so they start up offline.
            ApplicationConfig.UseOnlineMode = false;
            _container = StartProgram();
            _config = _container.Resolve<ConfigService>();
            _editor = _container.Resolve<ProfileEditor>();
            _provider = _container.Resolve<IProfileProvider>();
            _time = _container.Resolve<ITimeProvider>();
        }

        public void Dispose()
        {
            Engine.Reset();
            PlayerPrefsUtils.Storage.DeleteAll();
        }

        /// <summary>
        /// The project context, then the config and the profile loaded as MetaLoader loads them.
        /// </summary>
        private static DiContainer StartProgram()
        {
            // Resets the engine before the scenes are registered, so each start gets a fresh
            // project context; the restart test relies on this to start a second time.
            Engine.Reset();
            Start.Scenes.RegisterAll();
            var container = ProjectContext.Instance.Container;
            var config = container.Resolve<ConfigService>();
            // The config is loaded first and the profile second, the order MetaLoader uses; both
            // are settled by playing frames.
            Settle(MetaLoader.LoadCachedFile(container.Resolve<IResourceFactory>(), ConfigService.ConfigXmlPath, config.Load));
            Settle(MetaLoader.LoadProfile(container, container.Resolve<AnalyticsDataProvider>()));
            return container;
        }

        private PlayerProfile Profile => _provider.Profile;

        /// <summary>
        /// The first hangar slot holds the default monster that a new profile starts with.
        /// </summary>
        private DinoInstance Raptor => Profile.Hangar[0];

        /// <summary>Plays frames until the promise settles; rethrows its rejection.</summary>
        private static void Settle(IPromise promise)
        {
            Exception error = null;
            var done = false;
            // Both handlers set done, so the loop below stops on success or rejection alike.
            promise.Then(() => done = true, e => { error = e; done = true; });
            // At most 300 frames, so a promise that never settles fails the test instead of
            // hanging it.
            for (var i = 0; i < 300 && !done; i++)
            {
                Engine.Frame();
            }
            Assert.True(done, "the promise did not settle");
            if (error != null)
            {
                // The rejection is rethrown on the test's thread, which lets Refusal see it.
                throw error;
            }
        }

        private static void Refusal(IPromise promise)
        {
            // Passes only if Settle throws, which is how a refused command shows up.
            Assert.ThrowsAny<Exception>(() => Settle(promise));
        }

        private T Store<T>(string id) where T : EntityWithPrice => _config.Get<T>(id);

        /// <summary>The clock moves on; one frame lets the ticking services see it.</summary>
        private void PassTime(int seconds)
        {
            // Moves the time provider's clock, not the wall clock; the frame that follows lets the
            // upgrade timers act on the new time.
            _time.SetTime(_time.GetNow().AddSeconds(seconds));
            Engine.Frame();
        }

        [Fact]
        public void ANewProfileIsTheDefaultProfileOfTheConfig()
        {
            Assert.Equal(1, Profile.GetLvl());
            Assert.Equal(1000, Profile.GetCurrency(Soft));
            Assert.Equal(20, Profile.GetCurrency(Hard));
            Assert.Equal("ID_DINO_RAPTOR_1", Raptor.DataId);
            Assert.Equal("ID_WEAPON_MACHINEGUN_1", Raptor.Weapons[0].GetData().Id);
            Assert.Equal("ID_WEAPON_ROCKET_1", Raptor.Weapons[1].GetData().Id);
        }

        [Fact]
        public void BuyingAMonsterForSoftCurrencyPutsItInTheHangarWithItsWeapons()
        {
            // The store raptor costs 500 soft (1000 to 500), and the "HANGAR" target puts it in
            // the hangar, not in storage.
            Settle(_editor.BuyItem(Store<StoreDinoConfigData>("ID_STORE_DINO_RAPTOR"), "HANGAR", Screen));

            Assert.Equal(500, Profile.GetCurrency(Soft));
            var bought = Profile.Hangar[1];
            Assert.Equal("ID_DINO_RAPTOR_1", bought.DataId);
            // The bought monster arrives armed with the same default weapons as the starting
            // raptor.
            Assert.Equal(new[] { "ID_WEAPON_MACHINEGUN_1", "ID_WEAPON_ROCKET_1" }, bought.Weapons.Select(w => w.DataId));
        }

        [Fact]
        public void BuyingAWeaponForHardCurrencyPutsItInStorage()
        {
            // A null target sends the weapon to storage; it costs 15 hard (20 to 5).
            Settle(_editor.BuyItem(Store<StoreWeaponConfigData>("ID_STORE_WEAPON_ROCKET"), null, Screen));

            Assert.Equal(5, Profile.GetCurrency(Hard));
            Assert.IsType<RocketWeaponConfigData>(Assert.Single(Profile.Storage.Weapons).Data);
        }

        [Fact]
        public void BuyingIsRefusedWhenTheCurrencyIsShort()
        {
            // The ptero costs more than the 20 hard a new profile holds, so nothing is taken and
            // the hangar still holds only the raptor.
            Refusal(_editor.BuyItem(Store<StoreDinoConfigData>("ID_STORE_DINO_PTERO"), "HANGAR", Screen));

            Assert.Equal(20, Profile.GetCurrency(Hard));
            Assert.Single(Profile.Hangar);
        }

        [Fact]
        public void AStoreCardBuysItsMonsterAndAnOwnedCardUpgradesThenSkips()
        {
            var store = _container.Resolve<IStoreService>();
            // 20 more hard gives 40, which is enough for the ptero card.
            Settle(_editor.AddCurrency(Hard, 20));
            var ptero = Assert.Single(store.GetDinoPrices(FilterType.Store));
            Assert.True(ptero.HasEnoughCurrency);

            Settle(ptero.Buy(null, Screen));

            Assert.Equal("ID_DINO_PTERO_1", Profile.Hangar[1].DataId);
            // The raptor's card in the hangar view is found by the monster's Uid.
            var owned = store.GetDinoPrices(FilterType.Hangar).Single(d => d.Hangar.Uid == Raptor.Uid);
            Assert.Equal(PlayerProfileUtils.SoftCurrencyId, owned.GetCurrency().Id);
            // The first buy on an owned card starts a timed upgrade paid in soft currency.
            Settle(owned.Buy(null, Screen));
            Assert.True(Profile.IsDuringUpgrade(_time, Raptor));
            // While the upgrade runs, the card's price switches to hard currency.
            Assert.Equal(Hard, owned.GetCurrency().Id);
            // The second buy skips the running upgrade, so the raptor reaches level 2 at once.
            Settle(owned.Buy(null, Screen));
            Assert.Equal("ID_DINO_RAPTOR_2", Raptor.DataId);
            Assert.Equal(2, Profile.GetCurrency(Hard));
        }

        [Fact]
        public void ATimedUpgradeIsFinishedByTheTimerWhenItsTimeHasPassed()
        {
            // Stamps are whole seconds: the upgrade starts on one, so 59 s and a frame stay short of it.
            _time.SetTime(new DateTime(2026, 1, 1, 12, 0, 0, DateTimeKind.Utc));
            Settle(_editor.Upgrade(Raptor, false, Screen));

            // The timed upgrade costs 400 soft (1000 to 600) and lasts 60 seconds.
            Assert.Equal(600, Profile.GetCurrency(Soft));
            Assert.True(Profile.IsDuringUpgrade(_time, Raptor));
            PassTime(59);
            Assert.Equal(1, Raptor.GetData().Level);

            // 59 plus 2 seconds reaches 61, past the end stamp, so the timer finishes the upgrade
            // and removes itself.
            PassTime(2);

            Assert.Equal("ID_DINO_RAPTOR_2", Raptor.DataId);
            Assert.Equal(2, Raptor.GetData().Level);
            Assert.Empty(Profile.UpgradesTimers);
        }

        [Fact]
        public void AnInstantUpgradeTakesTheInstantPriceAndRaisesTheLevelAtOnce()
        {
            var gun = Raptor.Weapons[0];

            // The true flag asks for the instant upgrade.
            Settle(_editor.Upgrade(gun, true, Screen));

            // The instant price is 5 hard (20 to 15); no soft currency is spent and no timer is
            // added.
            Assert.Equal(15, Profile.GetCurrency(Hard));
            Assert.Equal(1000, Profile.GetCurrency(Soft));
            Assert.Equal("ID_WEAPON_MACHINEGUN_2", Profile.GetWeaponByUid(gun.Uid).DataId);
            Assert.Empty(Profile.UpgradesTimers);
        }

        [Fact]
        public void SkippingARunningUpgradePaysForTheTimeLeftAndFinishesIt()
        {
            Settle(_editor.Upgrade(Raptor, false, Screen));
            // 45 of 60 seconds gone leaves a quarter of the time; by the skip price table that
            // costs 2 hard, so 20 becomes 18.
            PassTime(45);

            Settle(_editor.SkipUpgrade(Raptor, Screen));

            Assert.Equal(18, Profile.GetCurrency(Hard));
            Assert.Equal("ID_DINO_RAPTOR_2", Raptor.DataId);
            Assert.Empty(Profile.UpgradesTimers);
        }

        [Fact]
        public void EquippingAWeaponMovesItFromStorageIntoTheSlot()
        {
            Settle(_editor.BuyItem(Store<StoreWeaponConfigData>("ID_STORE_WEAPON_ROCKET"), null, Screen));
            var rocket = Profile.Storage.Weapons[0];

            // Slot 1 is the rocket slot; slot 0 holds the machine gun.
            Settle(_editor.EquipWeapon(Raptor, 1, rocket));

            Assert.Equal(rocket.Uid, Raptor.Weapons[1].Uid);
            // The weapon that was in the slot before goes back to storage, and the bought rocket
            // leaves it.
            Assert.Equal(new[] { "DEFAULT_WEAPON_2" }, Profile.Storage.Weapons.Select(w => w.Uid));
        }

        [Fact]
        public void AWeaponDoesNotGoIntoASlotOfAnotherSize()
        {
            Settle(_editor.BuyItem(Store<StoreWeaponConfigData>("ID_STORE_WEAPON_ROCKET"), null, Screen));
            var rocket = Profile.Storage.Weapons[0];

            // The rocket's slot type does not match slot 0, so the command is refused and neither
            // the slot nor storage changes.
            Refusal(_editor.EquipWeapon(Raptor, 0, rocket));

            Assert.Equal("ID_WEAPON_MACHINEGUN_1", Raptor.Weapons[0].DataId);
            Assert.Single(Profile.Storage.Weapons);
        }

        [Fact]
        public void BuyingAPilotRaisesThePilotCount()
        {
            Settle(_editor.BuyPilot(Screen));

            Assert.Equal(2, Profile.GetPilotsCount());
            // A pilot costs 500 soft.
            Assert.Equal(500, Profile.GetCurrency(Soft));
        }

        [Fact]
        public void LevellingUpSpendsTheExperienceAndGivesTheLevelRewards()
        {
            // 120 experience, 100 of which the level-up needs, as the asserts below show.
            Settle(_editor.AddCurrency(PlayerProfileUtils.PlayerExpId, 120));

            Assert.True(Settled(Profile.TryUpdateLevel(_editor, _config, Screen)));

            Assert.Equal(2, Profile.GetLvl());
            // 120 minus the 100 spent leaves 20; level 2's rewards are 300 soft (1000 to 1300) and
            // 5 hard (20 to 25).
            Assert.Equal(20, Profile.GetExp());
            Assert.Equal(1300, Profile.GetCurrency(Soft));
            Assert.Equal(25, Profile.GetCurrency(Hard));
        }

        [Fact]
        public void TheLevelStaysWhileTheExperienceIsShort()
        {
            Settle(_editor.AddCurrency(PlayerProfileUtils.PlayerExpId, 99));

            // At 99, one short of the 100 needed, TryUpdateLevel resolves false and takes nothing.
            Assert.False(Settled(Profile.TryUpdateLevel(_editor, _config, Screen)));

            Assert.Equal(1, Profile.GetLvl());
            Assert.Equal(99, Profile.GetExp());
        }

        [Fact]
        public void ChangingTheNicknameChangesTheProfile()
        {
            Settle(_editor.ChangeNickname("Rex"));

            Assert.Equal("Rex", Profile.Nickname);
        }

        [Fact]
        public void TheCurrencyAndItemCheatsAddToTheProfile()
        {
            Settle(_editor.AddCurrency(Hard, 100));
            Settle(_editor.AddItem("ID_STORE_DINO_PTERO"));

            Assert.Equal(120, Profile.GetCurrency(Hard));
            Assert.Equal("ID_DINO_PTERO_1", Assert.Single(Profile.Storage.Dinos).DataId);
        }

        [Fact]
        public void TheRandomizeCheatFillsTheHangarWithArmedMonsters()
        {
            Settle(_editor.RandomizeProfile());

            var dino = Assert.Single(Profile.Hangar);
            // Each monster's weapons, in order, have the slot types its data lists.
            Assert.Equal(dino.GetData().WeaponSlots, dino.Weapons.Select(w => w.GetData().SlotType));
        }

        [Fact]
        public void TheProfileCheatReplacesTheProfile()
        {
            // The function gets the profile and returns the one that replaces it.
            Settle(_editor.CheatProfile(p =>
            {
                p.Nickname = "Cheater";
                p.Hangar.Clear();
                return p;
            }));

            Assert.Equal("Cheater", Profile.Nickname);
            Assert.Empty(Profile.Hangar);
        }

        [Fact]
        public void TheOfflineProfileIsKeptForTheNextStart()
        {
            Settle(_editor.BuyItem(Store<StoreDinoConfigData>("ID_STORE_DINO_RAPTOR"), "HANGAR", Screen));

            // Starts the program again without clearing storage, so the second start loads
            // whatever the first one kept.
            var next = StartProgram().Resolve<IProfileProvider>();

            Assert.Equal(2, next.Profile.Hangar.Count);
            Assert.Equal(500, next.Profile.GetCurrency(Soft));
        }

        [Theory]
        [InlineData(1, "ID_STORE_PILOT_2")]
        [InlineData(2, "ID_STORE_PILOT_3")]
        [InlineData(3, null)]
        public void TheNextPilotIsTheOfferForThePilotsOwned(int pilots, string expected)
        {
            // A new profile has one pilot, so pilots − 1 is added to reach the count under test;
            // at 3 pilots no offer is left.
            Settle(_editor.AddCurrency(PlayerProfileUtils.PilotsCurrencyId, pilots - 1));

            Assert.Equal(expected, Profile.GetNextPilotStoreItem(_config)?.Id);
        }

        [Theory]
        [InlineData(1, "ID_LEVEL_2")]
        [InlineData(2, "ID_LEVEL_3")]
        [InlineData(3, null)]
        public void TheNextLevelIsTheLevelUpThatRequiresTheCurrentLevel(int level, string expected)
        {
            // Levels start at 1, so level − 1 is added; at level 3 there is no next level-up.
            Settle(_editor.AddCurrency("ID_PRIMARY_LVL", level - 1));

            Assert.Equal(expected, Profile.GetNextProfileUpgrade(_config)?.Id);
        }

        [Theory]
        [InlineData(0, 8)]
        [InlineData(30, 4)]
        [InlineData(45, 2)]
        [InlineData(59, 1)]
        [InlineData(60, 0)]
        public void TheSkipPriceIsTheFullSpeedUpCostTimesTheShareOfTimeLeftRoundedUp(int elapsed, int price)
        {
            var start = new DateTime(2026, 1, 1, 12, 0, 0, DateTimeKind.Utc);
            _time.SetTime(start);
            // Adds a 60-second upgrade directly to the profile, without paying and without going
            // through the editor.
            Profile.AddUpgrade(_time, Raptor);
            // The end stamp is the start plus 60 seconds, stored as whole seconds by ToLongTime.
            Assert.Equal(start.AddSeconds(60).ToLongTime(), Assert.Single(Profile.UpgradesTimers).untilStamp);

            _time.SetTime(start.AddSeconds(elapsed));

            // Compared to 3 decimal places, since the time left is a fractional number of seconds.
            Assert.Equal(60 - elapsed, Profile.GetUpgradeTime(_time, Raptor), 3);
            // The full cost is 8 and scales with the share of time left, rounded up: 30 s left
            // gives 8×30/60 = 4, and 1 s left gives 0.13, which rounds up to 1.
            Assert.Equal(price, Profile.GetSpeedupCost(_time, Raptor));
            Assert.Equal(elapsed < 60, Profile.IsDuringUpgrade(_time, Raptor));
        }

        private static bool Settled(IPromise<bool> promise)
        {
            var result = false;
            // Then maps the bool promise to a plain one that Settle can drive, and captures its
            // value on the way.
            Settle(promise.Then(r => { result = r; }));
            return result;
        }
    }
}
