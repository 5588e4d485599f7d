/*
 * Test driver that replays a ComplexVisualEffect between two transforms: one coroutine plays it
 * every TimeToLive seconds, and another pushes the same parameters to the live instance every
 * _effectChangeTime seconds.
 */
using System.Collections;
using UnityEngine;

namespace FullMetalMonsters.FX
{
    public class BeamEffectTest : MonoBehaviour
    {
        public Transform _effectStart;
        public Transform _effectEnd;
        public float TimeToLive;
        public float _effectChangeTime = 0.2f;
        
        public float _nextChangeTime;

        public ComplexVisualEffect VE;
        VisualEffectParams _effectParams;
        EffectInstance _effInstance;
        
        void Start() {
            // Positions are read once here, so moving the transforms afterwards does not move the
            // beam; the parameters' own lifetime is fixed at 5 whatever the TimeToLive field
            // holds.
            _effectParams = new VisualEffectParams() {
                TimeToLive = 5,
                Position = _effectStart.position,
                DestinationPosition = _effectEnd.position
            };
            StartCoroutine(Updates());
            StartCoroutine(EffectChange());
        }

        IEnumerator Updates() {
            while (true) {
                VE.Play(_effectParams);
                yield return new WaitForSeconds(TimeToLive);
            }
        }
        
        IEnumerator EffectChange() {
            while (true) {
                yield return new WaitForSeconds(_effectChangeTime);
                var effInstance = VE.GetInstances(_effectParams.Id);
                if (effInstance != null)
                {
                    effInstance.UpdateEffect(_effectParams);
                }
            }
        }
    }
}
