/*
 * Dropdown-bound cheat component exposing a string callback for item selection.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Dropdown))]
public class DropdownCheat : MonoBehaviour
{
    public System.Action<string> OnItemSelected;
}
