/*
 * Binds a UI button that reads the community link from the design variable config and opens it
 * with Application.OpenURL.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.Meta.View
{
    [Binding]
    public class VKButtonViewModel : ViewModelMonoBehaviour
    {
        [Inject]
        private ConfigService configService;

        
        /// <summary>
        /// The link is read from config each time the button is clicked rather than cached.
        /// </summary>
        [Binding]
        public void OnVKButtonClick()
        {
            //Open VKCommunityLink
            var vkCommunityLink = configService.Get<DesignVariableConfigData>("LinkToVKCommunity").Value;
            Debug.Log("Open VKCommunityLink " + vkCommunityLink);
            Application.OpenURL(vkCommunityLink);
        }
        
    }
}
