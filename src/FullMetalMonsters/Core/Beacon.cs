/*
 * Unity view-model component for a capturable point. It caches its sphere collider radius as the
 * capture range, holds the owning team id and colors, and raises bound property notifications for
 * the UI.
 */
using FullMetalMonsters.UI;
using UnityEngine;
using UnityWeld.Binding;

namespace FullMetalMonsters.Core
{
  [RequireComponent(typeof(SphereCollider))]
  [Binding]
  public class Beacon : ViewModelMonoBehaviour
  {
    [SerializeField] private Transform _spawnPointsRoot;
    SphereCollider _sphereCollider;
    Color _col;

    /// <summary>
    /// 255 stays until SetColor assigns a team.
    /// </summary>
    private byte _teamId = 255;
    private float _radius;
    public byte TeamId => _teamId;

    public void Awake()
    {
      _sphereCollider = GetComponent<SphereCollider>();
      // The collider is switched off and only its radius is kept, which Range can later replace.
      _sphereCollider.enabled = false;
      _radius = _sphereCollider.radius;
    }

    /// <summary>
    /// GetComponentsInChildren also returns the root's own Transform along with its children.
    /// </summary>
    public Transform[] GetSpawnPoints() { return _spawnPointsRoot.GetComponentsInChildren<Transform>(); }

    public byte Id { get; set; }

    private bool _isCapturing;

    [Binding]
    public bool IsCapturing
    {
      get => _isCapturing;
      set
      {
        // An unchanged value returns early so no notification fires, whereas Color notifies on
        // every set.
        if (value == _isCapturing)
        {
          return;
        }

        _isCapturing = value;
        OnPropertyChanged("IsCapturing");
      }
    }


    [Binding]
    public Color CapturingColor { get; private set; }

    [Binding]
    public Color Color
    {
      get => _col;
      set
      {
        _col = value;
        OnPropertyChanged("Color");
      }
    }

    public void SetColor(byte teamId, Color col)
    {
      Color = col;
      _teamId = teamId;
    }

    public void SetCapturing(bool isCapturing, Color col)
    {
      CapturingColor = col;
      OnPropertyChanged("CapturingColor");
      IsCapturing = isCapturing;
    }

    public float Range
    {
      get => _radius;
      set => _radius = value;
    }
  }
}
