/*
 * Config cheat row component holding a label, a root rect and a Vector2 floatValues that defaults
 * to (-100, 100).
 */
using UnityEngine;
using UnityEngine.UI;
using UnityWeld.Binding;

namespace FullMetalMonsters.UI
{
    public class ConfigCheatElement : MonoBehaviour
    {
        [SerializeField] private Text _text;
        [SerializeField] private RectTransform _root;
        [SerializeField] private Vector2 floatValues = new Vector2(-100f, 100f);
    }
}
