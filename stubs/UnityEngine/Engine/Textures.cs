// Stand-in for Unity's Texture, Texture2D, RenderTexture and Sprite, with the members the game calls: textures keep
// their size and pixels (Texture2D) in memory, and a sprite keeps its texture, rect and pivot.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7,
        BGRA32 = 14,
        DXT1 = 10,
        DXT5 = 12
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
        Mirror = 2,
        MirrorOnce = 3
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGBHalf = 2,
        Default = 7
    }

    public enum SpriteMeshType
    {
        FullRect = 0,
        Tight = 1
    }

    public class Texture : Object
    {
        protected int texWidth;
        protected int texHeight;

        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
        public int anisoLevel = 1;

        public virtual int width
        {
            get { return texWidth; }
            set { texWidth = value; }
        }

        public virtual int height
        {
            get { return texHeight; }
            set { texHeight = value; }
        }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public TextureFormat format = TextureFormat.RGBA32;
        public bool isReadable = true;

        // Not in Unity: a blank texture, for the stand-in's placeholder assets.
        public Texture2D() : this(2, 2)
        {
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// mipChain, and linear in the overload below, are ignored, so no mip levels exist, unlike
        /// Unity, which builds a mip chain when mipChain is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Reset(width, height);
            format = textureFormat;
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
            : this(width, height, textureFormat, mipChain)
        {
        }

        void Reset(int w, int h)
        {
            texWidth = Math.Max(0, w);
            texHeight = Math.Max(0, h);
            pixels = new Color[texWidth * texHeight];
        }

        public static Texture2D whiteTexture
        {
            get
            {
                Texture2D t = new Texture2D(4, 4);
                for (int i = 0; i < t.pixels.Length; i++)
                {
                    t.pixels[i] = Color.white;
                }
                return t;
            }
        }

        public static Texture2D blackTexture
        {
            get
            {
                Texture2D t = new Texture2D(4, 4);
                for (int i = 0; i < t.pixels.Length; i++)
                {
                    t.pixels[i] = Color.black;
                }
                return t;
            }
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < texWidth && y < texHeight)
            {
                pixels[y * texWidth + x] = color;
            }
        }

        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates are always clamped to the edge, whatever wrapMode is,
            // unlike Unity, which clamps or repeats them by the wrap mode.
            x = Math.Min(Math.Max(x, 0), Math.Max(texWidth - 1, 0));
            y = Math.Min(Math.Max(y, 0), Math.Max(texHeight - 1, 0));
            return pixels.Length == 0 ? new Color(0f, 0f, 0f, 0f) : pixels[y * texWidth + x];
        }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            // An array shorter than the texture fills only its own length without error; Unity
            // instead reports an error when the array is too small.
            Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
        }

        public Color32[] GetPixels32()
        {
            Color32[] result = new Color32[pixels.Length];
            for (int i = 0; i < pixels.Length; i++)
            {
                result[i] = pixels[i];
            }
            return result;
        }

        public void SetPixels32(Color32[] colors)
        {
            for (int i = 0; i < colors.Length && i < pixels.Length; i++)
            {
                pixels[i] = colors[i];
            }
        }

        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        /// <summary>
        /// makeNoLongerReadable is ignored and the pixels stay readable, unlike Unity, which drops
        /// the readable copy when it is true.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
        }

        public bool Resize(int width, int height)
        {
            Reset(width, height);
            return true;
        }

        /// <summary>
        /// Copies nothing: the texture keeps its pixels, unlike Unity, which reads them from the
        /// active render target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        // A real PNG (8-bit RGBA, rows from the top as PNG stores them; Unity's rows start at the bottom).
        public byte[] EncodeToPNG()
        {
            return PngWriter.Encode(texWidth, texHeight, pixels);
        }
    }

    public class RenderTexture : Texture
    {
        public int depth;
        public RenderTextureFormat format = RenderTextureFormat.Default;
        public int antiAliasing = 1;

        public static RenderTexture active;

        // Not in Unity: a blank render texture, for the stand-in's placeholder assets.
        public RenderTexture() : this(256, 256, 24)
        {
        }

        public RenderTexture(int width, int height, int depth)
        {
            texWidth = width;
            texHeight = height;
            this.depth = depth;
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth)
        {
            this.format = format;
        }

        /// <summary>
        /// Always true, even before Create, unlike Unity, which gives false until the texture is
        /// created.
        /// </summary>
        public bool IsCreated()
        {
            return true;
        }

        public bool Create()
        {
            return true;
        }

        public void Release()
        {
        }

        /// <summary>
        /// Each call makes a new texture, and ReleaseTemporary does nothing, unlike Unity, which
        /// reuses pooled textures.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0)
        {
            return new RenderTexture(width, height, depthBuffer);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }

    public class Sprite : Object
    {
        Texture2D spriteTexture;
        Rect spriteRect;
        Vector2 spritePivot;
        float ppu = 100f;

        // Not in Unity: a blank sprite, for the stand-in's placeholder assets.
        public Sprite()
        {
            spriteTexture = new Texture2D(2, 2);
            spriteRect = new Rect(0f, 0f, 2f, 2f);
            spritePivot = new Vector2(1f, 1f);
        }

        public Texture2D texture
        {
            get { return spriteTexture; }
        }

        public Rect rect
        {
            get { return spriteRect; }
        }

        public Rect textureRect
        {
            get { return spriteRect; }
        }

        // In pixels from the rect's bottom-left corner, as Unity reports it.
        public Vector2 pivot
        {
            get { return spritePivot; }
        }

        public float pixelsPerUnit
        {
            get { return ppu; }
        }

        public Vector4 border
        {
            get { return new Vector4(0f, 0f, 0f, 0f); }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.spriteTexture = texture;
            s.spriteRect = rect;
            s.spritePivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s.ppu = pixelsPerUnit;
            s.name = texture == null ? "" : texture.name;
            return s;
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude)
        {
            return Create(texture, rect, pivot, pixelsPerUnit);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
        {
            return Create(texture, rect, pivot, pixelsPerUnit);
        }

        /// <summary>
        /// extrude, meshType and border are dropped, so border stays zero, unlike Unity, which
        /// keeps the border given.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            return Create(texture, rect, pivot, pixelsPerUnit);
        }
    }

    static class PngWriter
    {
        static uint[] crcTable;

        internal static byte[] Encode(int width, int height, Color[] pixels)
        {
            byte[] raw = new byte[height * (width * 4 + 1)];
            int o = 0;
            for (int y = height - 1; y >= 0; y--)
            {
                raw[o++] = 0;
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    raw[o++] = c.r;
                    raw[o++] = c.g;
                    raw[o++] = c.b;
                    raw[o++] = c.a;
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            MemoryStream compressed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                z.Write(raw, 0, raw.Length);
            }
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteBigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4];
            WriteBigEndian(len, 0, (uint)data.Length);
            s.Write(len, 0, 4);
            byte[] body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++)
            {
                body[i] = (byte)type[i];
            }
            Array.Copy(data, 0, body, 4, data.Length);
            s.Write(body, 0, body.Length);
            byte[] crc = new byte[4];
            WriteBigEndian(crc, 0, Crc(body));
            s.Write(crc, 0, 4);
        }

        static uint Crc(byte[] data)
        {
            if (crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xedb88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                crcTable = table;
            }
            uint crc = 0xffffffffu;
            foreach (byte b in data)
            {
                crc = crcTable[(crc ^ b) & 0xff] ^ (crc >> 8);
            }
            return crc ^ 0xffffffffu;
        }
    }
}
