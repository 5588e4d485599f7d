using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace FullMetalMonsters.Meta
{
    /// <summary>
    /// Marks a UI element that tutorials point at. Its navigation entries tell which screen or
    /// element pressing it leads to, from which screen.
    /// </summary>
    public class TutorialElement : MonoBehaviour, IPointerDownHandler
    {
        public enum ElementType
        {
            Back,
            WeaponViewScreen,
            WeaponBuyButton,
            EquipButton,
            FlyingDinoCard,
            FlyingAbility,
            ToBattle,
            FireButton
        }

        /// <summary>
        /// The side of the element the arrow points from.
        /// </summary>
        public enum ArrowAttachType
        {
            Top,
            Bottom,
            Left,
            Right
        }

        [Serializable]
        public class NavigationInfo
        {
            public PredefinedConstants.ScreenId SourceScreen;
            public PredefinedConstants.ScreenId TargetScreen;
            /// <summary>
            /// The element id on the target screen, empty for the screen itself.
            /// </summary>
            public string TargetInfo;

            /// <summary>
            /// The target as "screen=Id" or "screen=Id:element=TargetInfo".
            /// </summary>
            public string Address => string.IsNullOrEmpty(TargetInfo)
                ? $"screen={TargetScreen}"
                : $"screen={TargetScreen}:element={TargetInfo}";
        }

        [SerializeField] private ElementType _elementType;
        [SerializeField] private ArrowAttachType _arrowAttachType;
        [SerializeField] private Transform _arrowAttachPoint;
        [SerializeField] private List<NavigationInfo> _navigation = new List<NavigationInfo>();

        public ElementType TutorialElementType => _elementType;

        public List<NavigationInfo> Navigation => _navigation;

        /// <summary>
        /// Set once the element is pressed; cleared when it is hidden.
        /// </summary>
        public bool Pressed { get; private set; }

        /// <summary>
        /// Places the arrow on the attach point (the element itself if none) and turns it about Z
        /// to point at the element from the attach side.
        /// </summary>
        public void AttachArrow(Transform arrow)
        {
            arrow.position = (_arrowAttachPoint != null ? _arrowAttachPoint : transform).position;
            float angle;
            switch (_arrowAttachType)
            {
                case ArrowAttachType.Top:
                    angle = 180;
                    break;
                case ArrowAttachType.Left:
                    angle = -90;
                    break;
                case ArrowAttachType.Right:
                    angle = 90;
                    break;
                default:
                    angle = 0;
                    break;
            }

            arrow.rotation = Quaternion.Euler(0, 0, angle);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            Pressed = true;
        }

        private void OnDisable()
        {
            Pressed = false;
        }
    }
}
