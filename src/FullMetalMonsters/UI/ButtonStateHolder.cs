/*
 * Tracks pointer down and up on a Button and turns each fresh press into a Clicked pulse, raising
 * OnChanged whenever Clicked flips.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace FullMetalMonsters.UI
{
    [RequireComponent(typeof(Button))]
    public class ButtonStateHolder : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public UnityEvent OnChanged = new UnityEvent();

        private bool _pressed;
        private bool _clicked;
        
        public void OnPointerDown(PointerEventData eventData)
        {
            Pressed = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Pressed = false;
        }

        public bool Pressed
        {
            get { return _pressed; }
            set
            {
                // Clicked goes true only on a false-to-true press; every other set clears it.
                // Example: pointer down fires OnChanged with Clicked true, and pointer up fires it
                // again with Clicked false, so listeners see two events per press.
                if (!_pressed && value == true)
                {
                    Clicked = true;
                }
                else
                {
                    Clicked = false;
                }

                _pressed = value;
            }
        }

        public bool Clicked
        {
            get { return _clicked; }
            set
            {
                // Returning early on an equal value limits OnChanged to real flips.
                if (_clicked == value)
                {
                    return;
                }

                _clicked = value;
                OnChanged.Invoke();
            }
        }
    }
}
