// Stand-in for the Unity engine's Texture2D (UnityEngine): keeps its size and pixels (bottom row first); PNG encoding and decoding hand on to BigGustave.
using System;
using BigGustave;

namespace UnityEngine
{
    /// <summary>
    /// Pixels live in a managed Color array (row y=0 at the bottom, index y * width + x) instead of
    /// GPU memory, so SetPixels takes effect at once and Apply has nothing to upload.
    /// </summary>
    public sealed class Texture2D : Texture
    {
        private Color[] _pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
        }

        /// <summary>
        /// The format and mip chain are ignored in this stub, unlike Unity; pixels are always
        /// stored as Color values.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
        }

        public static Texture2D blackTexture => new Texture2D(4, 4);

        public void SetPixels(Color[] colors)
        {
            _pixels = (Color[]) colors.Clone();
        }

        public void Apply()
        {
        }

        /// <summary>
        /// Only data that BigGustave opens as PNG loads here, unlike Unity, which also reads JPG;
        /// any decode failure returns false and keeps the old pixels.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            Png png;
            try
            {
                png = Png.Open(data, new PngOpenerSettings());
            }
            catch (Exception)
            {
                return false;
            }

            width = png.Width;
            height = png.Height;
            _pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    var pixel = png.GetPixel(x, height - 1 - y);
                    _pixels[y * width + x] = new Color(pixel.R / 255f, pixel.G / 255f, pixel.B / 255f, pixel.A / 255f);
                }
            }

            return true;
        }

        public byte[] EncodeToPNG()
        {
            var builder = PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    var color = _pixels[y * width + x];
                    builder.SetPixel(new Pixel(ToByte(color.r), ToByte(color.g), ToByte(color.b), ToByte(color.a), false), x, height - 1 - y);
                }
            }

            return builder.Save();
        }

        private static byte ToByte(float value)
        {
            return (byte) Math.Round(Mathf.Clamp01(value) * 255f);
        }
    }
}
