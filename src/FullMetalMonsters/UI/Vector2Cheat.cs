/*
 * A view model component with no members and without the Binding attribute.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityWeld.Binding;

namespace FullMetalMonsters.UI
{
    public class Vector2Cheat : ViewModelMonoBehaviour
    {

    }
}
