// Plain stand-in of the Unity engine (UnityEngine): art, sound and animation as data. There is no renderer
// and no audio: sprites and textures keep their bytes and size, audio sources keep their state, animators
// keep a current state whose normalized time advances and whose registered animation events are sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        byte[] data = new byte[0];
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public bool LoadImage(byte[] bytes)
        {
            // Only bytes whose second to fourth bytes read PNG are accepted, and width and height
            // come from the big-endian header fields at offsets 16 and 20. Unity decodes the
            // pixels and also loads JPG, which this stub rejects.
            if (bytes == null || bytes.Length < 24 || bytes[1] != 'P' || bytes[2] != 'N' || bytes[3] != 'G') return false;
            data = bytes;
            width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
            height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
            return true;
        }
        /// <summary>
        /// Both encoders return the loaded bytes unchanged, so EncodeToJPG gives PNG bytes here,
        /// while Unity encodes the texture's pixels.
        /// </summary>
        public byte[] EncodeToPNG() => data;
        public byte[] EncodeToJPG() => data;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture?.name };
    }

    public class Material : Object { public Texture mainTexture; }
    public class Font : Object
    {
        public Material material = new Material { mainTexture = new Texture2D(256, 256) };
        public void RequestCharactersInTexture(string characters) { }
    }

    public class Renderer : Behaviour { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Rigidbody2D : Component { public Vector2 velocity; }

    public class AudioClip : Object { public float length = 1; }
    public static class AudioListener { public static bool pause { get; set; } }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;
        [NonSerialized] float startedAt = float.MinValue;
        public bool isPlaying => clip != null && (loop ? startedAt > float.MinValue : Time.time - startedAt < clip.length);
        public void Play() => startedAt = Time.time;
        public void Stop() => startedAt = float.MinValue;
        /// <summary>
        /// The one-shot methods play nothing here, unlike Unity.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale = 1) { }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume = 1) { }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        public float normalizedTime { get; }
        internal AnimatorStateInfo(string state, float t) { this.state = state; normalizedTime = t; }
        public bool IsName(string name) => state == name;
    }

    public class Animator : Behaviour
    {
        /// <summary>The clips' lengths and animation events by state name, registered by the start (states without one last 1 s and call nothing).</summary>
        public static readonly Dictionary<string, (float length, (float at, string method)[] events)> Clips =
            new Dictionary<string, (float, (float, string)[])>();
        /// <summary>The state played when the animator is enabled (its controller's default state).</summary>
        public string entry = "";
        [NonSerialized] string state = "";
        [NonSerialized] float time;
        [NonSerialized] bool fresh;

        float Length => Clips.TryGetValue(state, out var c) ? c.length : 1;
        void Begin(string s, float normalized)
        {
            if (!isActiveAndEnabled) return;
            state = s ?? "";
            time = normalized * Length;
            fresh = true;
        }
        internal void Reset() => Begin(entry, 0);
        public void Play(string s) { if (s != state || !isActiveAndEnabled) Begin(s, 0); }
        public void Play(string s, int layer, float normalizedTime = 0) => Begin(s, normalizedTime);
        public void SetTrigger(string s) => Begin(s, 0);
        /// <summary>
        /// Triggers and bools jump straight to the state of the same name here. Unity only sets the
        /// controller parameter and lets its transitions choose the state.
        /// </summary>
        public void SetBool(string s, bool v) => Begin(s, 0);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo(state, time / Length);

        internal void Tick(float dt)
        {
            if (!enabled) return;
            float before = time;
            string s = state;
            time += dt;
            bool first = fresh;
            fresh = false;
            if (!Clips.TryGetValue(s, out var clip)) return;
            foreach (var e in clip.events)
                if ((first ? e.at >= before : e.at > before) && e.at <= time && state == s && gameObject.activeInHierarchy)
                    Player.Send(gameObject, e.method, null, true);
        }
    }

    public class ParticleSystem : Component
    {
        public struct Particle { public Vector3 position; public float remainingLifetime; }
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public int maxParticles { get => ps.maxParticles; set => ps.maxParticles = value; }
        }
        public int maxParticles = 30;
        public float duration = 1, lifetime = 1;
        public bool loop, playOnAwake;
        [NonSerialized] List<Particle> live = new List<Particle>();
        [NonSerialized] float elapsed;
        public bool isPlaying { get; private set; }
        public MainModule main => new MainModule(this);

        public void Play()
        {
            // All particles up to maxParticles appear at once at the object's position, where
            // Unity emits them over time.
            isPlaying = true;
            elapsed = 0;
            while (live.Count < maxParticles) live.Add(new Particle { position = transform.position, remainingLifetime = lifetime });
        }
        public void Stop() => isPlaying = false;
        public bool IsAlive(bool withChildren = true) => isPlaying || live.Count > 0;
        public int GetParticles(Particle[] into)
        {
            int n = Math.Min(into.Length, live.Count);
            live.CopyTo(0, into, 0, n);
            return n;
        }
        public void SetParticles(Particle[] from, int size) => live = from.Take(size).ToList();

        internal void Tick(float dt)
        {
            if (isPlaying && (elapsed += dt) >= duration)
            {
                if (loop) Play(); else isPlaying = false;
            }
            live = live.Select(p => { p.remainingLifetime -= dt; return p; }).Where(p => p.remainingLifetime > 0).ToList();
        }
    }
}
