// Stand-in for the AppMetrica Unity plugin's YandexAppMetricaNumberAttribute: builds a number profile update; plain.
public class YandexAppMetricaNumberAttribute
{
    public YandexAppMetricaNumberAttribute(string key)
    {
    }

    public YandexAppMetricaUserProfileUpdate WithValue(double value)
    {
        return new YandexAppMetricaUserProfileUpdate();
    }
}
