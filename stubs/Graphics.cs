// Stand-in for Unity's graphics types (UnityEngine.Gradient, Texture2D, Sprite, SpriteRenderer, CanvasGroup).
// There is no GPU: a texture is an array of colours, and its encoders hand the pixels to Magick.NET.
using System;
using System.Linq;
using ImageMagick;

namespace UnityEngine
{
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color color, float time) { this.color = color; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha, time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    public class Gradient
    {
        private GradientColorKey[] colorKeys = new GradientColorKey[0];
        private GradientAlphaKey[] alphaKeys = new GradientAlphaKey[0];

        public void SetKeys(GradientColorKey[] colors, GradientAlphaKey[] alphas)
        {
            colorKeys = colors.OrderBy(k => k.time).ToArray();
            alphaKeys = alphas.OrderBy(k => k.time).ToArray();
        }

        /// <summary>Each channel is linear between the keys around t and holds the end keys outside them; no key gives opaque white.</summary>
        public Color Evaluate(float t)
        {
            Color c = Color.white;
            if (colorKeys.Length > 0)
            {
                var (a, b, f) = Around(colorKeys, k => k.time, t);
                Color ca = colorKeys[a].color, cb = colorKeys[b].color;
                c = new Color(ca.r + (cb.r - ca.r) * f, ca.g + (cb.g - ca.g) * f, ca.b + (cb.b - ca.b) * f);
            }
            if (alphaKeys.Length > 0)
            {
                var (a, b, f) = Around(alphaKeys, k => k.time, t);
                c.a = alphaKeys[a].alpha + (alphaKeys[b].alpha - alphaKeys[a].alpha) * f;
            }
            return c;
        }

        /// <summary>The keys before and after t, and how far t lies between them.</summary>
        private static (int a, int b, float f) Around<T>(T[] keys, Func<T, float> time, float t)
        {
            int b = Array.FindIndex(keys, k => time(k) >= t);
            if (b < 0) return (keys.Length - 1, keys.Length - 1, 0);
            if (b == 0) return (0, 0, 0);
            return (b - 1, b, (t - time(keys[b - 1])) / (time(keys[b]) - time(keys[b - 1])));
        }
    }

    public class Texture2D : Object
    {
        public readonly int width, height;
        private readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>y counts up from the bottom row.</summary>
        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
        /// <summary>
        /// Coordinates are not clamped or repeated by wrap mode as in Unity; they index the array
        /// directly.
        /// </summary>
        public Color GetPixel(int x, int y) => pixels[y * width + x];
        /// <summary>
        /// Empty here because pixels are read straight from the array, whereas in Unity Apply
        /// uploads SetPixel changes to the GPU.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG() => Encode(MagickFormat.Png);
        public byte[] EncodeToJPG() => Encode(MagickFormat.Jpg);
        public byte[] EncodeToTGA() => Encode(MagickFormat.Tga);
        public byte[] EncodeToEXR() => Encode(MagickFormat.Exr);

        /// <summary>The files hold the top row first.</summary>
        private byte[] Encode(MagickFormat format)
        {
            var bytes = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color c = GetPixel(x, height - 1 - y);
                    int i = (y * width + x) * 4;
                    bytes[i] = ToByte(c.r);
                    bytes[i + 1] = ToByte(c.g);
                    bytes[i + 2] = ToByte(c.b);
                    bytes[i + 3] = ToByte(c.a);
                }
            using var image = new MagickImage();
            image.ReadPixels(bytes, new PixelReadSettings((uint)width, (uint)height, StorageType.Char, PixelMapping.RGBA));
            return image.ToByteArray(format);
        }

        private static byte ToByte(float f) => (byte)MathF.Round(Math.Clamp(f, 0, 1) * 255);
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        /// <summary>
        /// rect and pivot are ignored here; Unity uses them to cut the sprite from the texture and
        /// to place it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = $"{texture.width}x{texture.height}" };
        public override string ToString() => name;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public int sortingOrder;
        public override string ToString() => $"sprite {sprite} order {sortingOrder}";
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
        public override string ToString() => $"alpha {alpha:0.##}" + (blocksRaycasts ? "" : " no clicks");
    }
}
