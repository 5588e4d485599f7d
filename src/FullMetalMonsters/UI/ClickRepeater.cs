/*
 * Holds a button in a pressed state while the pointer is down, or while a drag on the linked
 * ViewPane runs that began during the press or shortly after it. Each change of state swaps the
 * target sprite when a graphic is set and invokes OnChanged. Update also invokes OnChanged on
 * every frame the button stays pressed, which repeats the click.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace FullMetalMonsters.UI
{
    [RequireComponent(typeof(Button))]
    public class ClickRepeater : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IViewPaneListener
    {
        private bool _pressed;
        private bool _viewPanePressed;
        
        [SerializeField] private ViewPane _pane;
        
        [SerializeField] private float _repeatedTimer;

        public UnityEvent OnChanged = new UnityEvent();

        [SerializeField] private Sprite _pressedSprite;
        [SerializeField] private Sprite _uppedSprite;
        [SerializeField] private Image _targetGraphic;
        
        private float _timeToRepeat;
        IDisposable _subscription;

        void OnEnable()
        {
            _subscription = _pane?.AddListener(this);
        }

        void OnDisable()
        {
            // Clearing both flags on disable stops a held button from staying pressed when it is
            // re-enabled.
            _pressed = _viewPanePressed = false;
            CallChanged();
        }

        void OnDestroy()
        {
            _subscription?.Dispose();
        }
        
        public void OnBeginDrag()
        {
            // _timeToRepeat is the grace time left after release. Example: with _repeatedTimer
            // 0.3, a drag starting 0.2 s after release finds 0.1 left and counts as pressed.
            if(_pressed || _timeToRepeat > 0)
                ViewPanePressed = true;
        }
        
        public void OnEndDrag()
        {
            ViewPanePressed = false;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            Pressed = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Pressed = false;
            // Release starts the grace window in which a pane drag still counts as a press.
            _timeToRepeat = _repeatedTimer;
        }

        void Update()
        {
            if (_timeToRepeat > 0)
            {
                _timeToRepeat -= Time.deltaTime;
            }

            if (IsPressed)
            {
                OnChanged.Invoke();
            }
        }

        public bool Pressed
        {
            set
            {
                _pressed = value;
                CallChanged();
            }
        }

        public bool ViewPanePressed
        {
            set
            {
                _viewPanePressed = value;
                CallChanged();
            }
        }

        public bool IsPressed
        {
            get { return _viewPanePressed || _pressed; }
            // The setter ignores its value; set Pressed or ViewPanePressed instead.
            set { }
        }

        private void CallChanged()
        {
            if (_targetGraphic != null)
            {
                _targetGraphic.sprite = IsPressed ? _pressedSprite : _uppedSprite;
            }
            
            OnChanged.Invoke();
        }
    }
}
