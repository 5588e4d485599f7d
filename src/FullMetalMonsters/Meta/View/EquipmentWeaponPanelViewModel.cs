using FullMetalMonsters.UI;
using UnityWeld.Binding;

namespace FullMetalMonsters.Meta.View
{
    /// <summary>
    /// The equipment screen's panel of the selected monster's weapons.
    /// </summary>
    [Binding]
    public class EquipmentWeaponPanelViewModel : ViewModelMonoBehaviour
    {
    }
}
