/*
 * Shows a damage-received flash. HitReceived resets the color to _enemyHitColor, and Update fades
 * its alpha toward zero. The GameObject is switched on when alpha rises above zero and off when
 * the fade ends.
 */
using UnityEngine;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.UI {
    [Binding]
    public class DamageReceivedVM : ViewModelMonoBehaviour, IDamageReceivedView
    {
        [Inject]
        private MatchParameters _matchParameters;
        
        [SerializeField]
        private Color _enemyHitColor = Color.white;
        
        [SerializeField]
        private float _hitDecoyTime = 0.5f;
        
        private bool _enemyHitVisible;
        private Color _enemyHitColorCurrent;

        bool EnemyHitActive
        {
            set
            {
                // Acts only when the flag really changes, so SetActive is not called on every
                // frame of a fade.
                if(this._enemyHitVisible != value)
                {
                    if(value)
                    {
                        gameObject.SetActive(true);
                    }
                    else
                    {
                        gameObject.SetActive(false);
                    }
    
                    this._enemyHitVisible = value;
                }
            }
        }
    
        [Binding]
        public Color EnemyHitEnemyHitColor
        {
            get { return _enemyHitColorCurrent; }
            set
            {
                _enemyHitColorCurrent = value;
                OnPropertyChanged();

                // When the fade reaches zero the object deactivates, which also stops Update until
                // the next HitReceived call reactivates it.
                if (_enemyHitColorCurrent.a > 0)
                {
                    EnemyHitActive = true;
                }
                else
                {
                    EnemyHitActive = false;
                }
            }
        }
        
        void Update()
        {
            // The step scales with the start alpha, so every flash lasts _hitDecoyTime seconds.
            // Example: alpha 0.8 with 0.5 s drops 1.6 per second and is gone in 0.5 s.
            float delta = (_enemyHitColor.a * Time.deltaTime / _hitDecoyTime);
        
            EnemyHitEnemyHitColor = new Color(_enemyHitColorCurrent.r, _enemyHitColorCurrent.g, _enemyHitColorCurrent.b, Mathf.Clamp01(_enemyHitColorCurrent.a - delta));        
        }

        public void HitReceived(byte enemyId)
        {
            // Each hit restarts the flash at full _enemyHitColor, even in the middle of a fade.
            EnemyHitEnemyHitColor = _enemyHitColor;
        }
    }
}
