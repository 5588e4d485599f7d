// Stand-in for the Unity engine's Material (UnityEngine): keeps its colour and render queue; shader properties are accepted and dropped.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public int renderQueue { get; set; } = -1;

        public void SetColor(string name, Color value)
        {
            if (name == "_Color")
            {
                color = value;
            }
        }

        public void SetFloat(string name, float value)
        {
        }

        public void SetInt(string name, int value)
        {
        }

        public void SetVector(string name, Vector4 value)
        {
        }

        public void SetVectorArray(string name, List<Vector4> values)
        {
        }
    }
}
