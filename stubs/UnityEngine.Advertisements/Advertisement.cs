// Stand-in for Unity Ads' Advertisement (UnityEngine.Advertisements): ads are unsupported and never ready; showing one reports Failed, so no reward is given.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool debugMode { get; set; }

        public static bool isInitialized { get; private set; }

        public static bool isSupported
        {
            get { return false; }
        }

        public static void Initialize(string gameId)
        {
            isInitialized = true;
        }

        public static PlacementState GetPlacementState()
        {
            return PlacementState.NotAvailable;
        }

        public static PlacementState GetPlacementState(string placementId)
        {
            return PlacementState.NotAvailable;
        }

        public static bool IsReady()
        {
            return false;
        }

        public static bool IsReady(string placementId)
        {
            return false;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            showOptions?.resultCallback?.Invoke(ShowResult.Failed);
        }
    }
}
