// Stand-in for the Unity engine's Texture2D (UnityEngine): keeps its size; pixels are dropped, nothing is encoded or decoded.
using System;

namespace UnityEngine
{
    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
        }

        public static Texture2D blackTexture => new Texture2D(4, 4);

        public void SetPixels(Color[] colors)
        {
        }

        public void Apply()
        {
        }

        public bool LoadImage(byte[] data)
        {
            return false;
        }

        public byte[] EncodeToPNG()
        {
            return Array.Empty<byte>();
        }
    }
}
