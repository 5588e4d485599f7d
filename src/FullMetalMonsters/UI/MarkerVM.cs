/*
 * A pooled, data-bound screen marker for another unit, with bindable nickname, distance, lock
 * progress, HP, armor and shield bars, ally, target and stun flags and on-screen state. HP, armor
 * and shield each have a delayed companion value. A drop in the live value stamps _lastChangeTime
 * and leaves the delayed value where it was, while a rise moves the delayed value at once. Update
 * copies the live values into the delayed ones after 0.5 s without a stamp, giving a trailing
 * damage bar. SetPosition sizes the marker over an on-screen target, or pins it near the screen
 * edge with an arrow pointing toward an off-screen one.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.UI
{
    /// <summary>
    /// View model - MarkerView
    /// </summary>
    [Binding]
    public class MarkerVM : ViewModelMonoBehaviour, IMarkerVM
    {
        public class Pool : MemoryPool<MarkerVM> {}

        /// <summary>
        /// Ally forces both IsMarker and IsAlly on; any other type only clears IsAlly and leaves
        /// IsMarker as it was.
        /// </summary>
        public MarkerType MarkerType { set {
                if (value == MarkerType.Ally)
                {
                    IsMarker = true;
                    IsAlly = true;
                }
                else
                    IsAlly = false;
            } }

        [Inject]
        private ICameraController _cameraController;
        [Inject]
        private IMatch _match;

        private ConfigService _configService;

        /// <summary>
        /// Starts as a marker; IsTarget and the Ally marker type change it later.
        /// </summary>
        private bool _isMarker = true;
        private bool _isLocked;
        private float _lockProgress;
        private string _nickname = string.Empty;
        private string _distanceText;
        private float _hpPercentage;
        private float _shieldPercentage;
        private bool _isShieldEnabled;
        private bool _isAlly;
        private bool _isTarget;
        private bool _isStunned;
        
        private float _normalizedScale;
        
        /// <summary>
        /// Rotated toward off-screen targets, and reset to no rotation while the target is on
        /// screen.
        /// </summary>
        [SerializeField] private RectTransform _arrow;
        /// <summary>
        /// Pixel margin kept between an edge-pinned marker and the screen border.
        /// </summary>
        [SerializeField] private float _edgeBuffer = 10f;
        private SizeController _sizeController;

        /// <summary>
        /// SizeController is initialised with the config here, before SetPosition asks it for
        /// marker sizes.
        /// </summary>
        [Inject]
        private void Inject(ConfigService cfg, SizeController sizeController)
        {
            _configService = cfg;
            _sizeController = sizeController;
            _sizeController.Init(cfg);
        }

        private bool _isOnScreen;
        /// <summary>
        /// Locked
        /// </summary>
        [Binding]
        public bool LockEnabled
        {
            get => _isLocked;
            set
            {
                if (_isLocked == value)
                    return;

                _isLocked = value;
                OnPropertyChanged("LockEnabled");
            }
        }

        /// <summary>
        /// Ex: 150m
        /// </summary>
        [Binding]
        public string Distance
        {
            get
            {
                return _distanceText;
            }
            set
            {
                if (_distanceText == value)
                    return;

                _distanceText = value;
                OnPropertyChanged("Distance");
            }
        }

        /// <summary>
        /// 0 - 1
        /// </summary>
        [Binding]
        public float HPPercentage
        {
            get
            {
                return _hpPercentage;
            }
            set
            {
                // Exact comparison, unlike shield and lock progress, which ignore changes under
                // 0.01.
                if (_hpPercentage == value)
                    return;

                // Example: 0.8 to 0.5 stamps the time and leaves the delayed bar at 0.8 until
                // Update catches it up; 0.5 to 0.7 sets the delayed bar to 0.7 immediately.
                if (_hpPercentage > value)
                    _lastChangeTime = Time.time;
                else
                    DelayedHpPercentage = value;


                _hpPercentage = value;
                OnPropertyChanged(nameof(HPPercentage));
            }
        }

        [Binding]
        public bool IsHpEnabled
        {
            get => _isHpEnabled;
            set
            {
                if (value == _isHpEnabled)
                    return;

                _isHpEnabled = value;
                OnPropertyChanged(nameof(IsHpEnabled));
            }
        }

        [Binding]
        public bool IsArmorEnabled
        {
            get => _isArmorEnabled;
            set
            {
                if (value == _isArmorEnabled)
                    return;

                _isArmorEnabled = value;
                OnPropertyChanged(nameof(IsArmorEnabled));
            }
        }

        [Binding]
        public float ArmorPercentage
        {
            get => _armorPercentage;
            set
            {
                if (value.Equals(_armorPercentage))
                    return;

                // Same trailing scheme as HP, sharing the single _lastChangeTime, so a drop in any
                // bar postpones catch-up of all three.
                if (_armorPercentage > value)
                    _lastChangeTime = Time.time;
                else
                    DelayedArmorPercentage = value;

                _armorPercentage = value;
                OnPropertyChanged(nameof(ArmorPercentage));
            }
        }

        /// <summary>
        /// Nick name of player
        /// </summary>
        [Binding]
        public string Nickname
        {
            get
            {
                return _nickname;
            }
            set
            {
                if (_nickname == value)
                    return;

                _nickname = value;
                OnPropertyChanged(nameof(Nickname));
            }
        }

        /// <summary>
        /// If hasLock this property will be progress for lock
        /// 0 - 1
        /// </summary>
        [Binding]
        public float LockProgress
        {
            get
            {
                return _lockProgress;
            }
            set
            {
                // Steps smaller than 0.01 are ignored, e.g. 0.500 to 0.505 raises nothing.
                if (Mathf.Abs(_lockProgress - value) < 0.01f)
                    return;

                // Reaching zero switches the lock off; a near-zero value while the lock is already
                // off falls through both branches and is not stored.
                if (value <= Mathf.Epsilon && LockEnabled)
                {
                    LockEnabled = false;
                    _lockProgress = value;
                    OnPropertyChanged(nameof(LockProgress));
                }
                else if (value > Mathf.Epsilon)
                {
                    // Any positive progress turns the lock on before the new value is announced.
                    if (!LockEnabled)
                        LockEnabled = true;

                    _lockProgress = value;
                    OnPropertyChanged(nameof(LockProgress));
                }
            }
        }

        /// <summary>
        /// 0 - 1
        /// </summary>
        [Binding]
        public float ShieldPercentage
        {
            get
            {
                return _shieldPercentage;
            }
            set
            {
                // Same 0.01 tolerance as lock progress, so tiny shield changes neither store nor
                // stamp the time.
                if (Mathf.Abs(_shieldPercentage - value) < 0.01f)
                    return;

                if (_shieldPercentage > value)
                    _lastChangeTime = Time.time;
                else
                    DelayedShieldPercentage = value;

                _shieldPercentage = value;
                OnPropertyChanged(nameof(ShieldPercentage));
            }
        }

        [Binding]
        public float DelayedHpPercentage
        {
            get => _delayedHpPercentage;
            set
            {
                if (value.Equals(_delayedHpPercentage))
                    return;

                _delayedHpPercentage = value;
                OnPropertyChanged(nameof(DelayedHpPercentage));
            }
        }
        [Binding]
        public float  DelayedShieldPercentage
        {
            get => _delayedShieldPercentage;
            set
            {
                if (value.Equals(_delayedShieldPercentage))
                    return;

                _delayedShieldPercentage = value;
                OnPropertyChanged(nameof(DelayedShieldPercentage));
            }
        }

        [Binding]
        public float DelayedArmorPercentage
        {
            get => _delayedArmorPercentage;
            set
            {
                if (value.Equals(_delayedArmorPercentage))
                    return;

                _delayedArmorPercentage = value;
                OnPropertyChanged(nameof(DelayedArmorPercentage));
            }
        }

        /// <summary>
        /// Is shield enabled 
        /// </summary>
        [Binding]
        public bool IsShieldEnabled
        {
            get
            {
                return _isShieldEnabled;
            }
            set
            {
                if (value == _isShieldEnabled)
                    return;

                _isShieldEnabled = value;
                OnPropertyChanged(nameof(IsShieldEnabled));
            }
        }

        /// <summary>
        /// Is Marking enabled, for other it will be line to user position
        /// </summary>
        [Binding]
        public bool IsMarker
        {
            get
            {
                return _isMarker;
            }
            set
            {
                if (_isMarker == value)
                    return;

                _isMarker = value;
                OnPropertyChanged(nameof(IsMarker));
            }
        }

        /// <summary>
        /// Is Ally, for Allies will be Ally background
        /// </summary>
        [Binding]
        public bool IsAlly
        {
            get
            {
                return _isAlly;
            }
            set
            {
                if (value == _isAlly)
                    return;

                _isAlly = value;
                OnPropertyChanged(nameof(IsAlly));
            }
        }

        /// <summary>
        /// Is Target, means it is the target to aim
        /// </summary>
        [Binding]
        public bool IsTarget
        {
            get
            {
                return _isTarget;
            }
            set
            {
                if (value == _isTarget)
                    return;

                _isTarget = value;
                OnPropertyChanged(nameof(IsTarget));
                // Becoming the target turns marker mode off, and losing it turns it back on,
                // overriding what MarkerType set.
                IsMarker = !IsTarget;
            }
        }

        [Binding]
        public bool IsStunned
        {
            get => _isStunned;
            set
            {
                if (value == _isStunned)
                    return;
                _isStunned = value;
                OnPropertyChanged(nameof(IsStunned));
            }
        }

        [Binding]
        public bool IsOnScreen
        {
            get => _isOnScreen;
            set
            {
                if (value == _isOnScreen)
                    return;

                _isOnScreen = value;
                OnPropertyChanged(nameof(IsOnScreen));
            }
        }

        /// <summary>
        /// Set health, should be from 0 to 1
        /// if is -1 will be hided
        /// </summary>
        public void SetHp(float percentage, bool asArmor)
        {
            HPPercentage = percentage;
            // A negative percentage hides the bar but is still stored in HPPercentage.
            IsHpEnabled = percentage >= 0;
            HpAsArmor = asArmor;
        }

        public void SetArmor(float percentage)
        {
            ArmorPercentage = percentage;
            // Negative hides the armor bar, as with HP.
            IsArmorEnabled = percentage >= 0;
        }


        private int _distanceCache;
        private float _delayedHpPercentage;
        private float _delayedShieldPercentage;
        /// <summary>
        /// Time of the last drop in any bar; Update compares it with Time.time to decide when
        /// delayed bars catch up.
        /// </summary>
        private float _lastChangeTime;

        /// <summary>
        /// set value from 1 - 0;
        /// If is not in camera, set to -1
        /// </summary>
        public void SetShield(float percentage)
        {
            ShieldPercentage = percentage;
            // Negative hides the shield bar, matching the HP and armor setters.
            IsShieldEnabled = percentage >= 0;
        }

        public void SetStatusEffects(bool isStunned)
        {
            IsStunned = isStunned;
        }

        /// <summary>
        /// Reset value when you try to recycle this model to pool 
        /// </summary>
        public void Reset()
        {
            // Only deactivates the object; bound values stay as set until the next setters run.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Set position view in world
        /// </summary>
        /// <param name="position">position to set</param>

        public void SetPosition(Vector3 position, float height)
        {
            var cam = _cameraController.GetCamera();
            var screenPoint = cam.WorldToScreenPoint(position);

            // Same on-screen test as the weapon HUD: inside the screen bounds and in front of the
            // camera.
            if (screenPoint.x > 0 && screenPoint.x < Screen.width && screenPoint.y > 0 && screenPoint.y < Screen.height && screenPoint.z > 0)
            {
                IsOnScreen = true;
                // The marker is square, with its side taken from SizeController for this camera
                // and world position.
                var c = _sizeController.CalculateScreenSize(cam, position);
                var size = new Vector2(c, c);
                ((RectTransform)transform).sizeDelta = size;
                // Reactivates the marker, which Reset may have deactivated.
                gameObject.SetActive(true);
                transform.localRotation = Quaternion.identity;
                _arrow.localRotation = Quaternion.identity;
            }
            else
            {
                IsOnScreen = false;
                // Target and camera are flattened onto the ground plane so only horizontal
                // direction decides where the marker sits.
                var targetPosition = new Vector3(position.x, 0, position.z);
                var camPosition = cam.transform.position;
                camPosition.y = 0;
                var camForward = cam.transform.forward;
                camForward.y = 0;
                camForward.Normalize();
                
                var worldDir = (targetPosition - camPosition).normalized;

                // Negated so a target to the camera's right gives a negative angle, which as a Z
                // rotation turns screen up toward the right, e.g. 90 degrees right gives -90.
                var angle = -Vector3.SignedAngle(camForward, worldDir, Vector3.up);
                
                // Angles within 45 degrees of straight ahead are pushed out to plus or minus 45,
                // e.g. -20 becomes -45 and 0 becomes 45, so off-screen markers never sit in the
                // top centre wedge.
                if (angle < 0 && angle > -45)
                    angle = -45f;
                if (angle >= 0 && angle < 45)
                    angle = 45;
                
                // The rotated up vector, scaled to length 2 and offset by the viewport centre,
                // lands outside the viewport, e.g. -90 gives (2.5, 0.5). The clamp below then
                // pulls it onto the right edge at mid height.
                var pivotPoint = Quaternion.Euler(0, 0, angle) * Vector3.up;
                pivotPoint = pivotPoint.normalized * 2;
                pivotPoint += new Vector3(0.5f, 0.5f, 0);
                pivotPoint = cam.ViewportToScreenPoint(pivotPoint);

                // Keeps the marker _edgeBuffer pixels inside each screen border.
                pivotPoint.x =Mathf.Clamp(pivotPoint.x, _edgeBuffer, Screen.width - _edgeBuffer);
                pivotPoint.y =Mathf.Clamp(pivotPoint.y, _edgeBuffer, Screen.height - _edgeBuffer);
                
                screenPoint = pivotPoint;
                
                _arrow.localRotation = Quaternion.Euler(0, 0, angle);
            }
            
            // Same centre-relative, parent-scaled conversion as the weapon HUD, applied to the
            // real or edge-pinned screen point.
            transform.localPosition = new Vector3((screenPoint.x - Screen.width/2f)/transform.parent.lossyScale.x, (screenPoint.y - Screen.height/2f)/transform.parent.lossyScale.y, 0);
        }

        /// <summary>
        /// Set distance number
        /// </summary>
        public void SetDistance(float dist)
        {
            // Floored to whole metres and reformatted only when that integer changes, e.g. 149.7
            // shows "149m". The cache starts at 0, so distances below 1 on the first call leave
            // Distance unset.
            int intDist = Mathf.FloorToInt(dist);
            if(_distanceCache != intDist)
            {
                _distanceCache = intDist;
                Distance = $"{_distanceCache}m";
            }
        }

        [Binding]
        public bool HpAsArmor
        {
            get => _hpAsArmor;
            set
            {
                if (value == _hpAsArmor)
                    return;

                _hpAsArmor = value;
                OnPropertyChanged(nameof(HpAsArmor));
            }
        }

        private bool _isHpEnabled;
        private bool _isArmorEnabled;
        private float _armorPercentage;
        private float _delayedArmorPercentage;
        private bool _hpAsArmor;

        /// <summary>
        /// Runs every frame; because ResetDelayed restamps the time, catch-up happens at most once
        /// per 0.5 s.
        /// </summary>
        private void Update()
        {
            if (Time.time - _lastChangeTime >= 0.5f) 
                ResetDelayed();
        }

        public void ResetDelayed()
        {
            // Stops any coroutine running on this behaviour before the delayed bars are snapped to
            // the live values.
            StopAllCoroutines();
            DelayedHpPercentage = HPPercentage;
            DelayedShieldPercentage = ShieldPercentage;
            DelayedArmorPercentage = ArmorPercentage;
            _lastChangeTime = Time.time;
        }
    }
}
