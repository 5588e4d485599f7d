/*
 * Holds a bindable scroll position and raises a change notification only when a different value is
 * set.
 */
using FullMetalMonsters.UI;
using UnityWeld.Binding;

namespace FullMetalMonsters.Meta.View
{
    [Binding]
    public class ScrollViewModel : ViewModelMonoBehaviour
    {
        private float _scrollValue;
        
        [Binding]
        public float ScrollValue
        {
            get { return _scrollValue; }
            set
            {
                if (value.Equals(_scrollValue)) return;
                _scrollValue = value;
                OnPropertyChanged(nameof(ScrollValue));
            }
        }
    }
}
