/*
 * Damage receiver whose hit playback passes the hit position on to its shield effect player.
 */
using UnityEngine;

namespace FullMetalMonsters
{
	public class Shield : DamageReceiver
    {
		[SerializeField] private ShieldFxPlayer _fx;

        public override void PlayHit(Vector3 position)
        {
            _fx.AddHit(position);
        }
    }
}
