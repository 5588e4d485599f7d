/*
 * A MonoBehaviour type with no fields or methods of its own.
 */
namespace FullMetalMonsters
{
    using Core;
    using UnityEngine;

    public class ShieldView : MonoBehaviour
    {
    }
}
