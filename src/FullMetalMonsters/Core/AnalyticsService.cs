/*
 * Wraps the AppMetrica SDK behind a Service. Begin activates the SDK from an AppmetricaConfig and,
 * when ExceptionsReporting is on, hooks Unity's log stream so exceptions are sent as errors; End
 * unhooks it. The public methods report events, user-profile attributes, session pause and resume,
 * and the profile ID. Each of them returns without doing anything while IsRunning is false, so
 * those calls don't reach _appMetrica, which only Begin assigns. Event and profile calls share the
 * SDK's event buffer, and SetProfileID, OnProfileUpdated and forced events flush it at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace FullMetalMonsters.Core
{
    public class AnalyticsService : Service
    {
        /// <summary>
        /// Base for typed profile values. Key names the attribute, and OnProfileUpdated picks the
        /// SDK attribute kind from the runtime subclass, so a plain ProfileAttribute adds nothing.
        /// </summary>
        public class ProfileAttribute
        {
            public string Key;
        }
        
        public class ProfileNumberAttribute : ProfileAttribute
        {
            public double Value;
        }
        
        public class ProfileBoolAttribute : ProfileAttribute
        {
            public bool Value;
        }
        
        public class ProfileStringAttribute : ProfileAttribute
        {
            public string Value;
        }
        
        /// <summary>
        /// Null until Begin stores AppMetrica.Instance here.
        /// </summary>
        private IYandexAppMetrica _appMetrica;
        private Configs.AppmetricaConfig _config;
        public AnalyticsService(Configs.AppmetricaConfig config)
        {
            _config = config;
        }

        /// <summary>
        /// The same callback receives either the device ID or the error's ToString text, so callers
        /// can't tell them apart by type. While not running, the callback is never invoked.
        /// </summary>
        public void GetAnalyticsId(Action<string> callback)
        {
            if (!IsRunning) return;
            _appMetrica.RequestAppMetricaDeviceID((val, err) =>
            {
                if (!err.HasValue)
                    callback(val);
                else
                    callback(err.ToString());
            });
        }
        
        /// <summary>
        /// Only LogType.Exception entries are forwarded, with their stack trace; errors, warnings
        /// and asserts logged through Unity are ignored.
        /// </summary>
        private void HandleLog(string condition, string stackTrace, LogType type)
        {
            if (!IsRunning) return;
            if (type == LogType.Exception)
            {
                _appMetrica.ReportError(condition, stackTrace);
            }
        }
        
        public override void Begin() 
        {
            base.Begin();
            _appMetrica = AppMetrica.Instance;
            // The int cast truncates SessionTimeout to whole seconds, e.g. 29.9 becomes 29.
            _appMetrica.ActivateWithConfiguration(new YandexAppMetricaConfig(_config.ApiKey)
            {
                SessionTimeout = (int)_config.SessionTimeoutSec,
                LocationTracking = _config.LocationTracking,
                Logs = _config.Logs,
                HandleFirstActivationAsUpdate = _config.HandleFirstActivationAsUpdate,
                StatisticsSending = _config.StatisticsSending
            });
            Debug.Log("Yandex appmetrica inited");

            if (_config.ExceptionsReporting)
            {
                Application.logMessageReceived += HandleLog; 
            }
        }

        public override void End()
        {
            base.End();
            // Unsubscribes under the same flag Begin checked, matching its +=.
            if (_config.ExceptionsReporting)
            {
                Application.logMessageReceived -= HandleLog; 
            }
        }

        public void PauseSession()
        {
            if (!IsRunning) return;
            _appMetrica.PauseSession();
        }
        
        public void ResumeSession()
        {
            if (!IsRunning) return;
            _appMetrica.ResumeSession();
        }
        
        public void SetProfileID(string profileID)
        {
            if (!IsRunning) return;
            Debug.Log("Yandex appmetrica profile set");
            // Flushing right after setting the ID sends the buffered events immediately.
            _appMetrica.SetUserProfileID(profileID);
            _appMetrica.SendEventsBuffer();
        }
        
        /// <summary>
        /// Both shorter overloads build a dictionary and funnel into the dictionary version. An
        /// empty dictionary there selects the SDK call without parameters.
        /// </summary>
        public void ReportEvent(string message, bool forced = false)
        {
            if (!IsRunning) return;
            var p = new Dictionary<string, object>();
            ReportEvent(message, p, forced);
        }
        
        public void ReportEvent(string message, string key, object value, bool forced = false)
        {
            if (!IsRunning) return;
            ReportEvent(message, new Dictionary<string, object> { {key, value} }, forced);
        }
        
        public void ReportEvent(string message, Dictionary<string, object> parameters, bool forced = false)
        {
            if (!IsRunning) return;
            // Empty parameters use the parameterless SDK overload rather than sending an empty
            // map.
            if (parameters.Count == 0)
            {
                _appMetrica.ReportEvent(message);
            }
            else
            {
                _appMetrica.ReportEvent(message, parameters);
            }

            // forced flushes the SDK event buffer right after this event is queued.
            if (forced) {
                _appMetrica.SendEventsBuffer();
            }
            Debug.Log( $"Yandex appmetrica event sent");
        }

        public void OnProfileUpdated(List<ProfileAttribute> attributes)
        {
            if (!IsRunning) return;
            var profile = new YandexAppMetricaUserProfile();
            var updates = new List<YandexAppMetricaUserProfileUpdate>();
            // An attribute of any other subclass adds no update.
            foreach (var attr in attributes)
            {
                if (attr is ProfileNumberAttribute numberAttribute)
                {
                    updates.Add(new YandexAppMetricaNumberAttribute(numberAttribute.Key).WithValue(numberAttribute.Value));
                } else if (attr is ProfileBoolAttribute boolAttribute)
                {
                    updates.Add(new YandexAppMetricaBooleanAttribute(boolAttribute.Key).WithValue(boolAttribute.Value));
                } else if (attr is ProfileStringAttribute stringAttribute)
                {
                    updates.Add(new YandexAppMetricaStringAttribute(stringAttribute.Key).WithValue(stringAttribute.Value));
                }
            }
            profile.ApplyFromArray(updates); 
            
            AppMetrica.Instance.ReportUserProfile(profile);
            Debug.Log("Yandex appmetrica OnProfileUpdated sent");
            _appMetrica.SendEventsBuffer();
        }
    }
}
