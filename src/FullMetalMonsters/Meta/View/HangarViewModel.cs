/*
 * Hangar screen view model that identifies itself as HangarScreen and reports that the dino is
 * shown and battles are available.
 */
using FullMetalMonsters.Store;
using FullMetalMonsters.UI;
using UnityWeld.Binding;
using static FullMetalMonsters.Meta.Shared.WeaponInstanceExtension;
using Zenject;


namespace FullMetalMonsters.Meta.View
{
    [Binding]
    public class HangarViewModel : BaseScreenUiViewModel, IScreenUi
    {
        public PredefinedConstants.ScreenId ScreenId => PredefinedConstants.ScreenId.HangarScreen;
        public bool ShowDino => true;
        public bool IsBattleAvailable => true;
    }
}
