/*
 * Chooses among several visual effects by charge count, tinting and sizing the chosen one from its
 * entry. Plain Play uses the first entry, while Stop and Reserve go to every entry because the
 * played entry is not recorded.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FullMetalMonsters.FX
{
    public class ChargeDependantVisualEffect : VisualEffect
    {
        [System.Serializable]
        public class EffectsPair
        {
            [SerializeField] public int Charges;
            [SerializeField] public VisualEffect EffectToPlay;
            [SerializeField] public Color ColorMod = Color.white;
            [SerializeField] public float Intensity = 1;
            [SerializeField] public Vector3 SizeMod = Vector3.one;
        }

        [SerializeField] private List<EffectsPair> _effects = new List<EffectsPair>();

        public void Play(VisualEffectParams parameters, int charges)
        {
            // Takes the first entry in list order whose Charges is at least the given count: with
            // thresholds 1, 3, 5 and 2 charges the 3 entry wins, so entries must be in ascending
            // order.
            var pair = _effects.Find(eff => eff.Charges >= charges);
            parameters.Color = pair.ColorMod * pair.Intensity;
            parameters.Size = pair.SizeMod;
            pair.EffectToPlay.Play(parameters);
        }

        public override void Play(VisualEffectParams parameters)
        {
            _effects[0].EffectToPlay.Play(parameters);
        }

        public override void Stop(uint id)
        {
            _effects.ForEach(eff => { eff.EffectToPlay.Stop(id); });
        }

        public override void Reserve(int count)
        {
            for (int i = 0; i < _effects.Count; i++)
            {
                _effects[i].EffectToPlay.Reserve(count);
            }
        }
    }
}
