/*
 * Gives map bounds from two scene transforms. Min and Max are their world positions, and MapRect
 * spans their x and z values, with world z used as the rect's y.
 */
using UnityEngine;

public class MapCornersProvider : MonoBehaviour
{
    [SerializeField]
    private Transform _leftBot;
    [SerializeField]
    private Transform _rightTop;

    public Rect MapRect
    {
        get
        {
            return Rect.MinMaxRect(_leftBot.position.x, _leftBot.position.z, _rightTop.position.x, _rightTop.position.z);
        }
    }

    public Vector3 Min
    {
        get { return _leftBot.position; }
    }

    public Vector3 Max
    {
        get { return _rightTop.position; }
    }
}
