using System;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.Popups
{
    /// <summary>
    /// Opens a feedback mail to the address in the "FeedbackEmail" design variable, with the
    /// player id in the subject so the answer can find the profile.
    /// </summary>
    [Binding]
    public class FeedbackButtonViewModel : ViewModelMonoBehaviour
    {
        [Inject] private ConfigService _configService;
        [Inject] private IProfileProvider _profileProvider;

        [Binding]
        public void OnClick()
        {
            OnFeedback(_configService, _profileProvider);
        }

        public static void OnFeedback(ConfigService config, IProfileProvider profileProvider)
        {
            var email = config.GetDesignString("FeedbackEmail");
            var subject = Uri.EscapeDataString($"Feedback {profileProvider.Profile?.PlayerId}");
            Debug.Log($"Open feedback mail to {email}");
            Application.OpenURL($"mailto:{email}?subject={subject}");
        }
    }
}
