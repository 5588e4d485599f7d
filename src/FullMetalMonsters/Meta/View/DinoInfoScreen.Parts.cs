using FullMetalMonsters.Configs;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.UI;

namespace FullMetalMonsters.Meta.View
{
    public partial class DinoInfoScreen
    {
        /// <summary>
        /// Rebuilds the screen for the hangar's selected monster: next level, currency icon,
        /// weapon cards, abilities and every binding. Does nothing while no monster is selected.
        /// </summary>
        private void OnDinoChanged()
        {
            if (_hangarModel.SelectedDino == null)
            {
                return;
            }

            _nextUpgrade = DinoPrice.Hangar?.GetUpgradeInfo() as DinoConfigData;
            SetCurrencyIcon(DinoPrice.CurrencyIconPath);
            RefreshWeaponSlots();
            RefreshAbilitiesList();
            this.AllProperiesChange();
        }
    }
}
