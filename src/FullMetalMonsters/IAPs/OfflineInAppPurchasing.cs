/*
 * Implements in-app purchasing for offline mode as a no-op: initialization resolves at once, every
 * purchase is rejected with an exception, no products are listed or found, and it reports not
 * running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RSG;

namespace FullMetalMonsters.IAPs
{
    class OfflineInAppPurchasing : IInAppPurchasing
    {
        public IPromise Init() => Promise.Resolved();

        public IPromise Purchase(string inAppId, IList<KeyValuePair<string, object>> args)
            => Promise.Rejected(new Exception("InAppPurchasing available only in online mode"));

        public IEnumerable<Iap> GetIaps(bool includeInactive) => Enumerable.Empty<Iap>();

        public bool IsRunning => false;

        public Iap GetIap(string inAppId) => null;
    }
}
