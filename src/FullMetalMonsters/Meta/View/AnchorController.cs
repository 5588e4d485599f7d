/*
 * Exposes a single horizontal anchor value for a RectTransform.
 */
using UnityEngine;

namespace FullMetalMonsters.Meta.View
{
    public class AnchorController : MonoBehaviour
    {
        public float anchorX
        {
            get
            {
                return GetComponent<RectTransform>().anchorMin.x;
            }
            set
            {
                // Writing collapses anchorMin.x and anchorMax.x to one value and zeroes
                // anchoredPosition, so the element sits exactly at that fraction of its parent.
                var a = GetComponent<RectTransform>().anchorMin;
                a.x = value;
                GetComponent<RectTransform>().anchorMin = a;
                
                a = GetComponent<RectTransform>().anchorMax;
                a.x = value;
                GetComponent<RectTransform>().anchorMax = a;
                
                GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            }
        }

        /// <summary>
        /// Only stores the value and does not touch the RectTransform.
        /// </summary>
        public float anchory { get; set; }
    }
}
