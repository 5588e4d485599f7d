/*
 * Emits single particles into one shared ParticleSystem and identifies each one by the random seed
 * it was given, which is also the id returned to callers. Release and velocity requests are queued
 * and applied together in LateUpdate: all live particles are read, matched by seed, edited and
 * written back. For held links, pooled EffectParticle objects count down lifetimes in Update and
 * queue their own release. The GameObject is switched on when emitting into an empty system and
 * off when the system and its first birth sub-emitter are both empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FullMetalMonsters.FX
{
    public class EmittableVisualEffectProvider : VisualEffectProvider
    {
        private List<EffectParticle> _unusedParticles = new List<EffectParticle>();
        private List<EffectParticle> _usedParticles = new List<EffectParticle>();

        /// <summary>
        /// Queued until LateUpdate so particle data is read and written at most once per frame.
        /// </summary>
        private List<uint> _particlesToStop = new List<uint>();
        private List<KeyValuePair<uint, Vector3>> _particlesToUpdate = new List<KeyValuePair<uint, Vector3>>();

        private ParticleSystem _emitter;
        private EmittableSettings _settings;

        /// <summary>
        /// Next id, also written into each particle's randomSeed; as a uint it wraps to 0 after its
        /// maximum.
        /// </summary>
        private uint _seed;

        /// <summary>
        /// Sized to maxParticles so GetParticles can return every live particle.
        /// </summary>
        private ParticleSystem.Particle[] _particlesArray;
        /// <summary>
        /// Number of valid entries in _particlesArray after the last GetParticles.
        /// </summary>
        private int count;
        private bool _isMeshRenderer;

        public void SetEmitter(ParticleSystem Emitter)
        {
            _emitter = Emitter;
            _particlesArray = new ParticleSystem.Particle[_emitter.main.maxParticles];
            _isMeshRenderer = Emitter.GetComponent<ParticleSystemRenderer>().renderMode == ParticleSystemRenderMode.Mesh;
            _settings = _emitter.GetComponent<EmittableSettings>();
        }

        public float GetTTL()
        {
            return _emitter.main.startLifetime.constant;
        }

        /// <summary>
        /// Linear scan; -1 when the seed is no longer live, such as a particle that already died.
        /// </summary>
        private int FindParticleIndexBySeed(uint id)
        {
            for (int i = 0; i < count; i++)
            {
                if (_particlesArray[i].randomSeed == id)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Only queues; applied in LateUpdate.
        /// </summary>
        public void SetParticleVelocity(uint id, Vector3 velocity)
        {
            _particlesToUpdate.Add(new KeyValuePair<uint, Vector3>(id, velocity));
        }

        public void ReleaseParticle(uint id)
        {
            _particlesToStop.Add(id);
        }

        public uint Play(VisualEffectParams parameters)
        {
            return Emit(parameters);
        }

        public void Stop(IVisualEffectInstance ve)
        {
            (ve as EffectParticle).Release();
        }

        public virtual uint Emit(VisualEffectParams parameters)
        {
            // Update switches this object off once the system empties, so emitting into an empty
            // system switches it back on.
            if (_emitter.particleCount == 0)
            {
                gameObject.SetActive(true);
            }

            EffectParticle part = null;

            // Only held links get a tracking object, reused from the pool when one is free.
            if (parameters.HoldLinks)
            {
                if (_unusedParticles.Count == 0)
                {
                    part = new EffectParticle(this);
                }
                else
                {
                    part = _unusedParticles[0];
                    _unusedParticles.RemoveAt(0);
                }
            }

            ParticleSystem.EmitParams ep = new ParticleSystem.EmitParams();
            // A positive TimeToLive overrides the emitter's constant start lifetime.
            if (parameters.TimeToLive > 0)
            {
                ep.startLifetime = parameters.TimeToLive;
            }
            else
            {
                ep.startLifetime = _emitter.main.startLifetime.constant;
            }

            ep.axisOfRotation = parameters.Direction;
            ep.startColor = _emitter.main.startColor.color * parameters.Color;
            // Only Size.x scales: start size 0.2 with Size (3,1,1) gives 0.6.
            ep.startSize = _emitter.main.startSize.constant * parameters.Size.x;
            ep.randomSeed = _seed;
            ep.velocity = parameters.Velocity;

            // Mesh particles are aimed by turning forward onto Direction and spinning them
            // randomly about it; billboards get a random 2D rotation.
            if (_isMeshRenderer)
            {
                ep.rotation3D = ((Quaternion.AngleAxis(Random.Range(0f, 360f), parameters.Direction)) *
                    (Quaternion.FromToRotation(Vector3.forward, parameters.Direction))).eulerAngles;
            }
            else
            {
                ep.rotation = Random.Range(0f, 360f);
            }

            ep.position = parameters.Position;

            // The prepared EmitParams are not used here: the emitter is moved to the position and
            // facing and emits one particle with its own start settings.
            if (_settings != null && _settings.OverrideSpeed)
            {
                _emitter.transform.position = parameters.Position;
                _emitter.transform.rotation = Quaternion.LookRotation(parameters.Direction);
                _emitter.Emit(1);
            }
            else
            {
                _emitter.Emit(ep, 1);
            }


            if (parameters.HoldLinks)
            {
                part.Init(ep.startLifetime, _seed);
                _usedParticles.Add(part);
            }

            // Returns the seed given to this particle, then advances it for the next one.
            return _seed++;
        }

        public void ReturnParticle(EffectParticle part)
        {
            _usedParticles.Remove(part);
            _unusedParticles.Add(part);
        }

        protected virtual void Update()
        {
            _emitter.GetComponent<Renderer>().bounds.Encapsulate(new Bounds(Vector3.zero, Vector3.one * 100000f));

            // ReleaseParticle only queues, so _usedParticles isn't changed while looping.
            for (int i = 0; i < _usedParticles.Count; i++)
            {
                _usedParticles[i].Update();
            }

            // Deactivation needs a birth sub-emitter that is also empty; without one the object
            // stays active.
            if (_emitter.particleCount == 0)
            {
                if (_emitter.subEmitters.birth0 != null)
                {
                    if (_emitter.subEmitters.birth0.particleCount == 0)
                    {
                        gameObject.SetActive(false);
                    }
                }
            }
        }

        protected virtual void LateUpdate()
        {
            if (_particlesToStop.Count > 0 || _particlesToUpdate.Count > 0)
            {
                // Particles are fetched only when something is queued.
                count = _emitter.GetParticles(_particlesArray);

                for (int i = 0; i < _particlesToStop.Count; i++)
                {
                    int index = FindParticleIndexBySeed(_particlesToStop[i]);

                    if (index >= 0)
                    {
                        // Zero remaining lifetime and size make the particle vanish once written
                        // back.
                        _particlesArray[index].remainingLifetime = 0f;
                        _particlesArray[index].startSize = 0f;
                    }

                    // The tracking object is pooled whether or not its particle was still alive.
                    EffectParticle part = _usedParticles.Find(p => p.Id == _particlesToStop[i]);

                    if (part != null)
                    {
                        ReturnParticle(part);
                    }
                }

                _particlesToStop.Clear();

                for (int i = 0; i < _particlesToUpdate.Count; i++)
                {
                    int index = FindParticleIndexBySeed(_particlesToUpdate[i].Key);

                    if (index >= 0)
                    {
                        // Edits the array entry in place, since Particle is a struct.
                        ref ParticleSystem.Particle sp = ref _particlesArray[index];
                        sp.velocity = _particlesToUpdate[i].Value;
                    }
                }

                _particlesToUpdate.Clear();

                _emitter.SetParticles(_particlesArray, count);
            }
        }
    }
}
