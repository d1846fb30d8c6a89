// Stand-in for the Unity engine: assets (Sprite, AudioClip, TextAsset, Material) and the non-UI components the game uses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Named after its file; the image is not decoded.</summary>
    public class Sprite : Object { }

    /// <summary>Named after its file; the sound is not decoded.</summary>
    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public byte[] bytes { get; internal set; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
        }

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
    }

    /// <summary>Marks the root of a UI tree (see StandIn.Show).</summary>
    public class Canvas : Behaviour { }

    public class Renderer : Component
    {
        Material _material;

        /// <summary>This renderer's own material instance.</summary>
        public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class ParticleSystemRenderer : Renderer { }

    /// <summary>Draws nothing; counts the particles emitted since the last Clear and in all.</summary>
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        public float startSpeed = 5;
        public Color startColor = Color.white;
        public uint randomSeed;
        [NonSerialized] public int particleCount;
        [NonSerialized] public int totalEmitted;

        public void Emit(int count)
        {
            particleCount += count;
            totalEmitted += count;
        }

        public void Clear() => particleCount = 0;
    }

    /// <summary>
    /// Plays no animation. Each trigger lists the animation events its clip fires,
    /// [functionName, argument, seconds]; each is sent to this object that many seconds later.
    /// </summary>
    public class Animator : Behaviour
    {
        [SerializeField] Dictionary<string, string[][]> triggers = null;
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();

        /// <summary>Every trigger set while active and enabled, listed or not.</summary>
        [NonSerialized] public List<string> fired = new List<string>();

        public static int StringToHash(string name)
        {
            int h = 17;
            foreach (char c in name)
            {
                h = unchecked(h * 31 + c);
            }
            names[h] = name;
            return h;
        }

        public void SetTrigger(int id) => SetTrigger(names.TryGetValue(id, out string n) ? n : id.ToString());

        public void SetTrigger(string name)
        {
            if (!isActiveAndEnabled)
            {
                return;
            }
            fired.Add(name);
            if (triggers == null || !triggers.TryGetValue(name, out string[][] events))
            {
                return;
            }
            foreach (string[] e in events)
            {
                float seconds = e.Length > 2 ? float.Parse(e[2], CultureInfo.InvariantCulture) : 0;
                StandIn.After(seconds, () =>
                {
                    if (this && isActiveAndEnabled)
                    {
                        SendMessage(e[0], e.Length > 1 ? e[1] : null);
                    }
                });
            }
        }
    }

    /// <summary>Plays nothing; only tracks its clip, volume and playing state.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;

        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;
    }

    public class AudioLowPassFilter : Behaviour { }

    /// <summary>Maps screen and world points one to one.</summary>
    public class Camera : Behaviour
    {
        static Camera cached;

        /// <summary>The first active, enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                if (cached == null || !cached.isActiveAndEnabled || !cached.CompareTag("MainCamera"))
                {
                    cached = StandIn.Scene<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));
                }
                return cached;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
        public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, position.y, transform.position.z), Vector3.forward);
    }

    public class Collider : Behaviour { }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public static class Physics
    {
        /// <summary>Hits the first active, enabled box collider whose bounds hold the ray's x and y.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            foreach (BoxCollider c in StandIn.Scene<BoxCollider>())
            {
                Vector3 scale = c.transform.lossyScale;
                Vector3 centre = c.transform.position + Vector3.Scale(c.center, scale);
                Vector3 half = Vector3.Scale(c.size, scale) / 2;
                if (c.isActiveAndEnabled && Math.Abs(ray.origin.x - centre.x) <= Math.Abs(half.x) && Math.Abs(ray.origin.y - centre.y) <= Math.Abs(half.y))
                {
                    hitInfo = new RaycastHit { collider = c, point = new Vector3(ray.origin.x, ray.origin.y, centre.z - Math.Abs(half.z)) };
                    return true;
                }
            }
            hitInfo = default;
            return false;
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Stores the values set on it; the host creates one.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
