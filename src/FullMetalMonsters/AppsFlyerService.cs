/*
 * Holds two IAppsFlyerService implementations: one without side effects, and one that forwards
 * events and revenue to the AppsFlyer SDK and logs every step. Constructing AppsFlyerService finds
 * or creates a persistent AppsFlyerTrackerCallbacks object, sets its Log to the service and then
 * runs Init. Init sets the key, the debug and sandbox flags, the in-app validation listener and
 * the app ID, then starts tracking. Every log line goes through Push, which keeps it in Messages
 * and also writes it to the Unity console.
 */
namespace FullMetalMonsters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using WebSocketSharp;
    using Zenject;
    using Log;
    using Newtonsoft.Json;
    using UnityEngine;
    
    /// <summary>
    /// Implements both interfaces without side effects: tracking calls do nothing, CustomerId only
    /// stores its value, and Messages has no initializer, so it is null.
    /// </summary>
    internal class DummyAppsFlyer : IAppsFlyerService, IAppsFlyerLog
    {
        public string CustomerId { get; set; }

        public void TrackEvent(string evName, Dictionary<string, object> parameters)
        {
        }

        public void TrackEvent(string evName, string parName)
        {
        }

        public void TrackRevenue(string contentId, string contentType, string revenue, string currency)
        {
        }

        public IEnumerable<string> Messages { get; }

        public void Push(string message)
        {
        }
    }

    // AppsFlyer events tracker
    internal class AppsFlyerService : IAppsFlyerService, IAppsFlyerLog
    {
        private const string DevKey = "YOUR_APPSFLYER_DEV_KEY";
        private const string AppId = "YOUR_APP_ID";
        private const string AppPackageName = "YOUR_APP_PACKAGE_NAME";

        /// <summary>
        /// Collects every message passed to Push for the lifetime of the service; nothing removes
        /// entries from it.
        /// </summary>
        private readonly List<string> _messages = new List<string>();

        public AppsFlyerService()
        {
            Push("Creating AppsFlyerService");
            // The callbacks object must exist before Init, because Init passes the name
            // AppsFlyerTrackerCallbacks to the validation listener and to init, and a newly
            // created object gets exactly that name.
            var callbacks = LoadTrackerCallbacks();
            callbacks.Log = this;
            Push("AppsFlyerTrackerCallbacks on GO " + callbacks.gameObject.name);
            Init();
        }

        /// <summary>
        /// Reuses an AppsFlyerTrackerCallbacks already in the loaded scenes, or else adds one to a
        /// new GameObject; in both cases the object is marked DontDestroyOnLoad so it survives
        /// scene changes.
        /// </summary>
        private AppsFlyerTrackerCallbacks LoadTrackerCallbacks()
        {
            var result = UnityEngine.Object.FindObjectOfType<AppsFlyerTrackerCallbacks>();
            if (result == null)
            {
                result = new GameObject("AppsFlyerTrackerCallbacks").AddComponent<AppsFlyerTrackerCallbacks>();
                Push("Creating AppsFlyerTrackerCallbacks");
            }

            UnityEngine.Object.DontDestroyOnLoad(result.gameObject);
            return result;
        }

        /// <summary>
        /// Write-only property: an empty value, as judged by WebSocketSharp's IsNullOrEmpty, sends
        /// nothing and only logs a note; any other value is sent to AppsFlyer as the customer user
        /// ID.
        /// </summary>
        public string CustomerId
        {
            set
            {
                var customerId = value;
                if(!customerId.IsNullOrEmpty())
                {
                    AppsFlyer.setCustomerUserID(customerId);
                    Push($"Customer ID: {customerId}");
                }
                else
                {
                    Push("Haven't customer ID");
                }
            }
        }

        public void Init()
        {
            Push("Initing AppsFlyerService");

            Push("Developer Key set");
            AppsFlyer.setAppsFlyerKey(DevKey);
            Push("Set debug");

            // Init switches debug and sandbox mode on every time it runs.
            AppsFlyer.setIsDebug(true);
            AppsFlyer.setIsSandbox(true);

            AppsFlyer.createValidateInAppListener("AppsFlyerTrackerCallbacks",
                "onInAppBillingSuccess",
                "onInAppBillingFailure");
            
            Push("App ID: " + AppPackageName);
            AppsFlyer.setAppID(AppPackageName);
            Push("track launch");
            // init is called last, after the key, the listener and the app ID are set.
            AppsFlyer.init(DevKey, "AppsFlyerTrackerCallbacks");
        }

        public void TrackEvent(string evName, Dictionary<string, object> parameters)
        {
            Push($"Track Event {evName}:{JsonConvert.SerializeObject(parameters)}");
            // Rich events take string values, so each parameter is turned into a string with
            // ToString; a null value throws here, and a null dictionary throws in ToDictionary
            // after the log line.
            AppsFlyer.trackRichEvent(evName, parameters.ToDictionary(pair => pair.Key, pair => pair.Value.ToString()));
        }

        public void TrackEvent(string evName, string parName)
        {
            Push($"Track Event {evName}:{parName}");
            AppsFlyer.trackEvent(evName, parName);
        }

        public void TrackRevenue(string contentId, string contentType, string revenue, string currency)
        {
            Push($"Track revenue {revenue} {currency} {contentId} {contentType}");
            // Revenue is sent as an af_purchase rich event with af_-prefixed keys, and all four
            // values are already strings.
            TrackEvent("af_purchase", new Dictionary<string, object>()
            {
                { "af_content_id", contentId },
                { "af_content_type", contentType },
                { "af_revenue", revenue },
                { "af_currency", currency }
            });
        }

        public IEnumerable<string> Messages => _messages;

        public void Push(string message)
        {
            _messages.Add(message);
            // The prefix is joined to the message with no separator, giving for example
            // AppsFlyerServiceTrack Event.
            Debug.Log($"AppsFlyerService{message}");
        }
    }
}
