// Stand-in for the AppMetrica Unity plugin's YandexAppMetricaStringAttribute: builds a string profile update; plain.
public class YandexAppMetricaStringAttribute
{
    public YandexAppMetricaStringAttribute(string key)
    {
    }

    public YandexAppMetricaUserProfileUpdate WithValue(string value)
    {
        return new YandexAppMetricaUserProfileUpdate();
    }
}
