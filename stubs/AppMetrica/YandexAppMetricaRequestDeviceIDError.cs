// Stand-in for the AppMetrica Unity plugin's YandexAppMetricaRequestDeviceIDError: why no device id was given.
public enum YandexAppMetricaRequestDeviceIDError
{
    UNKNOWN
}
