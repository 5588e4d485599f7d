/*
 * A pooled, data-bound HUD element for one weapon. It exposes reload state, reload progress, ammo
 * count, ammo progress and arrow and visibility flags as bindable properties, and each raises its
 * change notification only when the stored value actually changes. TextColor is computed from
 * IsInRange rather than stored, so the IsInRange setter also announces TextColor. SetPosition
 * projects a world point through the injected camera controller's camera, sets IsVisible from
 * whether that point falls inside the screen and in front of the camera, and places the element at
 * the matching offset from screen centre.
 */
using FullMetalMonsters.Core;
using FullMetalMonsters.Core;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.UI
{
    [Binding]
    public class HudWeaponViewModel : ViewModelMonoBehaviour
    {
        /// <summary>
        /// Pool type for spawning and recycling these view models instead of instantiating them
        /// each time.
        /// </summary>
        public class Pool : MemoryPool<HudWeaponViewModel> { }

        [Inject]
        ICameraController _cameraController;

        bool _isWeaponReloading;
        float _reloadingProgressBar;
        int _ammoCount;
        float _ammoProgressBar;
        bool _isArrowActive;
        bool _isVisible;
        bool _isInRange;

        /// <summary>
        /// Weapons had been reloaded.
        /// </summary>
        [Binding]
        public bool IsWeaponReloading
        {
            get => _isWeaponReloading;
            set
            {
                // Equality guard: assigning the current value raises no notification, so bound
                // views refresh only on real changes.
                if (value.Equals(_isWeaponReloading))
                    return;
                _isWeaponReloading = value;
                OnPropertyChanged("IsWeaponReloading");
            }
        }
        /// <summary>
        /// Progress value of cooldown
        /// </summary>
        [Binding]
        public float ReloadingProgressBar
        {
            get => _reloadingProgressBar;
            set
            {
                if (value.Equals(_reloadingProgressBar))
                    return;
                _reloadingProgressBar = value;
                OnPropertyChanged("ReloadingProgressBar");
            }
        }
        /// <summary>
        /// Amount of ammo
        /// </summary>
        [Binding]
        public int AmmoCount
        {
            get => _ammoCount;
            set
            {
                if (value.Equals(_ammoCount))
                    return;
                _ammoCount = value;
                OnPropertyChanged("AmmoCount");
            }
        }
        /// <summary>
        /// Progress value of reloading
        /// </summary>
        [Binding]
        public float AmmoProgressBar
        {
            get => _ammoProgressBar;
            set
            {
                if (value.Equals(_ammoProgressBar))
                    return;
                _ammoProgressBar = value;
                OnPropertyChanged("AmmoProgressBar");
            }
        }
        /// <summary>
        /// Arrow active
        /// </summary>
        [Binding]
        public bool IsArrowActive
        {
            get => _isArrowActive;
            set
            {
                if (value.Equals(_isArrowActive))
                    return;
                _isArrowActive = value;
                OnPropertyChanged("IsArrowActive");
            }
        }
        [Binding]
        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                if (value.Equals(_isVisible))
                    return;
                _isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// Derived and not stored, so views learn of a change only through the extra notification
        /// raised in the IsInRange setter.
        /// </summary>
        [Binding]
        public Color TextColor => IsInRange ? Color.white : Color.grey;

        [Binding]
        public bool IsInRange
        {
            get => _isInRange;
            set
            {
                if (_isInRange == value)
                    return;
                _isInRange = value;

                OnPropertyChanged("IsInRange");
                // TextColor has no setter of its own, so it must be announced here or bound text
                // would keep its old colour.
                OnPropertyChanged("TextColor");
            }
        }

        public void SetPosition(Vector3 position)
        {
            var screenPoint =  _cameraController.GetCamera().WorldToScreenPoint(position);

            // Strict bounds leave points on the exact screen edge as off screen, and z > 0 rejects
            // points behind the camera, which WorldToScreenPoint would otherwise mirror onto the
            // screen.
            var IsOnScreen = screenPoint.x > 0 && screenPoint.x < Screen.width && screenPoint.y > 0 && screenPoint.y < Screen.height && screenPoint.z > 0;

            if(IsOnScreen)
            {
                IsVisible = true;
            }else{
                IsVisible = false;
            }

            // Converts pixels to a local offset from screen centre in the parent's scale, for
            // example a 1920x1080 screen, point (1440, 540) and parent lossyScale 2 give (240, 0).
            // This runs even when the element is not visible.
            transform.localPosition = new Vector3((screenPoint.x - Screen.width/2f)/transform.parent.lossyScale.x, (screenPoint.y - Screen.height/2f)/transform.parent.lossyScale.y, 0);
        }
    }
}
