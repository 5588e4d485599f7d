/*
 * Pools copies of one EffectInstance prefab. Emit reuses an inactive copy or instantiates one,
 * marks it used and plays it, and copies hand themselves back through ReturnInstance when stopped.
 * For prefabs with world-space particle systems, one extra copy is stripped down into shared
 * master systems, built on the first such Emit and passed to every copy's Play. Reserve
 * pre-creates copies up to the cache limit, or just one once any copy has reported a burst.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FullMetalMonsters.FX
{
    public class InstancedVisualEffectProvider : VisualEffectProvider
    {
        private List<EffectInstance> _unusedInstances = new List<EffectInstance>();
        private List<EffectInstance> _usedInstances = new List<EffectInstance>();

        /// <summary>
        /// Set once any played copy is a burst and never cleared.
        /// </summary>
        private bool _isBurst = false;
        /// <summary>
        /// Running total of every Reserve request.
        /// </summary>
        private int ReserveCount;

        private EffectInstance _effectPrefab;
        private List<MasterParticleSystem> _masterInstances;

        public void SetEffectPrefab(EffectInstance inst)
        {
            _effectPrefab = inst;
        }

        public void Reserve(int count)
        {
            ReserveCount += count;

            // Reserve(3) twice with a cache of 4 gives ReserveCount 6 and total 4, so four copies
            // are created if none exist.
            int total = Mathf.Min(ReserveCount, _effectPrefab.GetMaxCache());
            if (_isBurst)
            {
                total = 1;
            }

            if (_unusedInstances.Count + _usedInstances.Count < total)
            {
                // Reserve copies play at zero size far from the origin so they don't show before
                // being stopped.
                VisualEffectParams pars = new VisualEffectParams();
                pars.Size = Vector3.zero;
                pars.Position = new Vector3(0f, 0f, -1000f);

                for (int i = 0, missing = total - _unusedInstances.Count - _usedInstances.Count; i < missing; i++)
                {
                    // force makes Emit instantiate a fresh copy instead of reusing one.
                    Emit(pars, true).Stop();
                }
            }
        }

        public EffectInstance Emit(VisualEffectParams parameters, bool force = false)
        {
            // At the cache limit nothing is emitted and null is returned.
            if (_effectPrefab.GetMaxCache() == _usedInstances.Count)
            {
                return null;
            }

            EffectInstance inst = null;

            if (!force && _unusedInstances.Count > 0)
            {
                inst = _unusedInstances[0];
                _unusedInstances.RemoveAt(0);
            }
            else
            {
                inst = GameObject.Instantiate(_effectPrefab);

                List<ParticleSystem> syss = inst.GetWorldParticleSystems();
                for (int i = 0; i < syss.Count; i++)
                {
                    // New copies have these modules and each world system's renderer switched off.
                    var vol = syss[i].velocityOverLifetime;
                    vol.enabled = false;

                    var fol = syss[i].forceOverLifetime;
                    fol.enabled = false;

                    var rol = syss[i].rotationOverLifetime;
                    rol.enabled = false;

                    var col = syss[i].colorOverLifetime;
                    col.enabled = false;

                    var sol = syss[i].sizeOverLifetime;
                    sol.enabled = false;

                    var tsa = syss[i].textureSheetAnimation;
                    tsa.enabled = false;

                    syss[i].GetComponent<Renderer>().enabled = false;
                }
            }

            _usedInstances.Add(inst);

            // Masters are built once, from a separate prefab copy, the first time a copy has
            // world-space systems.
            if (_masterInstances == null && inst.GetWorldParticleSystems().Count > 0)
            {
                _masterInstances = new List<MasterParticleSystem>();
                EffectInstance newInst = GameObject.Instantiate(_effectPrefab);
                List<ParticleSystem> syss = newInst.GetWorldParticleSystems();
                var comps = newInst.GetComponentsInChildren<Component>();
                for (int i = 0; i < comps.Length; i++)
                {
                    // Kept: Transforms, every ParticleSystemRenderer and every non-local
                    // ParticleSystem; all other components, local systems included, are destroyed.
                    if (comps[i] is ParticleSystem || comps[i] is ParticleSystemRenderer)
                    {
                        if (!(comps[i] is ParticleSystem) || (comps[i] as ParticleSystem).main.simulationSpace != ParticleSystemSimulationSpace.Local)
                        {
                            continue;
                        }
                    }
                    if (!(comps[i] is Transform))
                    {
                        GameObject.Destroy(comps[i]);
                    }
                }
                // Masters keep the order of GetWorldParticleSystems, which EffectInstance relies
                // on to pair slaves by index; master emission stays off.
                for (int i = 0; i < syss.Count; i++)
                {
                    MasterParticleSystem master = syss[i].gameObject.AddComponent<MasterParticleSystem>();
                    master.AttachSystem(syss[i]);
                    var em = syss[i].emission;
                    em.enabled = false;
                    _masterInstances.Add(master);
                }
            }
            // With no world systems an empty list is passed, so copies have no slaves.
            if (_masterInstances == null)
            {
                _masterInstances = new List<MasterParticleSystem>();
            }

            inst.Play(this, parameters, _masterInstances);

            if (inst.IsBurst)
            {
                _isBurst = true;
            }

            return inst;
        }

        /// <summary>
        /// Stops the first used copy with this id; unknown ids are ignored.
        /// </summary>
        public void Stop(uint id)
        {
            EffectInstance instance = _usedInstances.Find(inst => inst.GetId() == id);

            if (instance != null)
            {
                instance.Stop();
            }
        }

        public EffectInstance GetInstance(uint id)
        {
            return _usedInstances.Find(inst => inst.GetId() == id);
        }

        public void ReturnInstance(EffectInstance inst)
        {
            _unusedInstances.Add(inst);
            _usedInstances.Remove(inst);
        }

        public void InstanceDestroyed(EffectInstance inst)
        {
            // Stop deactivates a copy before returning it, so an active copy is taken to be in
            // use.
            if (inst.gameObject.activeSelf)
            {
                _usedInstances.Remove(inst);
            }
            else
            {
                _unusedInstances.Remove(inst);
            }
        }
    }
}
