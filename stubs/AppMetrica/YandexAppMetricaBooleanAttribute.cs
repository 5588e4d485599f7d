// Stand-in for the AppMetrica Unity plugin's YandexAppMetricaBooleanAttribute: builds a boolean profile update; plain.
public class YandexAppMetricaBooleanAttribute
{
    public YandexAppMetricaBooleanAttribute(string key)
    {
    }

    public YandexAppMetricaUserProfileUpdate WithValue(bool value)
    {
        return new YandexAppMetricaUserProfileUpdate();
    }
}
