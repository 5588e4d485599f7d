/*
 * Cheats window referencing a ConfigCheatElement prefab and a content rect.
 */
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.UI
{
    public class ConfigCheatsWindow : CheatsWindow
    {
        [SerializeField] private ConfigCheatElement _prefab;
        [SerializeField] private RectTransform _content;
    }
}
