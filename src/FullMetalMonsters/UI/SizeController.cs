/*
 * Turns a point's distance from the camera into an on-screen marker size in pixels, using bounds
 * read from design config in Init, which must run before CalculateScreenSize.
 */
using UnityEngine;
using FullMetalMonsters.Configs;

namespace FullMetalMonsters.UI
{
    public class SizeController : ScriptableObject
    {
        public AnimationCurve sizeCurve;

        private float _minPixels;
        private float _maxPixels;
        private float _minDistance;
        private float _maxDistance;

        public void Init(ConfigService _configService)
        {
            _minPixels = _configService.GetDesignFloat("PlayerMarkerMinSizePixels", 112f);
            _maxPixels = _configService.GetDesignFloat("PlayerMarkerMaxSizePixels", 222f);
            _minDistance = _configService.GetDesignFloat("PlayerMarkerMinSizeDistance", 100f);
            _maxDistance = _configService.GetDesignFloat("PlayerMarkerMaxSizeDistance", 600f);
        }

        public float CalculateScreenSize(Camera camera, Vector3 position)
        {
            var distance = (camera.transform.position - position).magnitude;
            // Maps the clamped distance to 0..1; with the defaults, 350 gives (350-100)/500 = 0.5.
            var fraction = Mathf.Clamp01((Mathf.Clamp(distance, _minDistance, _maxDistance) - _minDistance) / (_maxDistance - _minDistance));

            // Nearer points get larger sizes (0.5 gives 167 pixels), and the curve then scales the
            // result.
            return Mathf.Lerp(_maxPixels, _minPixels, fraction) * sizeCurve.Evaluate(fraction);
        }
    }
}
