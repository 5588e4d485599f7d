// Stand-in for the AppsFlyer Unity SDK's AppsFlyerTrackerCallbacks: the MonoBehaviour that receives the SDK's callbacks; none ever come.
using UnityEngine;

public class AppsFlyerTrackerCallbacks : MonoBehaviour
{
    public object Log { get; set; }
}
