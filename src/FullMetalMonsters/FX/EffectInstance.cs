/*
 * Runs one pooled prefab copy of an effect: it places itself from the parameters, tints its
 * particle systems, counts down a lifetime, then fades and hands itself back to its
 * InstancedVisualEffectProvider. Child systems are split once into local-space systems, which emit
 * here, and world-space systems, which are paired by index with the provider's master systems
 * through SlaveParticleSystem components. When every slave reports a burst, the copy returns to
 * the pool right after initialising them. Otherwise LateUpdate moves it each frame until the
 * lifetime ends, FallOff stops emission, and a later Stop returns it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace  FullMetalMonsters.FX
{
    public class EffectInstance : MonoBehaviour, IVisualEffectInstance
    {
        [SerializeField]
        protected float _timeToFalloff = 1f;

        [SerializeField]
        protected float _timeToLive = 1f;

        /// <summary>
        /// Zero or below means no limit: GetMaxCache then returns int.MaxValue.
        /// </summary>
        [SerializeField]
        private int _maxCacheCount = -1;

        /// <summary>
        /// Positive while alive, counts below zero during falloff; float.MaxValue means no time
        /// limit.
        /// </summary>
        protected float _currentTimeToLive = 0f;

        private Vector3 _velocity = Vector3.zero;
        private Vector3 _acceleration = Vector3.zero;

        protected bool _psInited = false;
        private Transform _attachedParent;
        private List<ParticleSystem> _localSystems;
        private List<ParticleSystem> _worldSystems = new List<ParticleSystem>();
        private List<SlaveParticleSystem> _slaveParticleSystems;
        private List<Color> _localSystemsColors = new List<Color>();
        private List<Color> _worldSystemsColors = new List<Color>();

        public bool IsBurst { get; private set; }

        private Renderer _rend;

        private uint _id;
        private InstancedVisualEffectProvider _provider;
        /// <summary>
        /// Frame in which parameters were last applied; LateUpdate skips that frame so it doesn't
        /// move the copy past its fresh placement.
        /// </summary>
        private int _lastUpdatedFrame;

        public int GetMaxCache()
        {
            return _maxCacheCount <= 0 ? int.MaxValue : _maxCacheCount;
        }

        public float GetTimeToLive()
        {
            return _timeToLive;
        }

        public virtual void Play(InstancedVisualEffectProvider provider, VisualEffectParams parameters, List<MasterParticleSystem> masterPS)
        {
            // Builds the local and world lists on the first call; the slave setup below reads
            // them.
            GetWorldParticleSystems();

            _provider = provider;

            if (!_psInited)
            {
                _rend = GetComponent<MeshRenderer>();
                _slaveParticleSystems = new List<SlaveParticleSystem>();
                List<ParticleSystem> lst = _worldSystems;
                _psInited = true;
                // True only if masters exist, and stays true only if every slave is a burst.
                IsBurst = masterPS.Count > 0;
                for (int i = 0; i < masterPS.Count; i++)
                {
                    // Slaves and masters are paired by index, so both lists must come from the
                    // same prefab in the same child order.
                    SlaveParticleSystem slave = lst[i].gameObject.GetComponent<SlaveParticleSystem>();
                    if (slave == null)
                    {
                        slave = lst[i].gameObject.AddComponent<SlaveParticleSystem>();
                    }

                    var main = masterPS[i].MasterSystem.main;
                    // Each bound copy adds its own capacity to the shared master system.
                    main.maxParticles += lst[i].main.maxParticles;

                    if (lst[i].main.loop)
                    {
                        var em = lst[i].emission;
                        // A looping system that has bursts or live particles is flagged as
                        // prewarmed before Setup.
                        if (em.burstCount > 0 || lst[i].particleCount > 0)
                        {
                            slave.SetPrewarmed();
                        }
                    }

                    slave.Setup(lst[i], masterPS[i]);
                    IsBurst = IsBurst && slave.IsBurst();
                    _slaveParticleSystems.Add(slave);
                }

                if (_rend == null && _localSystems.Count == 0 && IsBurst)
                {
                    IsBurst = true;
                }
            }

            // Placement and lifetime are applied before the slaves are initialised and the burst
            // check runs.
            UpdateEffect(parameters);

            for (int i = 0; i < _slaveParticleSystems.Count; i++)
            {
                _slaveParticleSystems[i].Init(_worldSystemsColors[i] * parameters.Color, parameters.BurstParticlesCountMultiplier);
            }

            // Zeroing the lifetime makes Stop take its immediate branch, so a burst copy is
            // detached, deactivated and returned right away.
            if (IsBurst)
            {
                _currentTimeToLive = 0f;
                Stop();
                return;
            }

            // The id is kept only for non-burst plays, which the provider's Stop and GetInstance
            // look up.
            _id = parameters.Id;

            for (int i = 0; i < _localSystems.Count; i++)
            {
                var em = _localSystems[i].emission;
                em.enabled = true;
                var main = _localSystems[i].main;
                main.startColor = _localSystemsColors[i] * parameters.Color;
            }

            // Fallback lifetime: parameters 0 and _timeToLive 1 give one second; both zero or
            // below give float.MaxValue, so it runs until stopped.
            if (parameters.TimeToLive <= 0f)
            {
                if (_timeToLive <= 0f)
                {
                    _currentTimeToLive = float.MaxValue;
                }
                else
                {
                    _currentTimeToLive = _timeToLive;
                }
            }

            gameObject.SetActive(true);

            if (_rend != null)
            {
                _rend.enabled = true;
            }

            Renderer r = GetComponent<Renderer>();

            if (r != null)
            {
                r.enabled = true;
            }
        }

        public virtual void UpdateEffect(VisualEffectParams parameters)
        {
            _lastUpdatedFrame = Time.frameCount;

            // When attached, the local pose is zeroed and LateUpdate copies the parent's world
            // pose each frame; otherwise the pose is set once, turning forward onto Direction.
            if (parameters.TransformToAttach != null)
            {
                _attachedParent = parameters.TransformToAttach;
                transform.localPosition = Vector3.zero;
                transform.localRotation = Quaternion.identity;
            }
            else
            {
                _attachedParent = null;
                transform.position = parameters.Position;
                transform.rotation = Quaternion.FromToRotation(Vector3.forward, parameters.Direction);
            }

            transform.localScale = parameters.Size;
            _velocity = parameters.Velocity;
            _acceleration = parameters.Acceleration;

            // Overwrites the remaining lifetime; Play replaces a value of zero or below with the
            // prefab default.
            _currentTimeToLive = parameters.TimeToLive;
        }

        /// <summary>
        /// Splitting happens once, keyed on _localSystems being null; start colors are saved in
        /// lists with matching indices so later tints multiply the prefab's own colors, not
        /// previously tinted ones.
        /// </summary>
        public List<ParticleSystem> GetWorldParticleSystems()
        {
            if (_localSystems == null)
            {
                _localSystems = new List<ParticleSystem>();
                var systems = GetComponentsInChildren<ParticleSystem>(true);

                for (int i = 0; i < systems.Length; i++)
                {
                    var main = systems[i].main;
                    if (main.simulationSpace != ParticleSystemSimulationSpace.Local)
                    {
                        _worldSystemsColors.Add(main.startColor.color);
                        _worldSystems.Add(systems[i]);
                    }
                    else
                    {
                        _localSystemsColors.Add(main.startColor.color);
                        _localSystems.Add(systems[i]);
                    }
                }
            }

            return _worldSystems;
        }

        public virtual void Stop()
        {
            // Alive with a falloff time: zero the lifetime and fade; LateUpdate counts below zero
            // and calls Stop again after _timeToFalloff seconds, which lands in the else branch. A
            // falloff of 0.5 returns the copy about half a second later.
            if (_currentTimeToLive > 0f && _timeToFalloff > 0f)
            {
                _currentTimeToLive = 0f;
                FallOff();
            }
            else
            {
                // Unparenting before deactivation keeps the pooled copy from following its old
                // target or being destroyed along with it.
                gameObject.transform.SetParent(null);

                _currentTimeToLive = 0f;
                gameObject.SetActive(false);

                if (_provider != null)
                {
                    _provider.ReturnInstance(this);
                }
            }
        }

        /// <summary>
        /// Stops new emission on local systems and slaves and hides the renderer; particles already
        /// alive are not cleared.
        /// </summary>
        public virtual void FallOff()
        {
            for (int i = 0; i < _localSystems.Count; i++)
            {
                var em = _localSystems[i].emission;
                em.enabled = false;
            }

            for (int i = 0; i < _slaveParticleSystems.Count; i++)
            {
                _slaveParticleSystems[i].StopEmission();
            }

            Renderer r = GetComponent<Renderer>();

            if (r != null)
            {
                r.enabled = false;
            }
        }

        public virtual void LateUpdate()
        {
            if (_lastUpdatedFrame == Time.frameCount)
            {
                return;
            }

            if (_attachedParent != null)
            {
                transform.position = _attachedParent.position;
                transform.rotation = _attachedParent.rotation;
            }

            // Explicit Euler step: acceleration (0,-10,0) and a 0.1 s frame turn a zero velocity
            // into (0,-1,0) and move the copy 0.1 down.
            if (_currentTimeToLive > 0f)
            {
                _currentTimeToLive -= Time.deltaTime;
                _velocity += _acceleration * Time.deltaTime;
                transform.position += _velocity * Time.deltaTime;

                // Crossing zero starts the falloff phase handled by the next branch on later
                // frames.
                if (_currentTimeToLive <= 0f)
                {
                    FallOff();
                }
            }
            else if (_currentTimeToLive <= 0f)
            {
                _currentTimeToLive -= Time.deltaTime;

                if (_currentTimeToLive < -_timeToFalloff)
                {
                    Stop();
                }
            }
        }

        /// <summary>
        /// Lets the provider drop a destroyed copy from its pool lists.
        /// </summary>
        public void OnDestroy()
        {
            if (_provider != null)
            {
                _provider.InstanceDestroyed(this);
            }
        }

        public uint GetId()
        {
            return _id;
        }
    }
}
