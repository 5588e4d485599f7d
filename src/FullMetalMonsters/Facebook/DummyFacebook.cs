/*
 * Implements IFacebookService without calling the SDK: Init returns an already resolved promise,
 * and each tracking call only writes a debug log line.
 */
using FullMetalMonsters.Core;
using RSG;
using UnityEngine;

namespace FullMetalMonsters.Facebook
{
    public class DummyFacebook : IFacebookService
    {
        public IPromise Init() {
            return Promise.Resolved();
        }

        public void TrackRevenue(string iap, float purchaseValue, string currency, string screen) {
            Debug.Log($"Facebook: Iap {iap}, for {purchaseValue:F2}{currency}");
        }

        public void TrackTutorial(string stepName) {
            Debug.Log("Facebook: tutorial " + stepName);
        }

        public void TrackLevel(int level) {
            Debug.Log($"Facebook: level {level}");
        }
    }
}
