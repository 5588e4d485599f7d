/*
 * Shows a respawn countdown. Show makes the popup visible, replaces any running wait with a new
 * PromiseTimer wait that updates TimeToRespawn on each tick, and returns a promise that hides the
 * popup when the time is up. Update advances the timer by the frame's delta time.
 */
using FullMetalMonsters.UI;
using RSG;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.Popups
{
    [Binding]
    internal class YouDeadPopup : ViewModelMonoBehaviour, IYouDeadPopup
    {
        private readonly PromiseTimer _showPromise = new PromiseTimer();
        private bool _isVisible;
        private IPromise _waitingPromise;
        private int _timeToRespawn;

        [Binding]
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (value == _isVisible)
                    return;
                // The assignment inside the call keeps the field and the GameObject's active state
                // in step.
                gameObject.SetActive(_isVisible = value);
                OnPropertyChanged();
            }
        }

        [Binding]
        public int TimeToRespawn
        {
            get { return _timeToRespawn; }
            set
            {
                if (value == _timeToRespawn)
                    return;
                _timeToRespawn = value;
                OnPropertyChanged();
            }
        }

        public IPromise Show(float time)
        {
            IsVisible = true;
            // Cancelling the previous wait leaves only the latest countdown updating
            // TimeToRespawn.
            if (_waitingPromise != null)
                _showPromise.Cancel(_waitingPromise);
            _waitingPromise = _showPromise.WaitWhile(data =>
            {
                // Rounded up, so with time 5 and elapsed 1.2 the popup shows 4, and it shows 1
                // until the full time has passed.
                TimeToRespawn = Mathf.CeilToInt(time - data.elapsedTime);
                return data.elapsedTime < time;
            });
            return _waitingPromise.Then(() =>
            {
                IsVisible = false;
                _waitingPromise = null;
            });
        }

        private void Update()
        {
            _showPromise.Update(Time.deltaTime);
        }
    }
}
