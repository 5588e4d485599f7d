/*
 * Presents one upgradable entity, a dino or a weapon, inside the upgrade conflict popup. Show
 * stores the instance, picks its store entry by kind, builds the list of stat gains toward the
 * next level and starts loading the item and damage-type icons. Every bound property is computed
 * on read from the config data, the store entry, the profile and the time provider, so none is
 * meaningful before Show. The owning popup sets IsUpgradeFinished and IsInstantUpgradeDescVisible,
 * which combine into the two description flags, and Update re-raises UpgradeTime each frame so the
 * countdown text keeps moving.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.Popups
{
    [Binding]
    public class UpgradeConflictInstanceInfo : ViewModelMonoBehaviour
    {
        [Inject]
        private IProfileProvider _profileProvider;

        [Inject]
        private ITimeProvider _time;

        [Inject]
        private ConfigService _config;
        private UpgradableEntityConfigData _entityData;
        private bool _parametersVisible;
        private EntityInstance _instance;
        private StoreItemConfigData _store;
        private bool _isUpgradeFinished;
        private bool _isInstantUpgradeDescVisible;

        private UpgradableEntityConfigData GetData()
        {
            // The cast throws InvalidCastException if the instance data is not
            // UpgradableEntityConfigData.
            return (UpgradableEntityConfigData)_instance.Data;
        }

        public void Show(EntityInstance instance)
        {
            _instance = instance;
            _entityData = (UpgradableEntityConfigData)_instance.Data;
            // IsDino reads _entityData, so this line must follow the assignment above; the
            // instance is cast to DinoInstance or WeaponInstance to match that kind.
            _store = IsDino ? _config.GetStoreDinoConfigDataByDinoInstance((DinoInstance)_instance) : _config.GetStoreWeaponConfigDataByWeaponInstance((WeaponInstance)_instance);
            FillParameters();
            // Each Show starts with the parameter list collapsed, even if the previous entity left
            // it open.
            ParametersVisible = false;

            LoadIconOrTransparency(GetData().IconPath, sprite =>
            {
                ItemIcon = sprite;
                OnPropertyChanged("ItemIcon");
                // IsLoading is derived from ItemIcon, so it has to be raised together with it.
                OnPropertyChanged("IsLoading");
            });

            // A dino passes an empty path here; for a weapon, the name of its DamageType enum
            // value is the key for the DamageTypeConfigData lookup.
            LoadIconOrTransparency(IsDino ? string.Empty : _config.Get<DamageTypeConfigData>(((WeaponConfigData)_entityData).DamageType.ToString()).IconPath, sprite =>
            {
                DamageTypeIcon = sprite;
                OnPropertyChanged("DamageTypeIcon");
            });

            this.AllProperiesChange();
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        [Binding]
        public void ParametersSwitch()
        {
            ParametersVisible = !ParametersVisible;
        }

        [Binding]
        public bool ParametersVisible
        {
            get { return _parametersVisible; }
            set
            {
                // The guard suppresses a change notification when the value is unchanged.
                if (value == _parametersVisible)
                    return;
                _parametersVisible = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public bool IsDino
        {
            get
            {
                // Any data that is not DinoConfigData is treated as a weapon: TypeName,
                // IsLightWeapon and FillParameters cast it to WeaponConfigData.
                return _entityData is DinoConfigData;
            }
        }

        [Binding]
        public bool IsNormal
        {
            // _store is assigned only in Show, so the rarity flags must not be read before it.
            get { return _store.RareLevel == RareLevel.Normal; }
        }

        [Binding]
        public bool IsRare
        {
            get { return _store.RareLevel == RareLevel.Rare; }
        }

        [Binding]
        public bool IsEpic
        {
            get { return _store.RareLevel == RareLevel.Epic; }
        }

        [Binding]
        public bool IsLegendary
        {
            get { return _store.RareLevel == RareLevel.Legendary; }
        }

        [Binding]
        public int Level
        {
            // With no data the level reads 0, which makes NextLevel 1.
            get { return _entityData?.Level ?? 0; }
        }

        [Binding]
        public string Name
        {
            get
            {
                return _entityData?.LidName ?? string.Empty;
            }
        }

        [Binding]
        public string TypeName
        {
            get
            {
                return _entityData != null && IsDino ? ((DinoConfigData)_entityData).TypeLid : string.Empty;
            }
        }

        [Binding]
        public bool IsLightWeapon
        {
            get { return _entityData != null && !IsDino && ((WeaponConfigData)_entityData).IsLight(); }
        }

        /// <summary>
        /// The transparency placeholder counts as still loading; only a real sprite turns this
        /// false.
        /// </summary>
        [Binding]
        public bool IsLoading { get { return ItemIcon == null || ItemIcon == TransparencySprite.Sprite; } }

        [Binding]
        public Sprite ItemIcon { get; private set; }

        [Binding]
        public Sprite DamageTypeIcon { get; private set; }

        [Binding]
        public int NextLevel { get { return Level + 1; } }

        [Binding]
        public bool IsDuringUpgrade { get { return PlayerProfileUtils.IsDuringUpgrade(_profileProvider.Profile, _time, _instance); } }

        /// <summary>
        /// With no upgrade running, the configured duration from GetUpgradeInfo is shown (0 when
        /// there is no info); while one runs, GetUpgradeTime is evaluated against the profile and
        /// the current time instead.
        /// </summary>
        [Binding]
        public string UpgradeTime { get { if (!IsDuringUpgrade) { return (PlayerProfileUtils.GetUpgradeInfo(_instance)?.UpgradeTime ?? 0f).ToTimerText(); } return PlayerProfileUtils.GetUpgradeTime(_profileProvider.Profile, _time, _instance).ToTimerText(); } }

        [Binding]
        public ObservableList<ParameterViewModel> Parameters { get; } = new ObservableList<ParameterViewModel>();

        [Binding]
        public int CountOfParameters { get { return Parameters.Count; } }

        [Binding]
        public bool IsInstantUpgradeDescVisible
        {
            // Once the upgrade is finished the instant description is hidden, whatever the stored
            // flag says.
            get { return _isInstantUpgradeDescVisible && !IsUpgradeFinished; }
            set
            {
                if (value == _isInstantUpgradeDescVisible)
                    return;

                _isInstantUpgradeDescVisible = value;
                OnPropertyChanged();
                // IsUpgradeDescVisible depends on this flag, so it is notified as well.
                OnPropertyChanged("IsUpgradeDescVisible");
            }
        }

        /// <summary>
        /// At most one of the two descriptions is visible; when the upgrade is finished both read
        /// false.
        /// </summary>
        [Binding]
        public bool IsUpgradeDescVisible { get { return !IsInstantUpgradeDescVisible && !IsUpgradeFinished; } }

        [Binding]
        public bool IsUpgradeFinished
        {
            // The stored flag counts only while the profile reports no upgrade in progress for
            // this instance.
            get { return _isUpgradeFinished && !IsDuringUpgrade; }
            set
            {
                if (value == _isUpgradeFinished)
                    return;
                _isUpgradeFinished = value;
                OnPropertyChanged();
                // Both description flags read IsUpgradeFinished, so both need to be re-raised.
                OnPropertyChanged("IsInstantUpgradeDescVisible");
                OnPropertyChanged("IsUpgradeDescVisible");
            }
        }

        void Update()
        {
            // Raised every frame because the remaining time changes without any property being
            // set.
            OnPropertyChanged("UpgradeTime");
        }

        [Inject]
        private Core.IResourceFactory _resourceFactory;

        private void FillParameters()
        {
            // Cleared first so that showing a second entity does not add to the previous rows.
            Parameters.Clear();

            if (IsDino)
            {
                DinoConfigData currentDino = (DinoConfigData)_instance.Data;
                // The entity must have a next upgrade level, because each row compares the current
                // stats with it.
                DinoConfigData nextDino = (DinoConfigData)currentDino.NextUpgrade;

                // A row is added only for stats that grow; for example, Health 100 rising to 120
                // adds a row with current value 100 and gain text "20", while an unchanged stat is
                // left out.
                if (nextDino.Health - currentDino.Health > 0)
                {
                    var model = new ParameterViewModel(_resourceFactory);
                    // The current value is truncated by the int cast (99.7 shows as 99), while the
                    // gain is rounded by F0 (2.6 shows as "3").
                    model.Update("Ui/Icons/icn_dino_hp_40x40", (int)currentDino.Health, string.Format("{0:F0}", nextDino.Health - currentDino.Health));
                    Parameters.Add(model);
                }

                if (nextDino.BiteDamage - currentDino.BiteDamage > 0)
                {
                    var model = new ParameterViewModel(_resourceFactory);
                    model.Update("Ui/Icons/icn_dino_bite_damage_40x40", (int)currentDino.BiteDamage, string.Format("{0:F0}", nextDino.BiteDamage - currentDino.BiteDamage));
                    Parameters.Add(model);
                }

                if (nextDino.BiteRange - currentDino.BiteRange > 0)
                {
                    var model = new ParameterViewModel(_resourceFactory);
                    model.Update("Ui/Icons/icn_dino_bite_range_40x40", (int)currentDino.BiteRange, string.Format("{0:F0}", nextDino.BiteRange - currentDino.BiteRange));
                    Parameters.Add(model);
                }

                if (nextDino.MoveSpeed - currentDino.MoveSpeed > 0)
                {
                    var model = new ParameterViewModel(_resourceFactory);
                    model.Update("Ui/Icons/icn_dino_speed_40x40", (int)currentDino.MoveSpeed, string.Format("{0:F0}", nextDino.MoveSpeed - currentDino.MoveSpeed));
                    Parameters.Add(model);
                }

            }
            else
            {
                WeaponConfigData currentWeapon = (WeaponConfigData)_instance.Data;
                WeaponConfigData nextWeapon = (WeaponConfigData)currentWeapon.NextUpgrade;

                // Weapons follow the same rule for DPS and Damage: a row only when the next level
                // is higher.
                if (nextWeapon.DPS - currentWeapon.DPS > 0)
                {
                    var model = new ParameterViewModel(_resourceFactory);
                    model.Update("Ui/Icons/icn_dino_speed_40x40", currentWeapon.DPS, string.Format("{0:F0}", nextWeapon.DPS - currentWeapon.DPS));
                    Parameters.Add(model);
                }

                if (nextWeapon.Damage - currentWeapon.Damage > 0)
                {
                    var model = new ParameterViewModel(_resourceFactory);
                    model.Update("Ui/Icons/icn_dino_speed_40x40", (int)currentWeapon.Damage, string.Format("{0:F0}", nextWeapon.Damage - currentWeapon.Damage));
                    Parameters.Add(model);
                }
            }
        }
    }
}
