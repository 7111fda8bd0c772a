// Stand-in for the Unity engine: Camera, textures (with a real PNG encoder), renderers, materials, audio and UI leaves.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public int pixelWidth = 1280, pixelHeight = 720;
        public float farClipPlane = 1000f;
        public int cullingMask = -1;
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (var c in Engine.comps)
                    if (c is Camera cam && cam.en && cam.gameObject.activeInHierarchy && cam.CompareTag("MainCamera")) return cam;
                return null;
            }
        }

        /// <summary>
        /// Draws nothing, unlike Unity, which renders the camera's view into its target.
        /// </summary>
        public void Render() { }

    }

    public enum TextureFormat { RGB24 = 3, ARGB32 = 5, RGBA32 = 4 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int depth;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public bool Create() => true;
    }

    public class Texture2D : Texture
    {
        byte[] px;
        public TextureFormat format { get; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            px = new byte[width * height * 4];
        }

        static byte B(float f) => (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f);

        public void SetPixel(int x, int y, Color c)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            int i = (y * width + x) * 4;
            px[i] = B(c.r); px[i + 1] = B(c.g); px[i + 2] = B(c.b); px[i + 3] = format == TextureFormat.RGB24 ? (byte)255 : B(c.a);
        }

        /// <summary>Copies from RenderTexture.active; the stand-in renders nothing, so the pixels read are opaque black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
        }
        /// <summary>
        /// Both are empty, while Unity uploads pixel changes to the GPU here. The pixels stay only
        /// in memory, which is all EncodeToPNG reads.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }

        public byte[] EncodeToPNG()
        {
            int ch = format == TextureFormat.RGB24 ? 3 : 4;
            return Png.Encode(width, height, ch, (y, row) =>
            {
                int src = (height - 1 - y) * width * 4;
                for (int x = 0; x < width; x++)
                    for (int k = 0; k < ch; k++) row[1 + x * ch + k] = px[src + x * 4 + k];
            });
        }
    }

    static class Crc32
    {
        static readonly uint[] table = Make();
        static uint[] Make()
        {
            var t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                t[n] = c;
            }
            return t;
        }
        public static uint Compute(byte[] data, int start = 0, int count = -1, uint crc = 0)
        {
            uint c = ~crc;
            int end = count < 0 ? data.Length : start + count;
            for (int i = start; i < end; i++) c = table[(c ^ data[i]) & 0xFF] ^ (c >> 8);
            return ~c;
        }
    }

    static class Png
    {
        // fill(y, row) writes PNG row y (top first) into row[1..]; row[0] is the filter byte (none).
        internal static byte[] Encode(int w, int h, int channels, Action<int, byte[]> fill)
        {
            var idat = new MemoryStream();
            using (var z = new ZLibStream(idat, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + w * channels];
                for (int y = 0; y < h; y++)
                {
                    fill?.Invoke(y, row);
                    z.Write(row, 0, row.Length);
                }
            }
            var o = new MemoryStream();
            o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var hdr = new byte[13];
            BE(hdr, 0, (uint)w);
            BE(hdr, 4, (uint)h);
            hdr[8] = 8;
            hdr[9] = (byte)(channels == 4 ? 6 : 2);
            Chunk(o, "IHDR", hdr);
            Chunk(o, "IDAT", idat.ToArray());
            Chunk(o, "IEND", new byte[0]);
            return o.ToArray();
        }

        static void BE(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream o, string type, byte[] data)
        {
            var buf = new byte[12 + data.Length];
            BE(buf, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) buf[4 + i] = (byte)type[i];
            Buffer.BlockCopy(data, 0, buf, 8, data.Length);
            BE(buf, 8 + data.Length, Crc32.Compute(buf, 4, 4 + data.Length));
            o.Write(buf, 0, buf.Length);
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] mats = new Material[0];
        [NonSerialized] bool own;

        public Material[] sharedMaterials { get => (Material[])mats.Clone(); set => mats = value == null ? new Material[0] : (Material[])value.Clone(); }
        public Material sharedMaterial
        {
            get => mats.Length > 0 ? mats[0] : null;
            set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
        }
        // As in Unity, reading material(s) gives this renderer its own copies.
        public Material[] materials
        {
            get
            {
                if (!own)
                {
                    own = true;
                    for (int i = 0; i < mats.Length; i++) if (mats[i] != null) mats[i] = new Material(mats[i]) { name = mats[i].name + " (Instance)" };
                }
                return (Material[])mats.Clone();
            }
            set { sharedMaterials = value; own = true; }
        }
        public Material material
        {
            get { var m = materials; return m.Length > 0 ? m[0] : null; }
            set { sharedMaterial = value; own = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? samples / (float)frequency : 0f;
        /// <summary>
        /// Stores only the sizes and ignores stream. No sample buffer is made, so unlike Unity the
        /// clip holds no audio data.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>
        /// Plays nothing, while Unity starts playing clip through its audio system.
        /// </summary>
        public void Play() { }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        float fill = 1f;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

}
