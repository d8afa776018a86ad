// Stand-ins for the engine's asset types. The project holds no art, so sprites, textures,
// materials, shaders, meshes, fonts, audio and animation clips are blank placeholders that keep the
// values set on them; a texture keeps real pixels so that what is drawn or encoded is real data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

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

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            m_Pixels = new Color32[Math.Max(0, width * height)];
        }

        public TextureFormat format { get; }
        public static Texture2D whiteTexture => new Texture2D(4, 4);
        public static Texture2D blackTexture => new Texture2D(4, 4);

        public Color32[] GetPixels32() => (Color32[])m_Pixels.Clone();

        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length != m_Pixels.Length) throw new ArgumentException("Texture2D.SetPixels32: size of data does not match the texture");
            colors.CopyTo(m_Pixels, 0);
        }

        public Color GetPixel(int x, int y) => m_Pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];

        public void SetPixel(int x, int y, Color c)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[y * width + x] = c;
        }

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
        public static RenderTexture GetTemporary(int w, int h, int d = 0) => new RenderTexture(w, h, d);
        public static void ReleaseTemporary(RenderTexture rt) { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0));

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, texture?.name);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot);

        internal static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, string name) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, name = name };
    }

    public sealed class Shader : Object
    {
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
        public bool HasProperty(string name) => m_Values.ContainsKey(name);
        public bool SetPass(int pass) => true;
        public void EnableKeyword(string k) { }
        public void DisableKeyword(string k) { }
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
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

    /// <summary>The image file format the encoder above writes (baseline JPEG).</summary>
    static class ImageFiles
    {
        // Baseline JPEG, 4:4:4, standard Huffman tables.
        static readonly byte[] ZigZag = {
            0,1,8,16,9,2,3,10,17,24,32,25,18,11,4,5,12,19,26,33,40,48,41,34,27,20,13,6,7,14,21,28,
            35,42,49,56,57,50,43,36,29,22,15,23,30,37,44,51,58,59,52,45,38,31,39,46,53,60,61,54,47,55,62,63 };
        static readonly byte[] LumQ = {
            16,11,10,16,24,40,51,61,12,12,14,19,26,58,60,55,14,13,16,24,40,57,69,56,14,17,22,29,51,87,80,62,
            18,22,37,56,68,109,103,77,24,35,55,64,81,104,113,92,49,64,78,87,103,121,120,101,72,92,95,98,112,100,103,99 };
        static readonly byte[] ChrQ = {
            17,18,24,47,99,99,99,99,18,21,26,66,99,99,99,99,24,26,56,99,99,99,99,99,47,66,99,99,99,99,99,99,
            99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99,99 };
        static readonly byte[] DcLumBits = { 0, 1, 5, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0 };
        static readonly byte[] DcLumVal = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
        static readonly byte[] DcChrBits = { 0, 3, 1, 1, 1, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0 };
        static readonly byte[] AcLumBits = { 0, 2, 1, 3, 3, 2, 4, 3, 5, 5, 4, 4, 0, 0, 1, 0x7d };
        static readonly byte[] AcLumVal = {
            0x01,0x02,0x03,0x00,0x04,0x11,0x05,0x12,0x21,0x31,0x41,0x06,0x13,0x51,0x61,0x07,0x22,0x71,0x14,0x32,0x81,0x91,0xa1,0x08,
            0x23,0x42,0xb1,0xc1,0x15,0x52,0xd1,0xf0,0x24,0x33,0x62,0x72,0x82,0x09,0x0a,0x16,0x17,0x18,0x19,0x1a,0x25,0x26,0x27,0x28,
            0x29,0x2a,0x34,0x35,0x36,0x37,0x38,0x39,0x3a,0x43,0x44,0x45,0x46,0x47,0x48,0x49,0x4a,0x53,0x54,0x55,0x56,0x57,0x58,0x59,
            0x5a,0x63,0x64,0x65,0x66,0x67,0x68,0x69,0x6a,0x73,0x74,0x75,0x76,0x77,0x78,0x79,0x7a,0x83,0x84,0x85,0x86,0x87,0x88,0x89,
            0x8a,0x92,0x93,0x94,0x95,0x96,0x97,0x98,0x99,0x9a,0xa2,0xa3,0xa4,0xa5,0xa6,0xa7,0xa8,0xa9,0xaa,0xb2,0xb3,0xb4,0xb5,0xb6,
            0xb7,0xb8,0xb9,0xba,0xc2,0xc3,0xc4,0xc5,0xc6,0xc7,0xc8,0xc9,0xca,0xd2,0xd3,0xd4,0xd5,0xd6,0xd7,0xd8,0xd9,0xda,0xe1,0xe2,
            0xe3,0xe4,0xe5,0xe6,0xe7,0xe8,0xe9,0xea,0xf1,0xf2,0xf3,0xf4,0xf5,0xf6,0xf7,0xf8,0xf9,0xfa };
        static readonly byte[] AcChrBits = { 0, 2, 1, 2, 4, 4, 3, 4, 7, 5, 4, 4, 0, 1, 2, 0x77 };
        static readonly byte[] AcChrVal = {
            0x00,0x01,0x02,0x03,0x11,0x04,0x05,0x21,0x31,0x06,0x12,0x41,0x51,0x07,0x61,0x71,0x13,0x22,0x32,0x81,0x08,0x14,0x42,0x91,
            0xa1,0xb1,0xc1,0x09,0x23,0x33,0x52,0xf0,0x15,0x62,0x72,0xd1,0x0a,0x16,0x24,0x34,0xe1,0x25,0xf1,0x17,0x18,0x19,0x1a,0x26,
            0x27,0x28,0x29,0x2a,0x35,0x36,0x37,0x38,0x39,0x3a,0x43,0x44,0x45,0x46,0x47,0x48,0x49,0x4a,0x53,0x54,0x55,0x56,0x57,0x58,
            0x59,0x5a,0x63,0x64,0x65,0x66,0x67,0x68,0x69,0x6a,0x73,0x74,0x75,0x76,0x77,0x78,0x79,0x7a,0x82,0x83,0x84,0x85,0x86,0x87,
            0x88,0x89,0x8a,0x92,0x93,0x94,0x95,0x96,0x97,0x98,0x99,0x9a,0xa2,0xa3,0xa4,0xa5,0xa6,0xa7,0xa8,0xa9,0xaa,0xb2,0xb3,0xb4,
            0xb5,0xb6,0xb7,0xb8,0xb9,0xba,0xc2,0xc3,0xc4,0xc5,0xc6,0xc7,0xc8,0xc9,0xca,0xd2,0xd3,0xd4,0xd5,0xd6,0xd7,0xd8,0xd9,0xda,
            0xe2,0xe3,0xe4,0xe5,0xe6,0xe7,0xe8,0xe9,0xea,0xf2,0xf3,0xf4,0xf5,0xf6,0xf7,0xf8,0xf9,0xfa };

        static (int[] code, int[] size) Huff(byte[] bits, byte[] vals)
        {
            var code = new int[256];
            var size = new int[256];
            int c = 0, k = 0;
            for (int len = 1; len <= 16; len++)
            {
                for (int i = 0; i < bits[len - 1]; i++)
                {
                    code[vals[k]] = c++;
                    size[vals[k]] = len;
                    k++;
                }
                c <<= 1;
            }
            return (code, size);
        }

        sealed class BitWriter
        {
            public readonly MemoryStream S = new MemoryStream();
            int m_Acc, m_Count;
            public void Write(int code, int size)
            {
                for (int i = size - 1; i >= 0; i--)
                {
                    m_Acc = (m_Acc << 1) | ((code >> i) & 1);
                    if (++m_Count == 8)
                    {
                        S.WriteByte((byte)m_Acc);
                        if (m_Acc == 0xFF) S.WriteByte(0);
                        m_Acc = 0;
                        m_Count = 0;
                    }
                }
            }
            public void Flush() { while (m_Count != 0) Write(1, 1); }
        }

        public static byte[] Jpeg(int w, int h, Color32[] px, int quality)
        {
            quality = Math.Clamp(quality, 1, 100);
            int scale = quality < 50 ? 5000 / quality : 200 - quality * 2;
            byte[] Q(byte[] basis)
            {
                var q = new byte[64];
                for (int i = 0; i < 64; i++) q[i] = (byte)Math.Clamp((basis[i] * scale + 50) / 100, 1, 255);
                return q;
            }
            byte[] lq = Q(LumQ), cq = Q(ChrQ);
            var outS = new MemoryStream();
            void Marker(int m, byte[] data)
            {
                outS.WriteByte(0xFF); outS.WriteByte((byte)m);
                outS.WriteByte((byte)((data.Length + 2) >> 8)); outS.WriteByte((byte)(data.Length + 2));
                outS.Write(data);
            }
            outS.WriteByte(0xFF); outS.WriteByte(0xD8);
            Marker(0xE0, new byte[] { (byte)'J', (byte)'F', (byte)'I', (byte)'F', 0, 1, 1, 0, 0, 1, 0, 1, 0, 0 });
            var dqt = new List<byte> { 0 };
            for (int i = 0; i < 64; i++) dqt.Add(lq[ZigZag[i]]);
            dqt.Add(1);
            for (int i = 0; i < 64; i++) dqt.Add(cq[ZigZag[i]]);
            Marker(0xDB, dqt.ToArray());
            Marker(0xC0, new byte[] { 8, (byte)(h >> 8), (byte)h, (byte)(w >> 8), (byte)w, 3, 1, 0x11, 0, 2, 0x11, 1, 3, 0x11, 1 });
            var dht = new List<byte>();
            void Table(int cls, byte[] bits, byte[] vals) { dht.Add((byte)cls); dht.AddRange(bits); dht.AddRange(vals); }
            Table(0x00, DcLumBits, DcLumVal);
            Table(0x10, AcLumBits, AcLumVal);
            Table(0x01, DcChrBits, DcLumVal);
            Table(0x11, AcChrBits, AcChrVal);
            Marker(0xC4, dht.ToArray());
            Marker(0xDA, new byte[] { 3, 1, 0x00, 2, 0x11, 3, 0x11, 0, 63, 0 });

            var dcL = Huff(DcLumBits, DcLumVal); var acL = Huff(AcLumBits, AcLumVal);
            var dcC = Huff(DcChrBits, DcLumVal); var acC = Huff(AcChrBits, AcChrVal);
            var bw = new BitWriter();
            int[] pred = new int[3];
            var block = new float[3][] { new float[64], new float[64], new float[64] };
            for (int by = 0; by < h; by += 8)
                for (int bx = 0; bx < w; bx += 8)
                {
                    for (int y = 0; y < 8; y++)
                        for (int x = 0; x < 8; x++)
                        {
                            int sx = Math.Min(bx + x, w - 1), sy = Math.Min(by + y, h - 1);
                            Color32 c = px.Length == 0 ? new Color32(0, 0, 0, 255) : px[(h - 1 - sy) * w + sx];
                            block[0][y * 8 + x] = 0.299f * c.r + 0.587f * c.g + 0.114f * c.b - 128;
                            block[1][y * 8 + x] = -0.168736f * c.r - 0.331264f * c.g + 0.5f * c.b;
                            block[2][y * 8 + x] = 0.5f * c.r - 0.418688f * c.g - 0.081312f * c.b;
                        }
                    for (int comp = 0; comp < 3; comp++)
                        EncodeBlock(bw, block[comp], comp == 0 ? lq : cq, ref pred[comp], comp == 0 ? dcL : dcC, comp == 0 ? acL : acC);
                }
            bw.Flush();
            bw.S.WriteTo(outS);
            outS.WriteByte(0xFF); outS.WriteByte(0xD9);
            return outS.ToArray();
        }

        // DctCos[x * 8 + u] = cos((2x + 1) u pi / 16).
        static readonly double[] DctCos = Enumerable.Range(0, 64).Select(i => Math.Cos((2 * (i / 8) + 1) * (i % 8) * Math.PI / 16)).ToArray();

        static void EncodeBlock(BitWriter bw, float[] b, byte[] q, ref int pred, (int[] code, int[] size) dc, (int[] code, int[] size) ac)
        {
            var coef = new int[64];
            // The 2-D DCT done as rows then columns: rows[y * 8 + u] = sum over x of b(x, y) cos(x, u).
            var rows = new double[64];
            for (int y = 0; y < 8; y++)
                for (int u = 0; u < 8; u++)
                {
                    double sum = 0;
                    for (int x = 0; x < 8; x++) sum += b[y * 8 + x] * DctCos[x * 8 + u];
                    rows[y * 8 + u] = sum;
                }
            for (int v = 0; v < 8; v++)
                for (int u = 0; u < 8; u++)
                {
                    double sum = 0;
                    for (int y = 0; y < 8; y++) sum += rows[y * 8 + u] * DctCos[y * 8 + v];
                    double cu = u == 0 ? 1 / Math.Sqrt(2) : 1, cv = v == 0 ? 1 / Math.Sqrt(2) : 1;
                    coef[v * 8 + u] = (int)Math.Round(0.25 * cu * cv * sum / q[v * 8 + u]);
                }
            int diff = coef[0] - pred;
            pred = coef[0];
            int cat = Category(diff);
            bw.Write(dc.code[cat], dc.size[cat]);
            if (cat > 0) bw.Write(diff < 0 ? diff - 1 + (1 << cat) : diff, cat);
            int run = 0;
            for (int i = 1; i < 64; i++)
            {
                int c = coef[ZigZag[i]];
                if (c == 0) { run++; continue; }
                while (run > 15) { bw.Write(ac.code[0xF0], ac.size[0xF0]); run -= 16; }
                int s = Category(c);
                int sym = (run << 4) | s;
                bw.Write(ac.code[sym], ac.size[sym]);
                bw.Write(c < 0 ? c - 1 + (1 << s) : c, s);
                run = 0;
            }
            if (run > 0) bw.Write(ac.code[0], ac.size[0]);
        }

        static int Category(int v)
        {
            v = Math.Abs(v);
            int n = 0;
            while (v > 0) { n++; v >>= 1; }
            return n;
        }
    }
}
