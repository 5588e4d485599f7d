/*
 * Holds the tutorial overlay's state as bindable properties. Setters only store values, so a
 * caller sets several properties and then calls ApplyChanges to push them to the view together.
 * The skip button's binding calls SkipStep, which passes the press on to any OnSkipStep
 * subscribers.
 */
using System;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityWeld.Binding;

namespace FullMetalMonsters.Meta
{
    /// <summary>
    /// The tutorial overlay: top panel text, pointing arrow, preloader and skip button. Setting a
    /// value only stores it; ApplyChanges sends all of them to the view at once.
    /// </summary>
    [Binding]
    public class TutorialHUD : ViewModelMonoBehaviour
    {
        /// <summary>
        /// The top panel text to show; StringFormatArg1 and 2 fill its placeholders.
        /// </summary>
        public enum TopPanelState
        {
            Welcome,
            LookAround,
            LookAroundNicelyDone,
            MoveToPoint,
            MoveToPointNicelyDone,
            ShootAtTarget,
            ShootAtTargetNicelyDone,
            MoveToTargetAndBite,
            MoveToTargetAndBiteNicelyDone,
            SpawnOtherDino,
            SpawnOtherDinoNicelyDone,
            StartFlying,
            StartFlyingNicelyDone,
            FlyToLocation,
            FlyToLocationNicelyDone,
            SpawnBurstDino,
            SpawnBurstDinoNicelyDone,
            ShotDinoFromBurst,
            Completed,
            PlayMatch,
            BuyPilot,
            BuyWeaponGoToEquipScreen,
            BuyWeapon,
            BuyWeaponEquip,
            UpgradeDino,
            SkipDinoUpgrade,
            UpgradeWeapon,
            SkipWeaponUpgrade,
            SkipWeaponUpgradeNicelyDone
        }

        /// <summary>
        /// Set in the inspector. Being a Transform, it is the kind of object
        /// TutorialElement.AttachArrow positions and rotates.
        /// </summary>
        [SerializeField] private Transform _arrowTransform;

        /// <summary>
        /// Raised only from SkipStep. If nothing is subscribed, pressing skip does nothing.
        /// </summary>
        public event Action OnSkipStep;

        public Transform ArrowTransform => _arrowTransform;

        /// <summary>
        /// Plain auto-properties raise no change event, so the view keeps showing the old value
        /// until ApplyChanges runs.
        /// </summary>
        [Binding]
        public TopPanelState PanelState { get; set; }

        [Binding]
        public string StringFormatArg1 { get; set; }

        [Binding]
        public string StringFormatArg2 { get; set; }

        [Binding]
        public bool ShowMenuTutorial { get; set; }

        [Binding]
        public bool ShowTutorialArrow { get; set; }

        [Binding]
        public bool ShowPreloader { get; set; }

        [Binding]
        public bool ShowGameplayHUD { get; set; }

        /// <summary>
        /// SkipStep never reads this flag, so it limits skipping only through what the view binds
        /// to it.
        /// </summary>
        [Binding]
        public bool IsStepCanBeSkipped { get; set; }

        /// <summary>
        /// Call this once after a batch of property sets.
        /// </summary>
        public void ApplyChanges()
        {
            this.AllProperiesChange();
        }

        [Binding]
        public void SkipStep()
        {
            OnSkipStep?.Invoke();
        }
    }
}
