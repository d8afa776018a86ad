// Stand-ins for the engine's asset types. The project holds no art, so sprites, textures,
// materials, shaders, meshes, fonts, audio and animation clips are blank placeholders that keep the
// values set on them; a texture keeps real pixels so that what is drawn or encoded is real data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using StbImageWriteSharp;

namespace UnityEngine
{
    public static class Placeholders
    {
        public static bool IsArt(Type t) =>
            typeof(Sprite).IsAssignableFrom(t) || typeof(Texture).IsAssignableFrom(t) || typeof(Material).IsAssignableFrom(t)
            || typeof(Shader).IsAssignableFrom(t) || typeof(Mesh).IsAssignableFrom(t) || typeof(AudioClip).IsAssignableFrom(t)
            || typeof(AnimationClip).IsAssignableFrom(t) || typeof(Font).IsAssignableFrom(t);

        public static Type ByExtension(string ext)
        {
            switch (ext)
            {
                case ".png": case ".jpg": return typeof(Sprite);
                case ".mat": return typeof(Material);
                case ".shader": return typeof(Shader);
                case ".ogg": case ".mp3": case ".wav": return typeof(AudioClip);
                case ".anim": return typeof(AnimationClip);
                case ".mesh": return typeof(Mesh);
                default: return null;
            }
        }

        public static Object Create(Type t, string name)
        {
            if (t == typeof(Texture) || t == typeof(Texture2D)) return new Texture2D(2, 2) { name = name };
            if (t == typeof(Sprite)) return Sprite.Create(new Texture2D(2, 2) { name = name }, new Rect(0, 0, 2, 2), Vector2.one * 0.5f, name);
            if (t == typeof(Material)) return new Material((Shader)null) { name = name };
            if (t == typeof(AudioClip)) return AudioClip.Create(name, 44100, 1, 44100, false);
            var o = (Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text => Encoding.UTF8.GetString(m_Bytes);
        public byte[] bytes => m_Bytes;
        public override string ToString() => text;
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        Color32[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        /// <summary>
        /// mipChain is ignored and no mip levels are made.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            m_Pixels = new Color32[Math.Max(0, width * height)];
        }

        public TextureFormat format { get; }
        /// <summary>
        /// Each call makes a new texture whose pixels are default Color32, which is transparent
        /// black, where Unity returns one shared all-white texture.
        /// </summary>
        public static Texture2D whiteTexture => new Texture2D(4, 4);
        public static Texture2D blackTexture => new Texture2D(4, 4);

        public Color32[] GetPixels32() => (Color32[])m_Pixels.Clone();

        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length != m_Pixels.Length) throw new ArgumentException("Texture2D.SetPixels32: size of data does not match the texture");
            colors.CopyTo(m_Pixels, 0);
        }

        /// <summary>
        /// Out-of-range coordinates are always clamped, whatever wrapMode is, while Unity repeats
        /// them under Repeat wrapping.
        /// </summary>
        public Color GetPixel(int x, int y) => m_Pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];

        public void SetPixel(int x, int y, Color c)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[y * width + x] = c;
        }

        /// <summary>
        /// Apply does nothing here: pixels live only in this array, which is what GetPixels32 and
        /// the encoder read.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }

        public bool Resize(int w, int h)
        {
            width = w;
            height = h;
            m_Pixels = new Color32[w * h];
            return true;
        }

        /// <summary>Reads the size from PNG or JPEG bytes; the pixels of missing art stay blank.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == (byte)'P')
            {
                Resize((data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19], (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23]);
                return true;
            }
            for (int i = 2; i + 8 < data.Length; i++)
                if (data[i] == 0xFF && (data[i + 1] == 0xC0 || data[i + 1] == 0xC2))
                {
                    Resize((data[i + 7] << 8) | data[i + 8], (data[i + 5] << 8) | data[i + 6]);
                    return true;
                }
            return false;
        }

        /// <summary>Encodes the pixels as a baseline JPEG file.</summary>
        public byte[] EncodeToJPG() => EncodeToJPG(75);

        public byte[] EncodeToJPG(int quality) => ImageFiles.Jpeg(width, height, m_Pixels, quality);
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; }
        public static RenderTexture active { get; set; }
        public bool Create() => true;
        public void Release() { }
        /// <summary>
        /// Each call makes a new texture, where Unity pools temporary textures; in this stub
        /// nothing is pooled and ReleaseTemporary does nothing.
        /// </summary>
        public static RenderTexture GetTemporary(int w, int h, int d = 0) => new RenderTexture(w, h, d);
        public static void ReleaseTemporary(RenderTexture rt) { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// pivot keeps the normalized value given to Create, while Unity's pivot property is in
        /// pixels.
        /// </summary>
        public Vector2 pivot { get; private set; }
        /// <summary>
        /// Bounds assume 100 pixels per unit, ignoring any pixelsPerUnit passed to Create, and stay
        /// centred on the origin whatever the pivot is, while Unity uses the sprite's own
        /// pixelsPerUnit and pivot.
        /// </summary>
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, texture?.name);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot);

        internal static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, string name) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, name = name };
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader, where Unity gives null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; m_Values = new Dictionary<string, object>(source.m_Values); }

        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public int renderQueue { get; set; }

        public void SetColor(string name, Color value) => m_Values[name] = value;
        public Color GetColor(string name) => m_Values.TryGetValue(name, out object v) ? (Color)v : Color.white;
        public void SetTexture(string name, Texture value) => m_Values[name] = value;
        public Texture GetTexture(string name) => m_Values.TryGetValue(name, out object v) ? v as Texture : null;
        public void SetFloat(string name, float value) => m_Values[name] = value;
        public float GetFloat(string name) => m_Values.TryGetValue(name, out object v) ? (float)v : 0f;
        public void SetInt(string name, int value) => m_Values[name] = (float)value;
        public void SetVector(string name, Vector4 value) => m_Values[name] = value;
        /// <summary>
        /// Only names already set on this material count, unlike Unity, which asks the shader.
        /// </summary>
        public bool HasProperty(string name) => m_Values.ContainsKey(name);
        public bool SetPass(int pass) => true;
        public void EnableKeyword(string k) { }
        public void DisableKeyword(string k) { }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        /// <summary>
        /// Bounds stay a unit box until they are set, unlike Unity, where assigning triangles
        /// recalculates them.
        /// </summary>
        public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
    }

    public sealed class Font : Object
    {
    }

    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, MPEG = 13, OGGVORBIS = 14, WAV = 20 }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public bool LoadAudioData() => true;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0 };
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
        public float frameRate { get; set; } = 30f;
    }

    /// <summary>The image file format the encoder above writes (JPEG, through StbImageWriteSharp).</summary>
    static class ImageFiles
    {
        public static byte[] Jpeg(int w, int h, Color32[] px, int quality)
        {
            // The texture's rows run bottom-up, the file's top-down.
            var rgba = new byte[w * h * 4];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    Color32 c = px[(h - 1 - y) * w + x];
                    int i = (y * w + x) * 4;
                    rgba[i] = c.r; rgba[i + 1] = c.g; rgba[i + 2] = c.b; rgba[i + 3] = c.a;
                }
            var output = new MemoryStream();
            new ImageWriter().WriteJpg(rgba, w, h, ColorComponents.RedGreenBlueAlpha, output, Math.Clamp(quality, 1, 100));
            return output.ToArray();
        }
    }
}
