/*
 * Publishes a whole-number frame rate from Unity's smoothed frame time, notifying bindings only
 * when that number changes.
 */
using UnityEngine;
using UnityWeld.Binding;

namespace FullMetalMonsters.UI {
    [Binding]
    public class FPSMeter : ViewModelMonoBehaviour 
    {
        [Binding]
        public int FPS { get; set; }
        
        public void Update() 
        {
            // Example: smoothDeltaTime 0.0167 gives 59.9, which rounds to 60.
            var fps = Mathf.RoundToInt(1 / Time.smoothDeltaTime);

            if (FPS != fps)
            {
                FPS = fps;
                OnPropertyChanged("FPS");
            }
        }
    }
}
