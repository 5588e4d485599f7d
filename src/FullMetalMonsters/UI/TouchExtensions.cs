using UnityEngine;

namespace FullMetalMonsters.UI
{
    public static class TouchExtensions
    {
        /// <summary>
        /// A separate touch with the same finger, position, delta and phase, free to be changed.
        /// </summary>
        public static Touch MakeCopy(this Touch touch)
        {
            return new Touch
            {
                fingerId = touch.fingerId,
                position = touch.position,
                deltaPosition = touch.deltaPosition,
                phase = touch.phase
            };
        }
    }
}
