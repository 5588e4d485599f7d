/*
 * Plays one effect through two kinds of pooled providers fetched from VisualEffectManager: prefab
 * copies run by InstancedVisualEffectProvider and single particles emitted by
 * EmittableVisualEffectProvider. Play first writes this effect's burst multiplier and tint into
 * the caller's parameter object. It then runs the instanced path, which may assign the id, and
 * after it the emittable path, which records that id against each emitted particle when links are
 * held. Stop, UpdateParams and GetInstances later use the id to reach the same instances and
 * particles.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FullMetalMonsters.FX
{
    public class ComplexVisualEffect : VisualEffect
    {
        [SerializeField]
        private float _burstParticlesCountMultiplier = 1f;

        /// <summary>
        /// Multiplied into the caller's color for this effect only; white leaves it unchanged.
        /// </summary>
        [SerializeField]
        private Color _colorOverride = Color.white;

        /// <summary>
        /// Links an effect id (Key) to the particle seed returned by an emittable provider (Value),
        /// one entry per emittable provider per held play, so an id can appear several times.
        /// </summary>
        protected List<KeyValuePair<uint, uint>> _particles = new List<KeyValuePair<uint, uint>>();

        [SerializeField]
        protected List<EffectInstance> _instancedProviders = new List<EffectInstance>();

        [SerializeField]
        protected List<ParticleSystem> _emittableProviders = new List<ParticleSystem>();

        protected virtual void PlayEmittable(VisualEffectParams parameters)
        {
            // When attached, position and direction come from the transform at emit time,
            // overwriting the caller's values.
            if (parameters.TransformToAttach != null)
            {
                parameters.Position = parameters.TransformToAttach.position;
                parameters.Direction = parameters.TransformToAttach.forward;
            }

            for (int i = 0; i < _emittableProviders.Count; i++)
            {
                uint id = VisualEffectManager.Instance.GetProvider<EmittableVisualEffectProvider>(_emittableProviders[i]).Play(parameters);

                if (parameters.HoldLinks)
                {
                    // Only held links are recorded; other particles live out their lifetime
                    // untracked.
                    _particles.Add(new KeyValuePair<uint, uint>(parameters.Id, id));
                }
            }
        }

        /// <summary>
        /// Every link with this key is released on each emittable provider; the removal waits until
        /// after the scan so the indices stay valid during it.
        /// </summary>
        protected virtual void StopEmittable(uint id)
        {
            bool found = false;

            for (int i = 0; i < _particles.Count; i++)
            {
                if (_particles[i].Key == id)
                {
                    found = true;

                    for (int j = 0; j < _emittableProviders.Count; j++)
                    {
                        VisualEffectManager.Instance.GetProvider<EmittableVisualEffectProvider>(_emittableProviders[j]).ReleaseParticle(_particles[i].Value);
                    }
                }
            }

            if (found)
            {
                _particles.RemoveAll(p => p.Key == id);
            }
        }

        /// <summary>
        /// Forwards a new velocity to each linked particle; ids with no held links change nothing.
        /// </summary>
        public void UpdateParams(VisualEffectParams parameters)
        {
            for (int i = 0; i < _particles.Count; i++)
            {
                if (_particles[i].Key == parameters.Id)
                {
                    for (int j = 0; j < _emittableProviders.Count; j++)
                    {
                        VisualEffectManager.Instance.GetProvider<EmittableVisualEffectProvider>(_emittableProviders[j]).SetParticleVelocity(_particles[i].Value, parameters.Velocity);
                    }
                }
            }
        }

        protected virtual void PlayInstanced(VisualEffectParams parameters)
        {
            // Id 0 means unassigned; Play runs this before PlayEmittable, so the id chosen here is
            // the key the emittable links are stored under.
            if (parameters.Id == 0)
            {
                parameters.Id = GetId();
            }

            foreach (EffectInstance e in _instancedProviders)
            {
                EffectInstance inst = VisualEffectManager.Instance.GetProvider<InstancedVisualEffectProvider>(e).Emit(parameters);

                // Emit returns null at the provider's cache limit, so that provider is skipped.
                if (inst != null)
                {
                    if (parameters.TransformToAttach != null)
                    {
                        inst.transform.SetParent(parameters.TransformToAttach, false);
                        inst.transform.localPosition = Vector3.zero;
                        inst.transform.localRotation = Quaternion.identity;
                    }
                }
            }
        }

        protected virtual void StopInstanced(uint id)
        {
            foreach (EffectInstance e in _instancedProviders)
            {
                VisualEffectManager.Instance.GetProvider<InstancedVisualEffectProvider>(e).Stop(id);
            }
        }

        public override void Play(VisualEffectParams parameters)
        {
            parameters.BurstParticlesCountMultiplier = _burstParticlesCountMultiplier;
            // Only the color is put back afterwards; the burst multiplier stays on the caller's
            // object.
            Color origColor = parameters.Color;
            parameters.Color *= _colorOverride;

            PlayInstanced(parameters);
            PlayEmittable(parameters);

            parameters.Color = origColor;
        }

        public override void Stop(uint id)
        {
            StopInstanced(id);
            StopEmittable(id);
        }

        public override EffectInstance GetInstances(uint id)
        {
            // Only the first instanced provider is asked, so with none the result is null.
            if (_instancedProviders.Count > 0)
            {
                return VisualEffectManager.Instance.GetProvider<InstancedVisualEffectProvider>(_instancedProviders[0]).GetInstance(id);
            }

            return null;
        }

        public override void Reserve(int count)
        {
            // Only instanced providers are pre-filled; emittable providers are not reserved.
            foreach (EffectInstance e in _instancedProviders)
            {
                VisualEffectManager.Instance.GetProvider<InstancedVisualEffectProvider>(e).Reserve(count);
            }
        }
    }
}
