/*
 * View model for one beacon marker on the map. It exposes color, position, selection, home flag,
 * id and ally and enemy progress to UnityWeld bindings, and forwards a bound click to OnClicked.
 */
using System;
using UnityEngine;
using UnityWeld.Binding;

namespace FullMetalMonsters.UI { 
[Binding]
public class BeaconMapMarkerVM : ViewModel
{
    private Color _col;
    private Vector2 _pos;
    public event Action OnClicked;
    [Binding]
    public Color Color
    {
        get { return _col; }
        set
        {
            _col = value;
            // Color, Position and IsSelected notify on every set, even when the value is
            // unchanged; the properties further down return early on equal values.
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

    private bool _isSelected;

    [Binding]
    public bool IsSelected
    {
        get { return _isSelected; }
        set
        {
            _isSelected = value;
            OnPropertyChanged("IsSelected");
        }
    }
    [Binding]
    public void Clicked()
    {
        // With no subscriber the click is dropped.
        OnClicked?.Invoke();
    }
    
    private bool _isHome;
    [Binding]
    public bool IsHome
    {
        get { return _isHome; }
        set
        {
            if (value == _isHome) return;
            _isHome = value;
            OnPropertyChanged();
        }
    }

    private string _id;

    [Binding]
    public string Id
    {
        get { return _id; }
        set
        {
            if (value == _id) return;
            _id = value;
            OnPropertyChanged();
        }
    }

    private float _enemyProgress;

    [Binding]
    public float EnemyProgress
    {
        get { return _enemyProgress; }
        set
        {
            // float.Equals, unlike ==, treats NaN as equal to NaN, so setting NaN twice notifies
            // only once.
            if (value.Equals(_enemyProgress)) return;
            _enemyProgress = value;
            OnPropertyChanged();
        }
    }

    private float _allyProgress;

    [Binding]
    public float AllyProgress
    {
        get { return _allyProgress; }
        set
        {
            if (value.Equals(_allyProgress)) return;
            _allyProgress = value;
            OnPropertyChanged();
        }
    }
}
}
