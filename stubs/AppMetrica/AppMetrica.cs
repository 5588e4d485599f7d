// Stand-in for the AppMetrica Unity plugin's AppMetrica: the instance accepts every call and sends nothing; no device id is given.
using System;
using System.Collections.Generic;

public class AppMetrica
{
    public static IYandexAppMetrica Instance { get; } = new Offline();

    private class Offline : IYandexAppMetrica
    {
        public void ActivateWithConfiguration(YandexAppMetricaConfig config)
        {
        }

        public void ResumeSession()
        {
        }

        public void PauseSession()
        {
        }

        public void ReportEvent(string message)
        {
        }

        public void ReportEvent(string message, IDictionary<string, object> parameters)
        {
        }

        public void ReportError(string condition, string stackTrace)
        {
        }

        public void SetUserProfileID(string userProfileID)
        {
        }

        public void ReportUserProfile(YandexAppMetricaUserProfile profile)
        {
        }

        public void SendEventsBuffer()
        {
        }

        public void RequestAppMetricaDeviceID(Action<string, YandexAppMetricaRequestDeviceIDError?> action)
        {
            // Answers at once with no id and the UNKNOWN error; the real plugin later gives the
            // device id.
            action(null, YandexAppMetricaRequestDeviceIDError.UNKNOWN);
        }
    }
}
