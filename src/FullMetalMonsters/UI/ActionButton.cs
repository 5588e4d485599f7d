/*
 * Turns calls to its three public callback methods into C# events and keeps IsPressed in step with
 * press and release calls. With no subscriber, each call only updates state.
 */
using System;
using UnityEngine;

namespace FullMetalMonsters.UI
{
    public interface IActionButton
    {
        event Action OnClicked;
        event Action OnPressed;
        event Action OnReleased;
        bool IsPressed { get; }
    }
    
    public class ActionButton : MonoBehaviour, IActionButton
    {
        public event Action OnClicked;
        public event Action OnPressed;
        public event Action OnReleased;
        public bool IsPressed { get; private set; }

        public void OnClickedCallback()
        {
            OnClicked?.Invoke();
        }

        public void OnPressedCallback()
        {
            // Set before the event fires, so OnPressed handlers already read true.
            IsPressed = true;
            OnPressed?.Invoke();
        }
        
        public void OnReleasedCallback()
        {
            IsPressed = false;
            OnReleased?.Invoke();
        }
    }
}
