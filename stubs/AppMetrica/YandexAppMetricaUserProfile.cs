// Stand-in for the AppMetrica Unity plugin's YandexAppMetricaUserProfile: a set of profile updates; plain.
using System.Collections.Generic;

public class YandexAppMetricaUserProfile
{
    public YandexAppMetricaUserProfile ApplyFromArray(List<YandexAppMetricaUserProfileUpdate> userProfileUpdates)
    {
        return this;
    }
}
