/*
 * Exposes its GameObject's own active flag as a bindable property; reading uses activeSelf, so
 * inactive parents are ignored.
 */
using UnityEngine;

namespace FullMetalMonsters.UI
{
    public class GameObjectBinding : MonoBehaviour
    {
        public bool GameObjectEnabled
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }
    }
}
