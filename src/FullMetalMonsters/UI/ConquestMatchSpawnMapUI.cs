/*
 * View model for the conquest spawn map. On Start it makes the map area square and loads the
 * configured background sprite through the resource factory. It also exposes bindable map state
 * plus observable lists of player and beacon markers. Each bindable setter returns early on an
 * unchanged value before notifying.
 */
using System;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.UI
{
    [Binding]
    public class ConquestMatchSpawnMapUI : ViewModelMonoBehaviour
    {
        public event Action<int> OnBeaconClicked;

        [Inject]
        private IResourceFactory _resourceFactory;
        [Inject]
        private MatchParameters _matchParameters;

        [SerializeField]
        private RectTransform _updatableTransform;
        [SerializeField]
        private Component _mapImage;

        /// <summary>
        /// Bindings see the transparent sprite until a background is loaded.
        /// </summary>
        private Sprite _mapBackground = TransparencySprite.Sprite;
        private bool _mapEnabled;
        private Vector2 _deathPoint;
        private bool _deathSlotVisible;
        private Vector2 _cornerMin;
        private Vector2 _cornerMax;

        private void UpdateMapSize()
        {
            // Layout is forced first so rect.height is current. The width is then set equal to it
            // along the current anchors, so a height of 600 gives a 600 by 600 area.
            Canvas.ForceUpdateCanvases();
            
            float size = this._updatableTransform.rect.height;
            this._updatableTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size);
            
        }

        private void Start()
        {
            UpdateMapSize();

            // Set to the transparent sprite before the asynchronous load. The loaded sprite
            // replaces it on success, while a failure is logged and leaves it in place.
            MapBackground = TransparencySprite.Sprite;
            _resourceFactory.Load<Sprite>(_matchParameters.MapConfigData.MapBackgroundResource)
                .Then(sprite => MapBackground = sprite, Debug.LogException);
        }
        
        /// <summary>
        /// Measured from _mapImage's RectTransform on every read, so it follows layout changes.
        /// </summary>
        public Vector2 MapSize => new Vector2(_mapImage.GetComponent<RectTransform>().rect.width, _mapImage.GetComponent<RectTransform>().rect.height);

        [Binding]
        public Sprite MapBackground
        {
            get { return _mapBackground; }
            set
            {
                // Static object.Equals copes with either side being null.
                if (Equals(value, _mapBackground)) return;
                _mapBackground = value;
                OnPropertyChanged("MapBackground");
            }
        }

        [Binding]
        public bool MapEnabled
        {
            get { return _mapEnabled; }
            set
            {
                if (_mapEnabled == value) return;
                _mapEnabled = value;
                OnPropertyChanged("MapEnabled");
            }
        }

        /// <summary>
        /// Get-only lists built once, so views stay bound to the same instances; change markers by
        /// adding or removing items.
        /// </summary>
        [Binding]
        public ObservableList<PlayerMapMarkerVM> PlayerMarkers { get; } = new ObservableList<PlayerMapMarkerVM>();
        
        [Binding]
        public ObservableList<BeaconMapMarkerVM> BeaconMarkers { get; } = new ObservableList<BeaconMapMarkerVM>();

        [Binding]
        public Vector2 DeathPoint
        {
            get { return _deathPoint; }
            set
            {
                if (value.Equals(_deathPoint)) return;
                _deathPoint = value;
                OnPropertyChanged("DeathPoint");
            }
        }

        [Binding]
        public Vector2 CornerMin
        {
            get { return _cornerMin; }
            set
            {
                if (value.Equals(_cornerMin)) return;
                _cornerMin = value;
                OnPropertyChanged("CornerMin");
            }
        }
        [Binding]
        public Vector2 CornerMax
        {
            get { return _cornerMax; }
            set
            {
                if (value.Equals(_cornerMax)) return;
                _cornerMax = value;
                OnPropertyChanged("CornerMax");
            }
        }

        [Binding]
        public bool DeathSlotVisible
        {
            get { return _deathSlotVisible; }
            set
            {
                if (value == _deathSlotVisible) return;
                _deathSlotVisible = value;
                OnPropertyChanged("DeathSlotVisible");
            }
        }
    }
}
