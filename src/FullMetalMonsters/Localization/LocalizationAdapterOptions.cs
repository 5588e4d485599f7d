/*
 * Adapter options whose LocalizationManager reads the static LocalizationManager.Instance on each
 * access.
 */
using UnityWeld.Binding;

namespace FullMetalMonsters.Localization {
public class LocalizationAdapterOptions : AdapterOptions {
    public IlocalizationManager LocalizationManager => FullMetalMonsters.Localization.LocalizationManager.Instance;
}
}
