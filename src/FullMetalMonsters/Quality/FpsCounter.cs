/*
 * Measures frames per second from real time since startup, ignoring time scale. It counts frames
 * over windows of about 1/_updateRate seconds and publishes the result in Fps.
 */
using UnityEngine;


namespace FullMetalMonsters.Quality
{
    public class FpsCounter : MonoBehaviour, IFpsCounter
    {
        [SerializeField] private int _updateRate = 4;

        private int _frameCount;
        private float _dt;
        private float _lastFrameTime;
        private float _updateTime;

        void Awake()
        {
            _lastFrameTime = Time.realtimeSinceStartup;
            // For example, an _updateRate of 4 gives 0.25 s windows.
            _updateTime = 1f / _updateRate;
        }

        private float GetDelta()
        {
            float delta = Time.realtimeSinceStartup - _lastFrameTime;
            _lastFrameTime = Time.realtimeSinceStartup;

            return delta;
        }

        void Update()
        {
            ++_frameCount;
            _dt += GetDelta();

            if (_dt > _updateTime)
            {
                // Example: 16 frames over 0.26 s gives about 61.5 FPS. The frame count restarts at
                // zero, while the 0.01 s overshoot stays in _dt.
                Fps = _frameCount / _dt;
                _frameCount = 0;
                _dt -= _updateTime;
            }
        }

        public float Fps { get; private set; }
    }
}
