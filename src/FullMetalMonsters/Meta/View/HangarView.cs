/*
 * MonoBehaviour that only receives the hangar store view model through Zenject injection.
 */
using UnityEngine;

namespace FullMetalMonsters.Meta.View
{
    public class HangarView: MonoBehaviour
    {
        [Zenject.Inject] private HangarStoreViewModel _hangarStore;
    }
}
