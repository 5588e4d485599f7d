/*
 * A UnityWeld string adapter that returns the localization converter's text for the bound key.
 */
using UnityWeld.Binding;

namespace FullMetalMonsters.Localization
{
    [Adapter(typeof(string), typeof(string))]
    public class StringLocalizationAdapter : IAdapter
    {
        public object Convert(object valueIn, AdapterOptions options) =>
            ((LocalizationAdapterOptions) options).LocalizationManager.Converter.GetString((string) valueIn);
    }
}
