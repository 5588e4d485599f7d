/*
 * One entry in a language list that binds a localization key built from its locale, whether that
 * locale is the manager's current one, and a Click that makes it current. The constructor
 * subscribes to the manager's locale-change event, and every change refreshes all bindings.
 * Dispose must run to unsubscribe, or the manager keeps the entry alive.
 */
using System;
using FullMetalMonsters.Localization;
using UnityWeld.Binding;

namespace FullMetalMonsters.UI
{
    [Binding]
    public class MatchSettingsLanguageViewModel : ViewModel, IDisposable
    {
        private readonly IlocalizationManager _manager;
        private readonly string _locale;
        
        public MatchSettingsLanguageViewModel(IlocalizationManager manager, string locale)
        {
            _manager = manager;
            _locale = locale;

            _manager.OnLocaleChanged += OnLocaleChanges;
        }

        public void Dispose()
        {
            _manager.OnLocaleChanged -= OnLocaleChanges;
        }

        private void OnLocaleChanges()
        {
            this.AllProperiesChange();
        }
        
        [Binding]
        public string LidText => $"settings_locale_text_{_locale}";

        [Binding]
        public bool IsSelected => _manager.Locale == _locale;

        [Binding]
        public void Click()
        {
            _manager.Locale = _locale;
        }
    }
}
