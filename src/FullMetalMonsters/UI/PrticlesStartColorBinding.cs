/*
 * Exposes a particle system's main start colour as a plain Color property, reading the single
 * colour and writing a constant colour back.
 */
using UnityEngine;

namespace FullMetalMonsters.UI
{
    [RequireComponent(typeof(ParticleSystem))]
    public class PrticlesStartColorBinding : MonoBehaviour
    {
        public Color Color
        {
            get { return GetComponent<ParticleSystem>().main.startColor.color; }
            set
            {
                var m = GetComponent<ParticleSystem>().main;
                m.startColor = value;
            }
        }
    }
}
