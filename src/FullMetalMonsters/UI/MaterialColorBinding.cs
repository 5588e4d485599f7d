/*
 * Reads and writes the color of the attached renderer's material, looking up the renderer on every
 * access.
 */
using UnityEngine;

namespace FullMetalMonsters.UI
{
    [RequireComponent(typeof(Renderer))]
    public class MaterialColorBinding : MonoBehaviour
    {
        public Color Color
        {
            get { return GetComponent<Renderer>().material.color; }
            set{GetComponent<Renderer>().material.color = value;}
        }
    }
}
