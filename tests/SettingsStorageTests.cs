/*
 * Round-trips a float and a string through one storage, saves, reloads PlayerPrefs, then reads
 * them back with a new instance that must also fall back to defaults.
 */
using FullMetalMonsters.Core.Preferences;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SettingsStorageTests
    {
        [Fact]
        public void AValueSavedIsThereForANewStorageAfterARestart()
        {
            var storage = new PlayerPrefsSettingsStorage();
            storage.Load().Done();
            storage.Set("Volume", 0.25f);
            storage.Set("Nick", "Rex");
            storage.Save();

            PlayerPrefs.Reload();
            var again = new PlayerPrefsSettingsStorage();
            again.Load().Done();

            Assert.Equal(0.25f, again.Get("Volume", 1f));
            Assert.Equal("Rex", again.Get("Nick", ""));
            // No Missing key was ever set, so Get returns the supplied default 3.
            Assert.Equal(3, again.Get("Missing", 3));
        }
    }
}
