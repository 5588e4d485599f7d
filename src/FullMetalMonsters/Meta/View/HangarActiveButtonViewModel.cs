using FullMetalMonsters.UI;
using UnityWeld.Binding;

namespace FullMetalMonsters.Meta.View
{
    /// <summary>
    /// The hangar's active button; the menu takes it at injection.
    /// </summary>
    [Binding]
    public class HangarActiveButtonViewModel : ViewModelMonoBehaviour
    {
    }
}
