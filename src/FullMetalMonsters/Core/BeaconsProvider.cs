/*
 * Collects Beacon components under a root and numbers them 1, 2, 3 in hierarchy order, which Match
 * relies on when it reads BeaconConfigs at Id - 1.
 */
using UnityEngine;

namespace FullMetalMonsters.Core
{
  public class BeaconsProvider : MonoBehaviour, IBeaconsProvider
  {
    [SerializeField] Transform _beaconsRoot;

    public Beacon[] GetBeacons()
    {
      var beacons = _beaconsRoot.GetComponentsInChildren<Beacon>();
      for (int i = 0; i < beacons.Length; i++)
      {
        beacons[i].Id = (byte) (i+1);
      }
      return beacons;
    }
  }
}
