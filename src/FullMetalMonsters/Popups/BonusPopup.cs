/*
 * Show activates the popup and returns one promise that is shared by repeated Show calls; Close
 * hides the popup and resolves that promise.
 */
using FullMetalMonsters.UI;
using RSG;
using UnityWeld.Binding;

namespace FullMetalMonsters.Popups
{
    [Binding]
    public class BonusPopup : ViewModelMonoBehaviour
    {
        [Binding]
        public void Close()
        {
            gameObject.SetActive(false);
            // The field is cleared before Resolve so that a later Show creates a fresh promise
            // instead of returning one already resolved.
            var promise = _visiblePromise;
            _visiblePromise = null;
            promise.Resolve();
        }

        private Promise _visiblePromise;
        
        public IPromise Show()
        {
            gameObject.SetActive(true);
            return _visiblePromise ?? (_visiblePromise = new Promise());
        }
    }
}
