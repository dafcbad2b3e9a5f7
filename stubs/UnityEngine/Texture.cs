// Stand-in for Unity's Texture, Texture2D and Cubemap: real pixel arrays (rows bottom-up, as Unity
// keeps them); PNG/JPEG decoded with StbImageSharp.
using System;
using System.Collections.Generic;
using System.Linq;
using StbImageSharp;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public enum CubemapFace { PositiveX, NegativeX, PositiveY, NegativeY, PositiveZ, NegativeZ }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            pixels = new Color[width * height];
        }

        // The picture in the bytes, or null when they are no PNG/JPEG.
        internal static Texture2D Decode(byte[] bytes)
        {
            ImageResult image;
            try { image = ImageResult.FromMemory(bytes, ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return null; }
            bool alpha = image.SourceComp == ColorComponents.RedGreenBlueAlpha || image.SourceComp == ColorComponents.GreyAlpha;
            var t = new Texture2D(image.Width, image.Height, alpha ? TextureFormat.RGBA32 : TextureFormat.RGB24, true);
            for (int y = 0; y < image.Height; y++)
                for (int x = 0; x < image.Width; x++)
                {
                    int i = ((image.Height - 1 - y) * image.Width + x) * 4;
                    var d = image.Data;
                    t.pixels[y * image.Width + x] = new Color(d[i] / 255f, d[i + 1] / 255f, d[i + 2] / 255f, d[i + 3] / 255f);
                }
            return t;
        }

        // Only the base level is kept; every mip level reads and writes it.
        public Color[] GetPixels() => (Color[])pixels.Clone();

        public Color[] GetPixels(int miplevel) => GetPixels();

        public void SetPixels(Color[] colors, int miplevel)
        {
            if (colors.Length != pixels.Length)
                throw new ArgumentException("Texture2D.SetPixels: array size " + colors.Length + " is not " + width + "x" + height);
            colors.CopyTo(pixels, 0);
        }

        // Coordinates wrap around (Unity's default wrap mode, Repeat).
        public Color GetPixel(int x, int y) => pixels[Wrap(y, height) * width + Wrap(x, width)];

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && x < width && y >= 0 && y < height) pixels[y * width + x] = color;
        }

        public Color GetPixelBilinear(float u, float v)
        {
            float fx = u * width - 0.5f, fy = v * height - 0.5f;
            int x = (int)Math.Floor(fx), y = (int)Math.Floor(fy);
            float tx = fx - x, ty = fy - y;
            Color bottom = Mix(GetPixel(x, y), GetPixel(x + 1, y), tx);
            Color top = Mix(GetPixel(x, y + 1), GetPixel(x + 1, y + 1), tx);
            return Mix(bottom, top, ty);
        }

        /// <summary>
        /// Does nothing, as the pixel array is all there is; in Unity, Apply uploads the set pixels
        /// to the GPU.
        /// </summary>
        public void Apply() { }

        static int Wrap(int i, int n) => ((i % n) + n) % n;

        static Color Mix(Color a, Color b, float t) =>
            new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }

    public class Cubemap : Texture
    {
        readonly Color[][] faces = new Color[6][];
        readonly HashSet<CubemapFace> set = new HashSet<CubemapFace>(), applied = new HashSet<CubemapFace>();

        /// <summary>
        /// The format and mipmap arguments are not kept, whereas Unity's Cubemap keeps its format.
        /// </summary>
        public Cubemap(int size, TextureFormat format, bool mipmap)
        {
            width = height = size;
            for (int i = 0; i < 6; i++) faces[i] = new Color[size * size];
        }

        public void SetPixels(Color[] colors, CubemapFace face)
        {
            if (colors.Length != width * width)
                throw new ArgumentException("Cubemap.SetPixels: array size " + colors.Length + " is not " + width + "x" + width);
            colors.CopyTo(faces[(int)face], 0);
            set.Add(face);
        }

        public Color[] GetPixels(CubemapFace face) => (Color[])faces[(int)face].Clone();

        // Like Unity, set pixels become visible with Apply.
        public void Apply() => applied.UnionWith(set);

        // Not Unity: the faces whose pixels were set and applied (shown), in face order, for the player.
        public IEnumerable<CubemapFace> FacesSet => applied.OrderBy(f => f);
    }
}
