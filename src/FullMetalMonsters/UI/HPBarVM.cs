/*
 * Drives a unit's HP, armor and shield bars. The Set methods turn current and max into values and
 * fractions, and hide a bar when max is not positive. Each fraction setter ignores changes smaller
 * than 0.01 and records the time whenever a fraction falls. Update copies the current fractions
 * into the "Delayed" values once half a second has passed since that time, so a delayed bar trails
 * behind damage. Example: HP falls from 1.0 to 0.6 at t = 10, and HpDelayed stays where it was
 * until t = 10.5. Another hit at t = 10.3 pushes that to 10.8.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityWeld.Binding;

namespace FullMetalMonsters.UI
{
    [Binding]
    public class HPBarVM : ViewModelMonoBehaviour, IHpBarVm
    {
        [Binding, UsedImplicitly]
        public string Nickname
        {
            get { return _nickname; }
            set
            {
                if (value == _nickname) return;
                _nickname = value;
                OnPropertyChanged("Nickname");
            }
        }

        [Binding, UsedImplicitly]
        public bool HpAsArmor
        {
            get { return _hpAsArmor; }
            set
            {
                if (value == _hpAsArmor) return;
                _hpAsArmor = value;
                OnPropertyChanged("HpAsArmor");
            }
        }

        [Binding, UsedImplicitly]
        public bool IsHpVisible
        {
            get { return _isHpVisible; }
            set
            {
                if (value == _isHpVisible) return;
                _isHpVisible = value;
                OnPropertyChanged("IsHpVisible");
            }
        }

        [Binding]
        public int HPValue
        {
            get { return _hpValue; }
            private set
            {
                if (_hpValue == value) return;
                _hpValue = value;
                OnPropertyChanged("HPValue");
            }
        }

        [Binding]
        public float HPPercentage
        {
            get { return _hpPercentage; }
            private set
            {
                // A change below 0.01 is dropped: 0.505 after 0.5 leaves 0.5 in place. Only a drop
                // restarts the delay timer; a rise does not.
                if (Mathf.Abs(_hpPercentage - value) < 0.01f) return;
                if (_hpPercentage > value) _lastChangeTime = Time.time;
                _hpPercentage = value;
                OnPropertyChanged("HPPercentage");
            }
        }

        [Binding]
        public float HpDelayed
        {
            get { return _hpDelayed; }
            private set
            {
                if (value.Equals(_hpDelayed)) return;
                _hpDelayed = value;
                OnPropertyChanged("HpDelayed");
            }
        }

        [Binding, UsedImplicitly]
        public bool IsArmorVisible
        {
            get { return _isArmorVisible; }
            set
            {
                if (value == _isArmorVisible) return;
                _isArmorVisible = value;
                OnPropertyChanged("IsArmorVisible");
            }
        }

        [Binding]
        public int ArmorValue
        {
            get { return _armorValue; }
            set
            {
                if (value == _armorValue) return;
                _armorValue = value;
                OnPropertyChanged("ArmorValue");
            }
        }

        [Binding, UsedImplicitly]
        public float ArmorPercentage
        {
            get { return _armorPercentage; }
            set
            {
                if (Mathf.Abs(value - _armorPercentage) < 0.01f) return;
                // Armor drops restart the same timer that HP and shield use, so damage to any of
                // the three holds back all the delayed bars.
                if (_armorPercentage > value) _lastChangeTime = Time.time;
                _armorPercentage = value;
                OnPropertyChanged("ArmorPercentage");
            }
        }

        [Binding]
        public float ArmorDelayed
        {
            get { return _armorDelayed; }
            private set
            {
                if (value.Equals(_armorDelayed)) return;
                _armorDelayed = value;
                OnPropertyChanged("ArmorDelayed");
            }
        }

        [Binding]
        public int ShieldValue
        {
            get { return _shieldValue; }
            private set
            {
                if (_shieldValue == value) return;
                _shieldValue = value;
                OnPropertyChanged("ShieldValue");
            }
        }

        [Binding]
        public float ShieldPercentage
        {
            get { return _shieldPercentage; }
            private set
            {
                if (Mathf.Abs(_shieldPercentage - value) < 0.01f) return;
                if (_shieldPercentage > value) _lastChangeTime = Time.time;
                _shieldPercentage = value;
                OnPropertyChanged("ShieldPercentage");
            }
        }

        [Binding]
        public bool IsShieldActive
        {
            get { return _isShieldActive; }
            private set
            {
                if (value.Equals(_isShieldActive)) return;
                _isShieldActive = value;
                OnPropertyChanged("IsShieldActive");
            }
        }
        [Binding]
        public float ShieldDelayed
        {
            get { return _shieldDelayed; }
            private set
            {
                if (value.Equals(_shieldDelayed)) return;
                _shieldDelayed = value;
                OnPropertyChanged("ShieldDelayed");
            }
        }
        
        /// <summary>
        /// Integer values feed the number labels; the float fractions feed the bar fills.
        /// </summary>
        private int _hpValue;
        private float _hpPercentage;

        private int _shieldValue;
        private float _shieldPercentage;
        private string _nickname = string.Empty;

        private bool _isShieldActive;
        private bool _isHpVisible;
        private bool _isArmorVisible;
        private int _armorValue;
        private float _armorPercentage;
        private bool _hpAsArmor;

        private float _hpDelayed;
        private float _armorDelayed;
        private float _shieldDelayed;
        /// <summary>
        /// The time of the last drop or reset. Update compares it with _timeToUpdateBars, which is
        /// in seconds.
        /// </summary>
        private float _lastChangeTime;
        private const float _timeToUpdateBars = 0.5f;

        public void SetHp(float current, float max, bool asArmor)
        {
            // With no positive max the bar is only hidden. The earlier value and fraction stay as
            // they were.
            if (max <= 0)
            {
                IsHpVisible = false;
                return;
            }
            IsHpVisible = true;
            // Rounded up, so 12.1 HP shows as 13 and any HP left above zero shows at least 1.
            HPValue = Mathf.CeilToInt(current);
            // The fraction is not clamped, so current above max gives a value above 1.
            HPPercentage = current / max;
            HpAsArmor = asArmor;
        }

        public void SetArmor(float current, float max)
        {
            if (max <= 0)
            {
                IsArmorVisible = false;
                return;
            }
            IsArmorVisible = true;
            ArmorValue = Mathf.CeilToInt(current);

            ArmorPercentage = current / max;
        }

        public void SetShield(float current, float max)
        {
            // For the shield, IsShieldActive is the visibility flag.
            if (max <= 0)
            {
                IsShieldActive = false;
                return;
            }
            IsShieldActive = true;
            ShieldValue = Mathf.CeilToInt(current);
            ShieldPercentage = current / max;
        }

        void Update()
        {
            // With no recent drops this runs about every half second, because ResetDelayed also
            // moves _lastChangeTime forward.
            if (Time.time - _lastChangeTime >= _timeToUpdateBars)
            {
                ResetDelayed();
            }
        }

        /// <summary>
        /// The delayed bars jump to the current fractions and the timer restarts. A caller can use
        /// this to remove the lag straight away.
        /// </summary>
        public void ResetDelayed()
        {
            HpDelayed = HPPercentage;
            ShieldDelayed = ShieldPercentage;
            ArmorDelayed = ArmorPercentage;
            _lastChangeTime = Time.time;
        }
    }
}
