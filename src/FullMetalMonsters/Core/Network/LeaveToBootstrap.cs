using System.Collections;
using RSG;
using UnityEngine.SceneManagement;

namespace FullMetalMonsters.Core.Network
{
    /// <summary>
    /// Leaves the match or its result screen: Bootstrap is loaded as the single scene, which
    /// starts the meta flow again. The promise resolves once the scene is loaded.
    /// </summary>
    public static class LeaveToBootstrap
    {
        public static IPromise Execute()
        {
            var promise = new Promise();
            Core.Utils.TryToResolve<CoroutineRunner>().Start(Load(promise));
            return promise;
        }

        private static IEnumerator Load(Promise promise)
        {
            yield return Core.Utils.LoadScene("Bootstrap", LoadSceneMode.Single, promise.ReportProgress);
            promise.Resolve();
        }
    }
}
