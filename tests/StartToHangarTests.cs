/*
 * Drives the game from the Bootstrap scene to the hangar menu in offline and online mode and
 * checks that the header shows the expected player data; two smaller tests check the stored
 * online/offline switch and the shipped localization. The end-to-end tests seed PlayerPrefs
 * through PlayerPrefsUtils.Storage, register the scenes, load Bootstrap and advance the engine
 * until the meta UI is up. Each resets the engine first and, in finally, resets again and deletes
 * every key it may have written, because PlayerPrefs outlive a single test.
 */
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Localization;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.View;
using FullMetalMonsters.Popups;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class StartToHangarTests
    {
        /// <summary>
        /// Cached profile of a returning player. The wallet entries ID_PRIMARY_LVL 3,
        /// ID_SOFT_CURRENCY 1234 and ID_HARD_CURRENCY 56 are the level and currencies the header
        /// must show.
        /// </summary>
        private const string ReturningProfile = @"{""PlayerId"":""offline-1"",""Nickname"":""Rex"",""BattlesCount"":12,
""Hangar"":[{""Uid"":""DEFAULT_DINO_1"",""DataId"":""ID_DINO_RAPTOR_1"",""PurchaseType"":""CURRENCY"",""Weapons"":[{""Uid"":""DEFAULT_WEAPON_1"",""DataId"":""ID_WEAPON_MACHINEGUN_1"",""PurchaseType"":""CURRENCY""},null]}],
""Storage"":{""Dinos"":[],""Weapons"":[]},
""Wallet"":[{""Key"":""ID_SOFT_CURRENCY"",""Value"":1234},{""Key"":""ID_HARD_CURRENCY"",""Value"":56},{""Key"":""ID_PRIMARY_LVL"",""Value"":3},{""Key"":""ID_PRIMARY_EXP"",""Value"":0},{""Key"":""ID_PILOTS_COUNT"",""Value"":1}],
""UpgradesTimers"":[],""CurrencyRegenerationTS"":[]}";

        [Fact]
        public void AReturningPlayerOfflineAcceptsTheTermsAndReachesTheHangarWithTheCachedProfile()
        {
            Engine.Reset();
            var storage = PlayerPrefsUtils.Storage;
            try
            {
                // Choosing offline mode is persisted under ApplicationConfig.Mode, which is why
                // finally deletes that key. Deleting TermsAccepted makes the terms popup appear.
                ApplicationConfig.UseOnlineMode = false;
                storage.Delete("TermsAccepted");
                // Marks Tutorial_gameplay and every shipped tutorial step as completed, so no
                // tutorial comes between Bootstrap and the hangar.
                storage.Set("CompletedTutorials", ";Tutorial_gameplay;" + string.Join(";", ShippedConfig().GetAll<TutorialStepConfig>().Select(t => t.Id)));
                storage.Set(new PlayerProfileProviderBase.CachedProfile { Version = 2, Profile = JsonConvert.DeserializeObject<PlayerProfile>(ReturningProfile) });

                Start.Scenes.RegisterAll();
                SceneManager.LoadScene("Bootstrap");
                // Gives the terms popup one simulated second to open. If it has not opened,
                // FindObjectOfType returns null and Ok() throws, failing the test.
                Engine.Run(1f);
                Object.FindObjectOfType<TermsOfUsePopup>().Ok();
                Engine.Run(3f);

                var meta = Object.FindObjectOfType<MetaUIViewModel>();
                Assert.True(meta.gameObject.activeInHierarchy);
                // The state machine lives in the Zenject project container, so it is resolved
                // there rather than found in the scene.
                Assert.Equal(GameStateMachineService.GameStates.Menu, Zenject.ProjectContext.Instance.Container.Resolve<GameStateMachineService>().CurrentState);
                var header = Object.FindObjectOfType<HeaderPlayerInfoViewModel>();
                Assert.Equal("Rex", header.Nickname);
                Assert.Equal(3, header.Level);
                Assert.Equal(1234, header.Soft);
                Assert.Equal(56, header.Hard);
            }
            finally
            {
                Engine.Reset();
                storage = PlayerPrefsUtils.Storage;
                // Clears the offline mode written through UseOnlineMode plus every key seeded
                // above, so later tests start with a default store.
                storage.Delete("ApplicationConfig.Mode");
                storage.Delete("CompletedTutorials");
                storage.Delete("TermsAccepted");
                storage.Delete<PlayerProfileProviderBase.CachedProfile>();
            }
        }

        [Fact]
        public void AReturningPlayerOnlineGetsTheProfileFromTheServerAndReachesTheHangar()
        {
            Engine.Reset();
            // Starts local profile and matchmaking servers. Their ports are handed to the scene
            // setup below before Bootstrap loads, and finally stops them.
            var servers = Servers.StandInServers.Start();
            var storage = PlayerPrefsUtils.Storage;
            try
            {
                Start.Scenes.ProfileServerPort = servers.ProfilePort;
                Start.Scenes.MatchmakingPort = servers.MatchmakingPort;
                // With no stored mode the game runs online. Terms are pre-accepted, so no popup
                // needs clicking.
                storage.Delete("ApplicationConfig.Mode");
                storage.Set("TermsAccepted", "yes");
                storage.Set("CompletedTutorials", ";Tutorial_gameplay;" + string.Join(";", ShippedConfig().GetAll<TutorialStepConfig>().Select(t => t.Id)));

                Start.Scenes.RegisterAll();
                SceneManager.LoadScene("Bootstrap");
                var clock = System.Diagnostics.Stopwatch.StartNew();
                HeaderPlayerInfoViewModel header = null;
                // Steps frames against wall-clock time because server replies arrive in real time.
                // The loop ends once the header is active, or after 30 seconds.
                while (clock.Elapsed.TotalSeconds < 30 && (header == null || !header.gameObject.activeInHierarchy))
                {
                    Engine.Frame();
                    System.Threading.Thread.Sleep(5);
                    header = Object.FindObjectOfType<HeaderPlayerInfoViewModel>();
                }

                // No cached profile was seeded, so the nickname must match the shipped default
                // profile. Level 1, 1000 soft and 20 hard are fixed expectations.
                var profile = JsonConvert.DeserializeObject<PlayerProfile>(ShippedConfig().GetDesignString("ID_DEFAULT_PLAYER_PROFILE"));
                Assert.NotNull(header);
                Assert.Equal(profile.Nickname, header.Nickname);
                Assert.Equal(1, header.Level);
                Assert.Equal(1000, header.Soft);
                Assert.Equal(20, header.Hard);
            }
            finally
            {
                Engine.Reset();
                servers.Stop();
                storage = PlayerPrefsUtils.Storage;
                storage.Delete("CompletedTutorials");
                storage.Delete("TermsAccepted");
                storage.Delete<PlayerProfileProviderBase.CachedProfile>();
                // Clears both typed entries the online run may have cached.
                storage.Delete<PlayerProfileProviderBase.CachedSecretKey>();
            }
        }

        [Fact]
        public void TheStoredModeChoosesOnlineUnlessItSaysOffline()
        {
            var storage = PlayerPrefsUtils.Storage;
            storage.Delete("ApplicationConfig.Mode");
            // Trace: with the key absent the mode reads true, the setter stores offline so it
            // reads false, and storing 1 directly turns it back to true.
            Assert.True(ApplicationConfig.UseOnlineMode);

            ApplicationConfig.UseOnlineMode = false;
            Assert.False(ApplicationConfig.UseOnlineMode);
            storage.Set("ApplicationConfig.Mode", 1);
            Assert.True(ApplicationConfig.UseOnlineMode);

            storage.Delete("ApplicationConfig.Mode");
        }

        [Fact]
        public void TheShippedLocalizationSwitchesLanguageAndFallsBackToEnglish()
        {
            var storage = PlayerPrefsUtils.Storage;
            var manager = new LocalizationManager(null, storage);
            manager.Load(Resources.Load<TextAsset>(LocalizationManager.FileName).bytes, "");
            manager.Locale = "English";
            Assert.Equal("Error", manager.Converter.GetString("popup_error_loading_title"));

            manager.Locale = "Russian";
            Assert.Equal("Ошибка", manager.Converter.GetString("popup_error_loading_title"));

            // An unknown locale falls back to English text rather than failing.
            manager.Locale = "Klingon";
            Assert.Equal("Error", manager.Converter.GetString("popup_error_loading_title"));
            // Sorted so the check ignores the order in which locales are listed.
            Assert.Equal(new[] { "English", "Russian" }, manager.Locales.OrderBy(l => l));
            // Removes the language choice left by setting Locale, so it does not carry into later
            // tests.
            storage.Delete("FullMetalMonsters.Localization.SavedLanguage");
        }

        private static ConfigService ShippedConfig()
        {
            var config = new ConfigService();
            // Loads a new ConfigService from the shipped Configs/Config asset on every call.
            config.Load(Resources.Load<TextAsset>("Configs/Config").bytes, "");
            return config;
        }
    }
}
