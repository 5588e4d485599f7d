/*
 * Bindable view model for one player marker on the conquest map; it holds the marker's colour, map
 * position, rotation and ally flag for UnityWeld bindings.
 */
using UnityEngine;
using UnityWeld.Binding;

namespace FullMetalMonsters.UI
{
    [Binding]
    public class PlayerMapMarkerVM : ViewModel
    {
        Color _col;
        Vector2 _pos;
        Quaternion _rot;
        bool _isAlly;

        [Binding]
        public bool IsAlly
        {
            get { return _isAlly; }
            set
            {
                // IsAlly notifies only on a real change, while the other setters notify on every
                // assignment; Position and Rotation are reassigned on every map refresh.
                if (value == _isAlly)
                    return;
                
                _isAlly = value;
                OnPropertyChanged("IsAlly");
            }
        }
        
        [Binding]
        public Color Color
        {
            get { return _col; }
            set
            {
                _col = value;
                OnPropertyChanged("Color");
            }
        }

        [Binding]
        public Vector2 Position
        {
            get { return _pos; }
            set
            {
                _pos = value;
                OnPropertyChanged("Position");
            }
        }

        [Binding]
        public Quaternion Rotation
        {
            get { return _rot; }
            set
            {
                _rot = value;
                OnPropertyChanged("Rotation");
            }
        }
    }
}
