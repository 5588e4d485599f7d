/*
 * Shows and hides the object by toggling its active state. IsVisible also turns false when a
 * parent is inactive.
 */
using UnityEngine;

namespace FullMetalMonsters.Meta.View
{
    public class RootMonoBehaviour : MonoBehaviour
    {
        public bool IsVisible => gameObject.activeInHierarchy;

        public Canvas Canvas { get; }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
