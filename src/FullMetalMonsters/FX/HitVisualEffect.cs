/*
 * Replaces the emittable step of a complex effect with a randomised hit burst. It plays only with
 * probability _playProbability and only when the hit point lies inside the main camera's view,
 * then emits the normal particles, several sparks per spark provider and one debris piece per
 * debris provider. Directions are jittered per axis around the original. No links are recorded
 * here and the attach transform is not read.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FullMetalMonsters.FX
{
    public class HitVisualEffect : ComplexVisualEffect
    {
        [SerializeField]
        private float _playProbability = 0.5f;

        [SerializeField]
        private float _randomParticlesDispersion = 0.5f;

        [SerializeField]
        private float _sparkSpeed = 30f;

        [SerializeField]
        private float _sparkCount = 5f;

        [SerializeField]
        private List<ParticleSystem> _sparkProviders;

        [SerializeField]
        private List<ParticleSystem> _debrisProviders;

        protected override void PlayEmittable(VisualEffectParams parameters)
        {
            // Random.value is in 0..1, so 0.5 makes about half of hits emit nothing; no main
            // camera means no emission.
            if (Random.value > _playProbability || Camera.main == null)
            {
                return;
            }

            Vector3 posInViewport = Camera.main.WorldToViewportPoint(parameters.Position);

            // Viewport x and y must be in 0..1, and z, the distance in front of the camera,
            // between the clip planes.
            if (posInViewport.x < 0 || posInViewport.x > 1 || posInViewport.y < 0 || posInViewport.y > 1 || posInViewport.z < Camera.main.nearClipPlane || posInViewport.z > Camera.main.farClipPlane)
            {
                return;
            }

            // Original direction kept here, since parameters.Direction is overwritten for every
            // spark and debris piece.
            Vector3 dir = parameters.Direction;

            foreach (ParticleSystem ps in _emittableProviders)
            {
                VisualEffectManager.Instance.GetProvider<EmittableVisualEffectProvider>(ps).Play(parameters);
            }

            foreach (ParticleSystem ps in _sparkProviders)
            {
                // _sparkCount is a float, so 5 gives five sparks and 5.5 gives six.
                for (int i = 0; i < _sparkCount; i++)
                {
                    // Each axis shifts by up to half the dispersion either way: 0.5 gives offsets
                    // from -0.25 to 0.25.
                    parameters.Direction = new Vector3(dir.x + Random.value * _randomParticlesDispersion - _randomParticlesDispersion * 0.5f,
                        dir.y + Random.value * _randomParticlesDispersion - _randomParticlesDispersion * 0.5f,
                        dir.z + Random.value * _randomParticlesDispersion - _randomParticlesDispersion * 0.5f);

                    // Random speed from zero to _sparkSpeed along the jittered direction.
                    parameters.Velocity = parameters.Direction * Random.value * _sparkSpeed;
                    VisualEffectManager.Instance.GetProvider<EmittableVisualEffectProvider>(ps).Play(parameters);
                }
            }

            parameters.Velocity = Vector3.zero;

            foreach (ParticleSystem ps in _debrisProviders)
            {
                parameters.Direction = new Vector3(dir.x + Random.value * _randomParticlesDispersion - _randomParticlesDispersion * 0.5f,
                    dir.y + Random.value * _randomParticlesDispersion - _randomParticlesDispersion * 0.5f,
                    dir.z + Random.value * _randomParticlesDispersion - _randomParticlesDispersion * 0.5f);

                // Debris moves at five times the jittered direction; the caller's object keeps the
                // last direction and velocity.
                parameters.Velocity = parameters.Direction * 5f;
                VisualEffectManager.Instance.GetProvider<EmittableVisualEffectProvider>(ps).Play(parameters);
            }
        }
    }
}
