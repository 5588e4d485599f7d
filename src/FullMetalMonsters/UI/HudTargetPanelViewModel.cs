/*
 * Holds the bindable details of the currently targeted unit for the HUD target panel. Each
 * property raises a change notification only when its value changes. The health and shield bars
 * also ignore changes below 0.01. Visibility combines a plain flag with an optional override. The
 * ability icons live in an observable list that SetAbilities resizes and refills, and its new
 * items take the factory injected by Zenject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Core;
using UnityWeld.Binding;
using Zenject;
using UnityEngine;


namespace FullMetalMonsters.UI
{
    [Binding]
    public class HudTargetPanelViewModel : ViewModelMonoBehaviour, IHudTargetFullInfo
    {
        [Inject]
        private IResourceFactory _resourceFactory;


        private bool _isVisible;
        private System.Nullable<bool> _isVisibleOverride;

        /// <summary>
        /// When non-null, this wins over the plain visibility flag. Setting it raises IsVisible,
        /// because IsVisible is the value the view reads.
        /// </summary>
        public System.Nullable<bool> IsVisibleOverride
        {
            get => _isVisibleOverride;
            set
            {
                if (_isVisibleOverride == value) return;
                _isVisibleOverride = value;
                OnPropertyChanged(nameof(IsVisible));
            }
        }


        [Binding]
        public bool IsVisible
        {
            get => _isVisibleOverride ?? _isVisible;
            // Stores the plain value even while an override is set, so it takes effect once the
            // override returns to null. The notification is raised anyway, though the getter keeps
            // returning the override.
            set
            {
                if (value == _isVisible) return;
                _isVisible = value;
                OnPropertyChanged(nameof(IsVisible));
            }
        }

        private string _name;

        [Binding]
        public string Name
        {
            get => _name;
            set
            {
                if (value == _name) return;
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }
        
        private string _dinoName;

        [Binding]
        public string DinoName
        {
            get => _dinoName;
            set
            {
                if (value == _dinoName) return;
                _dinoName = value;
                OnPropertyChanged(nameof(DinoName));
            }
        }

        /// <summary>
        /// First of five separate danger flags. Nothing here keeps only one of them set, so the
        /// caller must clear the others.
        /// </summary>
        private bool _isDangerVeryLow;

        [Binding]
        public bool IsDangerVeryLow
        {
            get => _isDangerVeryLow;
            set
            {
                if (value == _isDangerVeryLow) return;
                _isDangerVeryLow = value;
                OnPropertyChanged(nameof(IsDangerVeryLow));
            }
        }

        private bool _isDangerLow;

        [Binding]
        public bool IsDangerLow
        {
            get => _isDangerLow;
            set
            {
                if (value == _isDangerLow) return;
                _isDangerLow = value;
                OnPropertyChanged(nameof(IsDangerLow));
            }
        }

        private bool _isDangerMedium;

        [Binding]
        public bool IsDangerMedium
        {
            get => _isDangerMedium;
            set
            {
                if (value == _isDangerMedium) return;
                _isDangerMedium = value;
                OnPropertyChanged(nameof(IsDangerMedium));
            }
        }

        private bool _isDangerHigh;

        [Binding]
        public bool IsDangerHigh
        {
            get => _isDangerHigh;
            set
            {
                if (value == _isDangerHigh) return;
                _isDangerHigh = value;
                OnPropertyChanged(nameof(IsDangerHigh));
            }
        }

        private bool _isDangerVeryHigh;

        [Binding]
        public bool IsDangerVeryHigh
        {
            get => _isDangerVeryHigh;
            set
            {
                if (value == _isDangerVeryHigh) return;
                _isDangerVeryHigh = value;
                OnPropertyChanged(nameof(IsDangerVeryHigh));
            }
        }
        
        
        private bool _isShieldVisible;

        [Binding]
        public bool IsShieldVisible
        {
            get => _isShieldVisible;
            set
            {
                if (value == _isShieldVisible) return;
                _isShieldVisible = value;
                OnPropertyChanged(nameof(IsShieldVisible));
            }
        }
        
        private int _currentShield;

        [Binding]
        public int CurrentShield
        {
            get => _currentShield;
            set
            {
                if (value == _currentShield) return;
                _currentShield = value;
                OnPropertyChanged(nameof(CurrentShield));
            }
        }

        private int _maxShield;

        [Binding]
        public int MaxShield
        {
            get => _maxShield;
            set
            {
                if (value == _maxShield) return;
                _maxShield = value;
                OnPropertyChanged(nameof(MaxShield));
            }
        }

        private float _normalizedShield;

        [Binding]
        public float NormalizedShield
        {
            get => _normalizedShield;
            set
            {
                // Changes smaller than 0.01 from the stored value are dropped. Starting at 0.500,
                // the values 0.505 and 0.509 are both ignored, while 0.511 is stored. A bar at
                // 0.005 therefore never updates to 0.
                if (Mathf.Abs(_normalizedShield - value) < 0.01f) return;
                _normalizedShield = value;
                OnPropertyChanged(nameof(NormalizedShield));
            }
        }

        private bool _isHealthVisible;

        [Binding]
        public bool IsHealthVisible
        {
            get => _isHealthVisible;
            set
            {
                if (value == _isHealthVisible) return;
                _isHealthVisible = value;
                OnPropertyChanged(nameof(IsHealthVisible));
            }
        }


        private int _currentHealth;

        [Binding]
        public int CurrentHealth
        {
            get => _currentHealth;
            set
            {
                if (value == _currentHealth) return;
                _currentHealth = value;
                OnPropertyChanged(nameof(CurrentHealth));
            }
        }

        private int _maxHealth;

        [Binding]
        public int MaxHealth
        {
            get => _maxHealth;
            set
            {
                if (value == _maxHealth) return;
                _maxHealth = value;
                OnPropertyChanged(nameof(MaxHealth));
            }
        }

        private float _normalizedHealth;

        [Binding]
        public float NormalizedHealth
        {
            get => _normalizedHealth;
            set
            {
                // Uses the same 0.01 threshold as the shield bar, measured against the stored
                // value rather than the last value written.
                if (Mathf.Abs(_normalizedHealth - value) < 0.01f) return;
                _normalizedHealth = value;
                OnPropertyChanged(nameof(NormalizedHealth));
            }
        }

        private bool _isArmorVisible;

        [Binding]
        public bool IsArmorVisible
        {
            get => _isArmorVisible;
            set
            {
                if (value == _isArmorVisible) return;
                _isArmorVisible = value;
                OnPropertyChanged(nameof(IsArmorVisible));
            }
        }


        private int _currentArmor;

        [Binding]
        public int CurrentArmor
        {
            get => _currentArmor;
            set
            {
                if (value == _currentArmor) return;
                _currentArmor = value;
                OnPropertyChanged(nameof(CurrentArmor));
            }
        }

        private int _maxArmor;

        [Binding]
        public int MaxArmor
        {
            get => _maxArmor;
            set
            {
                if (value == _maxArmor) return;
                _maxArmor = value;
                OnPropertyChanged(nameof(MaxArmor));
            }
        }

        private float _normalizedArmor;

        [Binding]
        public float NormalizedArmor
        {
            get => _normalizedArmor;
            set
            {
                // Unlike the shield and health bars, armor uses exact equality, so every change
                // notifies.
                if (value.Equals(_normalizedArmor)) return;
                _normalizedArmor = value;
                OnPropertyChanged(nameof(NormalizedArmor));
            }
        }

        private int _biteDamage;

        [Binding]
        public int BiteDamage
        {
            get => _biteDamage;
            set
            {
                if (value == _biteDamage) return;
                _biteDamage = value;
                OnPropertyChanged(nameof(BiteDamage));
            }
        }

        private int _biteRange;

        [Binding]
        public int BiteRange
        {
            get => _biteRange;
            set
            {
                if (value.Equals(_biteRange)) return;
                _biteRange = value;
                OnPropertyChanged(nameof(BiteRange));
            }
        }

        private int _attackDistance;

        [Binding]
        public int AttackDistance
        {
            get => _attackDistance;
            set
            {
                if (value == _attackDistance) return;
                _attackDistance = value;
                OnPropertyChanged(nameof(AttackDistance));
            }
        }

        private bool _isDamageTypeVisible;

        [Binding]
        public bool IsDamageTypeVisible
        {
            get => _isDamageTypeVisible;
            set
            {
                if (value == _isDamageTypeVisible) return;
                _isDamageTypeVisible = value;
                OnPropertyChanged(nameof(IsDamageTypeVisible));
            }
        }

        private bool _isAbilitiesVisible;

        [Binding]
        public bool IsAbilitiesVisible
        {
            get => _isAbilitiesVisible;
            set
            {
                if (value == _isAbilitiesVisible) return;
                _isAbilitiesVisible = value;
                OnPropertyChanged(nameof(IsAbilitiesVisible));
            }
        }

        /// <summary>
        /// Get-only, so bindings keep one list instance while SetAbilities edits it in place.
        /// </summary>
        [Binding]
        public ObservableList<HudTargetPanelAbilityViewModel> Abilities { get; } =
            new ObservableList<HudTargetPanelAbilityViewModel>();

        private bool _isInAttackRange;

        [Binding]
        public bool IsInAttackRange
        {
            get => _isInAttackRange;
            set
            {
                if (value == _isInAttackRange) return;
                _isInAttackRange = value;
                OnPropertyChanged(nameof(IsInAttackRange));
            }
        }

        /// <summary>
        /// Resizes the list to match the icons while keeping existing items, so an unchanged path
        /// at the same index does not reload its icon. With 3 items and 2 icons, the last item is
        /// removed and the first two take the new paths. An empty sequence clears the list and
        /// hides the section.
        /// </summary>
        public void SetAbilities(IEnumerable<string> icons)
        {
            // Materialized once so the count and indexing do not re-enumerate the input. A null
            // sequence throws here.
            List<string> allIcons = icons.ToList();
            while (Abilities.Count < allIcons.Count)
            {
                // New items receive the injected factory, which they use to load their icons.
                Abilities.Add(new HudTargetPanelAbilityViewModel(_resourceFactory));
            }

            while (Abilities.Count > allIcons.Count)
            {
                // Removing from the end keeps earlier items, and the icons already loaded for
                // them, at their indexes.
                Abilities.RemoveAt(Abilities.Count - 1);
            }

            for (int i = 0; i < allIcons.Count; i++)
            {
                Abilities[i].IconPath = allIcons[i];
            }

            IsAbilitiesVisible = Abilities.Count > 0;
        }
    }
}
