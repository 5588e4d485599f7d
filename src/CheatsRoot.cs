/*
 * Cheats UI root component implementing ICheatsRoot, holding inspector references to the windows
 * container, top panel, cheats button and top panel button.
 */
using FullMetalMonsters.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityWeld.Binding;
using Zenject;

public class CheatsRoot : MonoBehaviour, ICheatsRoot
{
    [SerializeField] private Transform _cheatsWidowsRoot;
    [SerializeField] private Transform _topPanelRoot;
    [SerializeField] private Transform _cheatsButton;
    [SerializeField] private ButtonCheat _topPanelButton;
}
