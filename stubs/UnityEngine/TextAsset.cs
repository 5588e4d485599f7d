// Stand-in for the Unity engine's TextAsset (UnityEngine): the text or bytes of a resource file.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset(string text)
        {
            data = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(byte[] bytes)
        {
            data = bytes;
        }

        public string text => Encoding.UTF8.GetString(data);

        public byte[] bytes => data;

        public override string ToString()
        {
            return text;
        }
    }
}
