// Stand-in for the Unity engine's textures and sound: pixel and sample buffers held in memory,
// a real PNG encoder, and audio sources whose play time follows the engine clock. Nothing is
// shown on a screen or sent to a speaker.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using Il2CppInterop.Runtime.InteropTypes.Arrays;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
    public enum FilterMode { Bilinear = 1 }
    public enum TextureWrapMode { Clamp = 1 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        internal Color32[] Pixels;
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        internal readonly TextureFormat Format;
        /// <summary>
        /// The mipChain argument is ignored and only the full-size level exists; Unity also
        /// allocates mipmap levels when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width; this.height = height; Format = format; Pixels = new Color32[width * height];
        }

        static Texture2D _white;
        public static Texture2D whiteTexture
        {
            get
            {
                if (_white != null) return _white;
                _white = new Texture2D(4, 4, TextureFormat.RGBA32, false);
                for (int i = 0; i < 16; i++) _white.Pixels[i] = new Color32(255, 255, 255, 255);
                return _white;
            }
        }

        public void SetPixels32(Il2CppStructArray<Color32> colors) { for (int i = 0; i < Pixels.Length; i++) Pixels[i] = colors[i]; }
        public Color32[] GetPixels32() => (Color32[])Pixels.Clone();
        /// <summary>
        /// This body is empty, while Unity uploads the pixels to the GPU here; EncodeToPNG already
        /// reads these pixels straight from memory.
        /// </summary>
        public void Apply() { }

        // Copies the rect of RenderTexture.active into this texture at (destX, destY).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            // With no active render texture this throws, whereas Unity reads from the screen.
            var src = RenderTexture.active ?? throw new InvalidOperationException("ReadPixels needs RenderTexture.active");
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    Pixels[(destY + y) * width + destX + x] = src.Pixels[((int)source.y + y) * src.width + (int)source.x + x];
        }
    }

    public sealed class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; Pixels = new Color32[width * height]; }
        public void Release() { }
    }

    public static class ImageConversion
    {
        // A PNG of the texture's pixels; row 0 of a texture is its bottom row.
        public static byte[] EncodeToPNG(Texture2D tex)
        {
            int channels = tex.Format == TextureFormat.RGB24 ? 3 : 4;
            var raw = new MemoryStream();
            var row = new byte[1 + tex.width * channels];
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
                for (int y = tex.height - 1; y >= 0; y--)
                {
                    for (int x = 0; x < tex.width; x++)
                    {
                        var p = tex.Pixels[y * tex.width + x];
                        int at = 1 + x * channels;
                        row[at] = p.r; row[at + 1] = p.g; row[at + 2] = p.b;
                        if (channels == 4) row[at + 3] = p.a;
                    }
                    z.Write(row);
                }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var head = new byte[13];
            BigEndian(head, 0, tex.width); BigEndian(head, 4, tex.height);
            head[8] = 8; head[9] = (byte)(channels == 3 ? 2 : 6);
            Chunk(png, "IHDR", head);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[12 + data.Length];
            BigEndian(b, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, b, 4);
            data.CopyTo(b, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
            }
            BigEndian(b, 8 + data.Length, (int)~crc);
            s.Write(b);
        }
    }

    public sealed class AudioClip : Object
    {
        float[] _data;
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? samples / (float)frequency : 0f;

        /// <summary>
        /// The stream flag is ignored, and every clip keeps all of its samples in memory.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, _data = new float[lengthSamples * channels] };

        public bool SetData(Il2CppStructArray<float> data, int offsetSamples)
        {
            for (int i = 0; i < data.Length && offsetSamples * channels + i < _data.Length; i++) _data[offsetSamples * channels + i] = data[i];
            return true;
        }
        public bool GetData(float[] data, int offsetSamples)
        {
            Array.Copy(_data, offsetSamples * channels, data, 0, Math.Min(data.Length, _data.Length - offsetSamples * channels));
            return true;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        float _startedAt = -1f;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public float spatialBlend { get; set; }
        public bool playOnAwake { get; set; } = true;

        float Elapsed => _startedAt < 0f ? 0f : Time.unscaledTime - _startedAt;
        public bool isPlaying => _startedAt >= 0f && clip != null && (loop || Elapsed < clip.length);
        // Seconds into the clip, following the engine clock and wrapping when looped.
        public float time => clip == null || clip.length <= 0f ? 0f : loop ? Elapsed % clip.length : Math.Min(Elapsed, clip.length);

        public void Play() { _startedAt = Time.unscaledTime; }
        public void Stop() { _startedAt = -1f; }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            // Unity also makes the one-shot source fully 3D and destroys its object after the
            // clip's length; here spatialBlend stays 0 and the object stays live.
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var src = go.AddComponent<AudioSource>();
            src.clip = clip; src.volume = volume; src.Play();
        }
    }
}
