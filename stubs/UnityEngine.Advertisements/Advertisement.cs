// Stand-in for Unity Ads' Advertisement (UnityEngine.Advertisements): once initialized, ads are supported and ready at every placement, and showing one plays it to its end (Finished) with no content.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool debugMode { get; set; }

        public static bool isInitialized { get; private set; }

        public static bool isSupported
        {
            get { return true; }
        }

        public static void Initialize(string gameId)
        {
            isInitialized = true;
        }

        public static PlacementState GetPlacementState()
        {
            return IsReady() ? PlacementState.Ready : PlacementState.NotAvailable;
        }

        public static PlacementState GetPlacementState(string placementId)
        {
            return IsReady(placementId) ? PlacementState.Ready : PlacementState.NotAvailable;
        }

        public static bool IsReady()
        {
            return isInitialized;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            showOptions?.resultCallback?.Invoke(IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}
