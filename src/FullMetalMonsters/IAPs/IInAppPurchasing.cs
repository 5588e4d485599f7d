/*
 * Promise-based in-app purchasing: initialise, purchase by id with key-value args, look up one Iap
 * or all of them (optionally including inactive ones), and check IsRunning.
 */
using System.Collections.Generic;
using RSG;

namespace FullMetalMonsters.IAPs
{
    public interface IInAppPurchasing
    {
        IPromise Init();
        IPromise Purchase(string inAppId, IList<KeyValuePair<string, object>> args);
        Iap GetIap(string id);
        IEnumerable<Iap> GetIaps(bool includeInactive);
        bool IsRunning { get; }
    }
}
