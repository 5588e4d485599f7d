/*
 * Tags a GameObject with a MaterialType value set in the inspector.
 */
using UnityEngine;

public class MaterialTypeComponent : MonoBehaviour
{
    public MaterialType Type;
}
