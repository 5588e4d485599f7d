// Stand-in for the Unity engine's Slider (UnityEngine.UI): a value kept within its range, working.
using System;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        private float _value;

        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;

        public virtual float value
        {
            get => _value;
            set => _value = Math.Clamp(value, Math.Min(minValue, maxValue), Math.Max(minValue, maxValue));
        }

        public float normalizedValue
        {
            get => Math.Abs(maxValue - minValue) < 1e-6f ? 0f : (value - minValue) / (maxValue - minValue);
            set => this.value = minValue + (maxValue - minValue) * Math.Clamp(value, 0f, 1f);
        }
    }
}
