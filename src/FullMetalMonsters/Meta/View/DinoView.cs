/*
 * Presents one dino as a display model for the meta screens. Set discards any previously spawned
 * model, spawns a player actor for the new dino at the view point through the given spawner, and
 * makes its rigidbody kinematic. While a model exists, Update sets its PlayerView to grounded
 * every frame. CameraPoint picks one of four serialized camera transforms by the dino's size, and
 * OnDestroy destroys the spawned object with this component.
 */
using System;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Store;
using UnityEngine;

namespace FullMetalMonsters.Meta.View
{
    internal class DinoView: MonoBehaviour
    {
        [SerializeField]
        private Transform _viewPoint;
        [SerializeField]
        private Transform _smallCamera;
        [SerializeField]
        private Transform _mediumCamera;
        [SerializeField]
        private Transform _bigCamera;
        [SerializeField]
        private Transform _giantCamera;
        private DinoInstance _dino;
        private GameObject _spawnedView;
        
        /// <summary>
        /// Falls back to the small camera when no dino is set; a DinoSize value other than the four
        /// handled ones throws ArgumentOutOfRangeException.
        /// </summary>
        public Transform CameraPoint
        {
            get
            {
                if (_dino == null)
                {
                    return _smallCamera;
                }
                
                switch (_dino.GetData().Size)
                {
                    case DinoSize.Small:
                        return _smallCamera;
                    case DinoSize.Medium:
                        return _mediumCamera;
                    case DinoSize.Big:
                        return _bigCamera;
                    case DinoSize.Giant:
                        return _giantCamera;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
        public Transform ViewPoint => _viewPoint;
        public DinoInstance Instance => _dino;
        
        /// <summary>
        /// The old model is removed before the new dino is stored, so passing null leaves the view
        /// empty and CameraPoint returns the small camera.
        /// </summary>
        public void Set(DinoInstance dino, IActorSpawner actorSpawner)
        {
            if (_spawnedView != null)
            {
                _spawnedView.GetComponent<Player>().SafeDestroy();
                _spawnedView = null;
            }
            
            _dino = dino;
            
            if (dino == null)
            {
                return;
            }
            
            _spawnedView = actorSpawner.SpawnPlayer(dino, ViewPoint.position, ViewPoint.rotation).gameObject;
            // A kinematic rigidbody is not moved by physics forces such as gravity, so the model
            // stays where it was placed.
            _spawnedView.GetComponent<Rigidbody>().isKinematic = true;
        }

        private void Update()
        {
            if (_spawnedView == null)
            {
                return;
            }
            
            // The PlayerView is looked up in the children every frame; if none is found, nothing
            // is changed.
            var value = _spawnedView.GetComponentInChildren<PlayerView>();

            if (value != null)
            {
                value.IsGrounded = true;
            }
        }

        private void OnDestroy()
        {
            if (_spawnedView != null)
            {
                // Unlike Set, this destroys the object directly instead of calling SafeDestroy on
                // its Player component.
                Destroy(_spawnedView);
            }
        }
    }
}
