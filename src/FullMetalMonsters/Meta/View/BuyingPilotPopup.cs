/*
 * Popup for buying the next pilot. The view binds Price and CanBuy, which are both recomputed from
 * the profile's next pilot store item on every read. ShowPopup activates the object and raises a
 * change for every property, so the shown values reflect the current profile.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.Ui;
using FullMetalMonsters.UI;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.Meta.View
{
    /// <summary>
    /// Asks to buy the next pilot at its store price; Buy sends the purchase under the loading
    /// overlay and closes the popup.
    /// </summary>
    [Binding]
    public class BuyingPilotPopup : ViewModelMonoBehaviour
    {
        [Inject] private IProfileEditor _profileEditor;
        [Inject] private IProfileProvider _profileProvider;
        [Inject] private ConfigService _configService;
        [Inject] private LoadingViewModel _loadingViewModel;
        [Inject] private MetaUIViewModel _metaUi;

        [Binding]
        public int Price => _profileProvider.Profile.GetNextPilotStoreItem(_configService)?.Price ?? 0;

        [Binding]
        public bool CanBuy => _profileProvider.Profile.GetNextPilotStoreItem(_configService) != null;

        public void ShowPopup()
        {
            gameObject.SetActive(true);
            this.AllProperiesChange();
        }

        [Binding]
        public void Buy()
        {
            // A press while no pilot is offered sends nothing and leaves the popup open.
            if (!CanBuy)
            {
                return;
            }

            // The current screen id is read here and passed to BuyPilot.
            var screen = _metaUi.CurrentScreen.ScreenId.ToString();
            _loadingViewModel.ExecuteWithLoading(() => _profileEditor.BuyPilot(screen));
            // The popup closes right after the purchase is handed to the loading overlay; the
            // returned result is not awaited here.
            Close();
        }

        [Binding]
        public void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
