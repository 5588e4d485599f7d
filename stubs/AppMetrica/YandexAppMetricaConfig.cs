// Stand-in for the AppMetrica Unity plugin's YandexAppMetricaConfig: the activation settings.
public struct YandexAppMetricaConfig
{
    public YandexAppMetricaConfig(string apiKey) : this()
    {
    }

    public int? SessionTimeout { get; set; }

    public bool? LocationTracking { get; set; }

    public bool? Logs { get; set; }

    public bool? HandleFirstActivationAsUpdate { get; set; }

    public bool? StatisticsSending { get; set; }
}
