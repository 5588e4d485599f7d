using FullMetalMonsters.UI;
using UnityWeld.Binding;

namespace FullMetalMonsters.Meta.View
{
    /// <summary>
    /// The hangar's upgrade panel, bound from the scene hierarchy.
    /// </summary>
    [Binding]
    public class HangarUpgradeViewModel : ViewModelMonoBehaviour
    {
    }
}
