/*
 * Drives the crosshair overlay. Targeting flags and lock progress pass straight to bindings, while
 * the hit, bite and kill indicators each flash and fade. Turning an indicator flag on restarts its
 * color at _enemyHitColor. Update then lowers that color's alpha each frame by deltaTime divided
 * by its decay time, and switches the flag off once alpha reaches zero.
 */
using System;
using FullMetalMonsters.Core;
using UnityEngine;
using UnityWeld.Binding;

namespace FullMetalMonsters.UI {
        [Binding]
        public class CrosshairVM : ViewModelMonoBehaviour, ICrosshairView
        {
            public Transform Transform => this.transform;

            public bool CrosshairEnabled
            {
                get { return _crosshairEnabled; }
                set
                {
                    _crosshairEnabled = value;
                    // Toggles the GameObject too. While it is inactive Update is not called, so
                    // running fades pause until the crosshair is shown again.
                    gameObject.SetActive(value);
                }
            }

            [SerializeField]
            private float _hitDecoyTime = 0.5f;
            [SerializeField]
            private float _biteDecoyTime = 0.5f;
            [SerializeField]
            private float _killDecoyTime = 0.5f;
            
            /// <summary>
            /// Start color for all three flashes. Its alpha sets how bright they begin and, with
            /// the decay times, how long they last. At alpha 0, a flag set true is turned off on
            /// the next Update.
            /// </summary>
            [SerializeField] private Color _enemyHitColor;

            private Color _enemyHitColorCurrent;
            private bool _enemyHitVisible;
            private bool _enemyTargeted;
            private float _enemyTargetLockedProgress;
            private bool _enemyTargetLocked;
            private bool _crosshairEnabled;
            private bool _targetOutOfRange;
            private Color _enemyBiteColor;
            private bool _enemyBiteVisible;
            private bool _enemyDeadActive;
            private Color _enemyDeadEnemyHitColor;

            [Binding]
            public Color EnemyBiteColor
            {
                get { return _enemyBiteColor; }
                set
                {
                    if (value.Equals(_enemyBiteColor)) return;
                    _enemyBiteColor = value;
                    OnPropertyChanged();
                    // EnemyBiteAlpha is derived from this color, so bindings are told it changed
                    // too.
                    OnPropertyChanged("EnemyBiteAlpha");
                }
            }
            
            [Binding]
            public float EnemyBiteAlpha {
                // Read-only; it changes only through EnemyBiteColor.
                get { return _enemyBiteColor.a; }
            }
            
            [Binding]
            public bool EnemyBiteVisible
            {
                get { return _enemyBiteVisible; }
                set
                {
                    // Only turning the flag on resets the color; turning it off leaves any fade
                    // already under way running.
                    if(value)
                        EnemyBiteColor = _enemyHitColor;

                    _enemyBiteVisible = value;
                    OnPropertyChanged();
                }
            }
        
            [Binding]
            public Color EnemyHitEnemyHitColor
            {
                get { return _enemyHitColorCurrent; }
                set
                {
                    // There is no equality check, so each frame of a fade notifies bindings.
                    _enemyHitColorCurrent = value;
                    OnPropertyChanged();
                }
            }

            [Binding]
            public bool EnemyDeadActive
            {
                get { return _enemyDeadActive; }
                set
                {
                    // Same pattern as the bite flag: turning it on restarts the kill flash at
                    // _enemyHitColor, and turning it off leaves the color alone.
                    if(value)
                        EnemyDeadEnemyHitColor = _enemyHitColor;
                        
                    _enemyDeadActive = value;
                    OnPropertyChanged();
                }
            }

            [Binding]
            public Color EnemyDeadEnemyHitColor
            {
                get { return _enemyDeadEnemyHitColor; }
                set
                {
                    if (value.Equals(_enemyDeadEnemyHitColor)) return;
                    _enemyDeadEnemyHitColor = value;
                    OnPropertyChanged();
                }
            }

            [Binding]
            public bool EnemyHitActive
            {
                get { return _enemyHitVisible; }
                set
                {
                    if(value)
                        EnemyHitEnemyHitColor = _enemyHitColor;

                    _enemyHitVisible = value;
                    OnPropertyChanged();
                }
            }

            [Binding]
            public bool EnemyTargeted
            {
                get { return _enemyTargeted; }
                // The targeting values notify on every set, with no equality check.
                set
                {
                    _enemyTargeted = value;
                    OnPropertyChanged();
                }
            }

            [Binding]
            public bool EnemyTargetLocked
            {
                get { return _enemyTargetLocked; }
                set
                {
                    _enemyTargetLocked = value;
                    OnPropertyChanged();
                }
            }

            [Binding]
            public float EnemyTargetLockedProgress
            {
                get { return _enemyTargetLockedProgress; }
                set
                {
                    _enemyTargetLockedProgress = value;
                    OnPropertyChanged();
                }
            }
            
            [Binding]
            public bool TargetOutOfRange
            {
                get { return _targetOutOfRange; }
                set
                {
                    _targetOutOfRange = value;
                    OnPropertyChanged();
                }
            }

            void Update()
            {
                if (_enemyHitColorCurrent.a > 0)
                {
                    // Example: with alpha 1, _hitDecoyTime 0.5 and 60 fps, each frame takes off
                    // about 0.033, so the flash is gone in about 30 frames. Clamp01 stops alpha at
                    // exactly 0, which ends this branch.
                    EnemyHitEnemyHitColor = new Color(_enemyHitColorCurrent.r, _enemyHitColorCurrent.g, _enemyHitColorCurrent.b, Mathf.Clamp01(_enemyHitColorCurrent.a - Time.deltaTime / _hitDecoyTime));
                }
                
                if (_enemyBiteColor.a > 0)
                {
                    EnemyBiteColor = new Color(_enemyBiteColor.r, _enemyBiteColor .g, _enemyBiteColor .b, Mathf.Clamp01(_enemyBiteColor .a - Time.deltaTime / _biteDecoyTime));
                }

                if (_enemyDeadEnemyHitColor.a > 0)
                {
                    EnemyDeadEnemyHitColor = new Color(_enemyDeadEnemyHitColor.r, _enemyDeadEnemyHitColor.g, _enemyDeadEnemyHitColor.b, Mathf.Clamp01(_enemyDeadEnemyHitColor.a - Time.deltaTime / _killDecoyTime));
                }

                // Checked after the fade steps, so a flag goes off in the same frame its alpha
                // reaches zero. Setting it false does not touch the color, so the flash is not
                // restarted.
                if (_enemyHitColorCurrent.a <= 0 && EnemyHitActive)
                {
                    EnemyHitActive = false;
                }
                
                if (_enemyBiteColor.a <= 0 && EnemyBiteVisible)
                {
                    EnemyBiteVisible = false;
                }

                if (_enemyDeadEnemyHitColor.a <= 0 && EnemyDeadActive)
                {
                    EnemyDeadActive = false;
                }
            }
        }
}
