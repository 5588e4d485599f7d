// Stand-in for the AppMetrica Unity plugin's YandexAppMetricaUserProfileUpdate: one profile attribute change; plain.
public class YandexAppMetricaUserProfileUpdate
{
}
