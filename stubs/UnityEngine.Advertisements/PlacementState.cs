// Stand-in for Unity Ads' PlacementState (UnityEngine.Advertisements): the state of an ad placement.
namespace UnityEngine.Advertisements
{
    public enum PlacementState
    {
        NotAvailable,
        Ready
    }
}
