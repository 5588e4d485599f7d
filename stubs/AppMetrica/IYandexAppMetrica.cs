// Stand-in for the AppMetrica Unity plugin's IYandexAppMetrica: the analytics calls the code makes.
using System;
using System.Collections.Generic;

public interface IYandexAppMetrica
{
    void ActivateWithConfiguration(YandexAppMetricaConfig config);

    void ResumeSession();

    void PauseSession();

    void ReportEvent(string message);

    void ReportEvent(string message, IDictionary<string, object> parameters);

    void ReportError(string condition, string stackTrace);

    void SetUserProfileID(string userProfileID);

    void ReportUserProfile(YandexAppMetricaUserProfile profile);

    void SendEventsBuffer();

    void RequestAppMetricaDeviceID(Action<string, YandexAppMetricaRequestDeviceIDError?> action);
}
