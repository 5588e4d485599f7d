/*
 * Bound popup that shows a local and a cloud profile side by side and waits for the user's choice.
 * Show fills LocalData and CloudData, creates a fresh bool promise, re-announces all bindings and
 * activates the object. LoadCloud resolves that promise with true and Cancel resolves it with
 * false. Both then hide the popup.
 */
using UnityWeld.Binding;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.UI;
using RSG;

namespace FullMetalMonsters.Social
{
    [Binding]
    public class ProfileConnectionConflictPopup : ViewModelMonoBehaviour
    {
        private ProfileSaveDataViewModel _cloudData = ProfileSaveDataViewModel.Empty;
        private ProfileSaveDataViewModel _localData = ProfileSaveDataViewModel.Empty;
        private Promise<bool> _waitPromise;


        [Binding]
        public ProfileSaveDataViewModel CloudData
        {
            get { return _cloudData; }
            set
            {
                // The equality check avoids raising a change notification when the same view model
                // is assigned again. LocalData does the same.
                if (Equals(value, _cloudData)) return;
                _cloudData = value;
                OnPropertyChanged("CloudData");
            }
        }

        [Binding]
        public ProfileSaveDataViewModel LocalData
        {
            get { return _localData; }
            set
            {
                if (Equals(value, _localData)) return;
                _localData = value;
                OnPropertyChanged("LocalData");
            }
        }

        [Binding]
        public void LoadCloud()
        {
            Close(true);
        }

        [Binding]
        public void Cancel()
        {
            Close(false);
        }

        private void Close(bool result)
        {
            // Requires Show to have run first, because _waitPromise is created there.
            _waitPromise.Resolve(result);
            gameObject.SetActive(false);
        }

        public IPromise<bool> Show(PlayerProfile localProfile, PlayerProfile cloudProfile)
        {
            LocalData = new ProfileSaveDataViewModel(localProfile);
            CloudData = new ProfileSaveDataViewModel(cloudProfile);

            // Each Show creates a new promise, which the next Close settles.
            _waitPromise = new Promise<bool>();

            // All properties are re-announced so the bound view reads the new profile data before
            // it becomes visible.
            this.AllProperiesChange();
            gameObject.SetActive(true);

            return _waitPromise;
        }
    }

}
