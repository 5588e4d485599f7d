/*
 * Shows and hides a screen in one of two ways, picked per instance by the serialized
 * UseOldShowHide flag: toggling the whole GameObject, or enabling only the Canvas while the object
 * stays active. Awake applies _startEnabled through the virtual Show or Hide, so subclass
 * overrides also run for the initial state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FullMetalMonsters.UI
{
    [RequireComponent(typeof(GraphicRaycaster))]
    [RequireComponent(typeof(Canvas))]
    public abstract class BaseScreenUiViewModel : ViewModelMonoBehaviour
    {
        [SerializeField] private bool UseOldShowHide;
        
        [SerializeField] private bool _startEnabled;
        [SerializeField] private Canvas _canvas;

        public bool IsVisible
        {
            get
            {
                if (!UseOldShowHide)
                {
                    // In this mode, an inactive GameObject with an enabled canvas still reports
                    // visible.
                    return _canvas.enabled;
                }
                else
                {
                    return gameObject.activeInHierarchy;
                }
            }
        }

        protected virtual void Awake()
        {
            if (!_startEnabled)
            {
                Hide();
                return;
            }
            
            Show();
        }

        public virtual void Show()
        {
            if (UseOldShowHide)
            {
                gameObject.SetActive(true);
            }
            else
            {
                _canvas.enabled = true;
            }
        }

        public virtual void Hide()
        {
            if (UseOldShowHide)
            {
                gameObject.SetActive(false);
            }
            else
            {
                _canvas.enabled = false;
            }
        }
    }
}
