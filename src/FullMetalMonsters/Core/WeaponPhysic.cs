/*
 * Serves as the physical model of a weapon: it exposes its root, turret and shooting dummy
 * transforms to the weapon logic. AttachToSlot places it under a slot with an identity local
 * transform and adds a platform stabilizer. The stabilizer is an aimer that copies a sync target's
 * rotation on the platforms update queue. Detach disposes that stabilizer and hides the object, so
 * the object can be attached again later. Dispose releases whatever the composite still holds and
 * destroys the game object. The factory creates instances from a prefab resource named by id.
 */
using System;
using Zenject;
using UnityEngine;

namespace FullMetalMonsters.Core
{
    public class WeaponPhysic : MonoBehaviour, IWeaponModel
    {
        [Inject] private SimulationUpdateService _updateService;

        [SerializeField]
        public Transform _turret;
        [SerializeField]
        public Transform _shootingDummy;

        private Aimer _platformStabilizer;
        private readonly CompositeDisposable _disposable = new CompositeDisposable();

        #region IWeaponModel

        public Transform Root => transform;
        public Transform Tower => _turret;
        public Transform ShootingDummy => _shootingDummy;

        #endregion

        #region Zenject injection

        public void AttachToSlot(Transform root, Transform weaponPlatformSyncTarget)
        {
            // A turn rate of float.MaxValue means the platform follows its sync target without
            // easing.
            _platformStabilizer = new Aimer(_updateService)
            {
                Root = root,
                TurnRate = float.MaxValue   // for snapping like gear
            };
            _platformStabilizer.SetUpdateQueue((int)UpdateQueues.Platforms);
            _platformStabilizer.InheritTransformRotation(weaponPlatformSyncTarget);
            // The composite holds the stabilizer so Dispose releases it if the weapon is destroyed
            // while still attached.
            _disposable.Add(_platformStabilizer);

            gameObject.SetActive(true);
            // Passing false keeps the local values, which are then set to identity so the weapon
            // sits exactly on the slot root.
            this.transform.SetParent(root, false);
            this.transform.localPosition    = Vector3.zero;
            this.transform.localRotation    = Quaternion.identity;
            this.transform.localScale       = Vector3.one;
        }

        public void Detach()
        {
            if (_platformStabilizer != null)
            {
                // The stabilizer is taken out of the composite before it is disposed, so a later
                // Dispose does not release it a second time.
                _disposable.Remove(_platformStabilizer);
                _platformStabilizer.Dispose();
                _platformStabilizer = null;
            }            
            this.transform.SetParent(null, false);
            gameObject.SetActive(false);
        }

        public class Factory : PlaceholderFactory<string, WeaponPhysic>
        {
            private readonly DiContainer _diContainer;   

            public Factory(DiContainer diContainer)
            {
                _diContainer = diContainer;
            }

            public override WeaponPhysic Create(string id)
            {
                // The id is used as the resource path of the prefab to instantiate.
                var view = _diContainer.InstantiatePrefabResourceForComponent<WeaponPhysic>(id);
                _diContainer.Inject(view);
                return view;
            }
        }

        #endregion

        #region Dispose

        public void Dispose()
        {
            // The composite is disposed before the game object is destroyed, so a stabilizer that
            // is still attached stops along with the object.
            _disposable.Dispose();
            UnityEngine.Object.Destroy(gameObject);
        }

        #endregion
    }
}
