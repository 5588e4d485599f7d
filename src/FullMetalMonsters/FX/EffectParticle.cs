/*
 * Counts down the lifetime of one emitted particle whose link is held and, once it runs out, asks
 * its provider to release it by id.
 */
using UnityEngine;

namespace FullMetalMonsters.FX
{
    public class EffectParticle : IVisualEffectInstance
    {
        private EmittableVisualEffectProvider _provider;
        private float _timeToLive;

        public uint Id { get; private set; }

        public EffectParticle(EmittableVisualEffectProvider provider)
        {
            _provider = provider;
        }

        /// <summary>
        /// Called each frame by the provider; once expired it keeps queueing a release until the
        /// provider's LateUpdate pools it.
        /// </summary>
        public virtual void Update()
        {
            _timeToLive -= Time.deltaTime;

            if (_timeToLive <= 0f)
            {
                _provider.ReleaseParticle(Id);
            }
        }

        public virtual void Init(float TTL, uint id)
        {
            Id = id;
            _timeToLive = TTL;
        }

        /// <summary>
        /// Forces expiry, so the next Update queues the release.
        /// </summary>
        public void Release()
        {
            _timeToLive = 0f;
        }
    }
}
