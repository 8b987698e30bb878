// Stand-in for the engine's built-in components and assets (UnityEngine: Sprite, Texture2D,
// RenderTexture, Material, Renderer, SpriteRenderer, SpriteMask, ParticleSystem, Animation,
// Rigidbody2D, BoxCollider2D, AudioSource, AudioClip, TextMesh, Canvas, Camera;
// UnityEngine.Rendering.SortingGroup). Nothing is drawn: they hold the state
// the scripts set, and the host prints it.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Bounds bounds = new Bounds(Vector3.zero, new Vector3(1, 1, 0));
        public Texture2D texture;
        /// <summary>Missing art: a blank placeholder one world unit wide.</summary>
        public static Sprite Blank(string name) => new Sprite { name = name };
        /// <summary>
        /// The pixelsPerUnit argument is ignored in this stub: bounds always use 100 pixels per
        /// unit, whereas Unity divides the rect's size by the pixelsPerUnit given.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, name = texture?.name ?? "", bounds = new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0)) };
    }

    public enum TextureFormat { RGB24, RGBA32, ARGB32 }
    public enum RenderTextureFormat { ARGB32, Default }
    public enum RenderTextureReadWrite { Default, Linear, sRGB }

    public class Texture : Object
    {
        public int width, height;
    }

    /// <summary>An image of plain pixels; ReadPixels takes the (blank) screen, EncodeToPNG writes a real PNG.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>
        /// This stub's body is empty, so nothing is copied into the texture; Unity reads the pixels
        /// of the active render target into it.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        /// <summary>
        /// This stub accepts only PNG data and keeps only its width and height, with no pixels;
        /// Unity's LoadImage also reads JPG and fills the texture with the decoded image.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            // Width and height are read from a PNG header.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
        /// <summary>
        /// In this stub the PNG is always plain grey at the texture's size, whatever was loaded or
        /// read, unlike Unity, which encodes the texture's own pixels.
        /// </summary>
        public byte[] EncodeToPNG() => Png.Blank(Math.Max(1, width), Math.Max(1, height));
    }

    static class Png
    {
        // A grey image, stored uncompressed in zlib blocks.
        public static byte[] Blank(int w, int h)
        {
            var raw = new MemoryStream();
            for (int y = 0; y < h; y++) { raw.WriteByte(0); for (int x = 0; x < w * 3; x++) raw.WriteByte(200); }
            var data = raw.ToArray();
            var z = new MemoryStream();
            z.WriteByte(0x78); z.WriteByte(0x01);
            for (int i = 0; i < data.Length || i == 0; i += 65535)
            {
                int n = Math.Min(65535, data.Length - i);
                z.WriteByte((byte)(i + n >= data.Length ? 1 : 0));
                z.WriteByte((byte)n); z.WriteByte((byte)(n >> 8)); z.WriteByte((byte)~n); z.WriteByte((byte)(~n >> 8));
                z.Write(data, i, n);
            }
            uint a = 1, b = 0;
            foreach (var d in data) { a = (a + d) % 65521; b = (b + a) % 65521; }
            WriteBE(z, (b << 16) | a);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new MemoryStream();
            WriteBE(ihdr, (uint)w); WriteBE(ihdr, (uint)h);
            ihdr.Write(new byte[] { 8, 2, 0, 0, 0 });
            Chunk(png, "IHDR", ihdr.ToArray());
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void WriteBE(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteBE(s, (uint)data.Length);
            var body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
            data.CopyTo(body, 4);
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (var x in body) { crc ^= x; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1; }
            WriteBE(s, ~crc);
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite rw) { this.width = width; this.height = height; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active;
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
    }

    public class SpriteMask : Renderer
    {
        public Sprite sprite;
        public bool isCustomRangeActive;
        public int frontSortingOrder;
    }

    public class ParticleSystemRenderer : Renderer { }

    public struct MinMaxCurve
    {
        public float constant;
        public MinMaxCurve(float c) { constant = c; }
        public static implicit operator MinMaxCurve(float c) => new MinMaxCurve(c);
    }

    /// <summary>Particles are not simulated: the system holds its timings.</summary>
    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            internal ParticleSystem system;
            public float duration { get => system.duration; set => system.duration = value; }
            public MinMaxCurve startLifetime { get => system.startLifetime; set => system.startLifetime = value; }
            public MinMaxCurve startDelay { get => system.startDelay; set => system.startDelay = value; }
        }
        public float duration = 1f;
        public MinMaxCurve startLifetime = 1f, startDelay = 0f;
        public MainModule main => new MainModule { system = this };
    }

    public enum PlayMode { StopSameLayer, StopAll }

    /// <summary>Named clips are not animated: Play records the clip, which then counts as playing for its length.</summary>
    public class Animation : Behaviour
    {
        public float clipLength = 0.5f;
        [NonSerialized] string playing;
        [NonSerialized] float until;
        /// <summary>
        /// This stub accepts any clip name and always returns true; Unity returns false when the
        /// Animation has no clip by that name.
        /// </summary>
        public bool Play(string clip, PlayMode mode = PlayMode.StopSameLayer) { playing = clip; until = Time.time + clipLength; return true; }
        public bool IsPlaying(string clip) => playing == clip && Time.time < until;
    }

    public class Rigidbody2D : Component
    {
        public bool simulated = true;
        public float mass = 1, angularDrag, gravityScale = 1;
        public Vector2 velocity;
        /// <summary>
        /// In this stub the velocity changes at once by force over mass; with the default force
        /// mode, Unity applies the force during the next physics step, scaled by that step's
        /// length.
        /// </summary>
        public void AddForce(Vector2 force) => velocity += force / mass;
        /// <summary>
        /// This stub's body is empty, so no spin results, unlike Unity, which changes the body's
        /// angular velocity.
        /// </summary>
        public void AddTorque(float torque) { }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public virtual bool OverlapPoint(Vector2 p) => false;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public override bool OverlapPoint(Vector2 p)
        {
            var s = transform.lossyScale;
            var c = transform.TransformPoint(offset);
            return Math.Abs(p.x - c.x) <= Math.Abs(size.x * s.x) / 2 && Math.Abs(p.y - c.y) <= Math.Abs(size.y * s.y) / 2;
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>Plays nothing: each Play is counted and heard as a line in the log.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, playOnAwake;
        public float volume = 1f;
        [NonSerialized] float until;
        public static int playCount;
        public bool isPlaying => Time.time < until;
        public void Play()
        {
            playCount++;
            until = Time.time + (clip != null ? clip.length : 0f);
            Debug.Log("[sound] " + (clip != null ? clip.name : "clip"));
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public float characterSize = 1;
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public float planeDistance = 100f;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    /// <summary>An orthographic camera: converts between screen pixels and world units.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic = true;
        public RenderTexture targetTexture;
        public static Camera main
        {
            get
            {
                foreach (var g in Engine.liveObjects)
                    if (g.activeInHierarchy && g.tag == "MainCamera" && g.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        float UnitsPerPixel => 2f * orthographicSize / Screen.height;
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            var p = transform.position;
            return new Vector3(p.x + (s.x - Screen.width / 2f) * UnitsPerPixel, p.y + (s.y - Screen.height / 2f) * UnitsPerPixel, p.z + s.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var p = transform.position;
            return new Vector3((w.x - p.x) / UnitsPerPixel + Screen.width / 2f, (w.y - p.y) / UnitsPerPixel + Screen.height / 2f, w.z - p.z);
        }
        public void Render() { }
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }
}
