/*
 * Forwards tracking calls to the Facebook SDK and exposes SDK initialization as a promise. Init
 * starts the SDK once and hands back the same promise on later calls, resolving it from
 * OnInitComplete. Each tracking call logs its arguments and then sends a purchase or app event.
 */
using System.Collections.Generic;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Network;
using RSG;
using UnityEngine;
using Facebook.Unity;

namespace FullMetalMonsters.Facebook
{
    public class FacebookService : IFacebookService
    {
        /// <summary>
        /// Status and LastResponse have no storage; assigning either one only writes the value to
        /// the log.
        /// </summary>
        string Status {
            set { this.Log(value); }
        }

        string LastResponse {
            set { this.Log(value); }
        }

        Promise _initPromise;

        public IPromise Init() {
            // Repeated calls, including ones made before initialization finishes, share this
            // single promise rather than calling FB.Init again.
            if (_initPromise != null) return _initPromise;
            _initPromise = new Promise();
            FB.Init(OnInitComplete, OnHideUnity);
            this.Log("FB.Init() called with " + FB.AppId);
            return _initPromise;
        }

        public void TrackRevenue(string iap, float purchaseValue, string currency, string screen) {
            this.Log($"Track revenue {iap} {purchaseValue:F2} {currency} {screen}");
            FB.LogPurchase(purchaseValue, currency,
                new Dictionary<string, object>() {{"iap", iap}, {"screen", screen}});
        }

        public void TrackTutorial(string stepName) {
            this.Log("Track tutorial " + stepName);
            // The event name is the enum member's name as a string, sent with one custom
            // parameter.
            FB.LogAppEvent(EventName.tutorial.ToString(), parameters:new Dictionary<string, object>() {{"step", stepName}});
        }

        public void TrackLevel(int level) {
            this.Log($"Track level {level}");
            FB.LogAppEvent(EventName.level_up.ToString(), parameters:new Dictionary<string, object>() {{"level", level}});
        }

        void Log(string text) {
            NamedLogger.Log("Facebook", text);
        }

        void OnHideUnity(bool isGameShown) {
            this.Status       = "Success - Check log for details";
            this.LastResponse = $"Success Response: OnHideUnity Called {isGameShown}\n";
            this.Log("Is game shown: " + isGameShown);
        }

        /// <summary>
        /// SDK callback after FB.Init; resolving here releases every caller waiting on the promise
        /// from Init.
        /// </summary>
        void OnInitComplete() {
            this.Status       = "Success - Check log for details";
            this.LastResponse = "Success Response: OnInitComplete Called\n";
            this.Log($"OnInitCompleteCalled IsLoggedIn='{FB.IsLoggedIn}' IsInitialized='{FB.IsInitialized}'");
            if (AccessToken.CurrentAccessToken != null) {
                this.Log(AccessToken.CurrentAccessToken.ToString());
            }

            _initPromise.Resolve();
        }
    }
}
