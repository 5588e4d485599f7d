/*
 * Component contract that exposes a settable localization key.
 */
namespace FullMetalMonsters.Localization
{
    public interface ILocalizationMonoBehaviour
    {
        string LocalizationKey { get; set; }
    }
}
