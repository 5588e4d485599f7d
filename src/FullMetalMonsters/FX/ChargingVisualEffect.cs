/*
 * Charging effect that emits one instance from each instanced provider, keeps them while charging,
 * and grows their particle start size with the charge. A second play while instances are held is
 * ignored until StopInstanced clears the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FullMetalMonsters.FX
{
    public class ChargingVisualEffect : ComplexVisualEffect
    {
        [SerializeField] float _minChargeSize = 1f;
        [SerializeField] float _maxChargeSize = 3f;

        readonly List<EffectInstance> _currentEffects = new List<EffectInstance>();

        protected override void PlayInstanced(VisualEffectParams parameters) {
            if (_currentEffects.Count > 0) {
                return;
            }

            // An id of 0 gets a fresh one, so StopInstanced can later stop these instances by id.
            if (parameters.Id == 0) {
                parameters.Id = GetId();
            }

            foreach (var instancedProvider in _instancedProviders) {
                var effInstance = VisualEffectManager.Instance.GetProvider<InstancedVisualEffectProvider>(instancedProvider)
                                                     .Emit(parameters);
                _currentEffects.Add(effInstance);
            }
        }

        protected override void StopInstanced(uint id) {
            foreach (var instancedProvider in _instancedProviders) {
                  VisualEffectManager.Instance.GetProvider<InstancedVisualEffectProvider>(instancedProvider)
                                  .Stop(id);
            }
            _currentEffects.Clear();
        }

        public void SetChargePercentage(float percentage) {
            _currentEffects.ForEach(eff => {
                eff.GetWorldParticleSystems().ForEach(system => {
                    var main = system.main;
                    // Mathf.Lerp clamps the percentage to 0..1; with the defaults 1 and 3, a
                    // percentage of 0.5 gives size 2.
                    main.startSize = Mathf.Lerp(_minChargeSize, _maxChargeSize, percentage);
                });
            });
        }
    }
}
