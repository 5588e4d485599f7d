/*
 * Holds inspector-editable profile service settings (mode, address, port and request wait limit),
 * plus a static online-mode flag saved in PlayerPrefsUtils storage under a single key, so that
 * flag outlives any one component instance.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Utils = FullMetalMonsters.Core.Utils;

namespace FullMetalMonsters.Core
{
    public class ApplicationConfig : MonoBehaviour
    {
        [SerializeField]
        [FormerlySerializedAs("Mode")]
        private ProfileMode _mode;
        public string ProfileServiceAddress = "127.0.0.1";
        [SerializeField] 
        private int _profileServicePort = 50013;
        
        public float RequestWaitTimeLimit = 30f;

        public ProfileMode ModeInstance => _mode;

        private const string modeKey = "ApplicationConfig.Mode";
        public static bool UseOnlineMode
        {
            // An unset key counts as online. A stored 1 means online, and any other value means
            // offline, including the -1 fallback of Get.
            get => !PlayerPrefsUtils.Storage.Has(modeKey) || PlayerPrefsUtils.Storage.Get(modeKey, -1) == 1;
            set
            {
                PlayerPrefsUtils.Storage.Set(modeKey, value ? 1 : 0);
                // Turning online mode off also clears the locally cached configs through
                // CachedFileStorage.
                if (!value)
                    FullMetalMonsters.Configs.CachedFileStorage.ClearLocalConfigCach();
            }
        }

        public int ProfileServicePort => _profileServicePort;
        private static int portVal = 0;

        public void ChangePort()
        {
            portVal++;
        }
        
        public enum ProfileMode
        {
            Offline = 0,
            Online = 1
        }
    }
}
