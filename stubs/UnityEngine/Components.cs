// Stand-in for the Unity engine: art, camera, sound, particles, 2D physics and UI components.
// Nothing is rendered or heard; each keeps its settings and whether it plays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Vector2 size;
        public Sprite(string name, float width, float height) { this.name = name; size = new Vector2(width, height); }
        public Bounds bounds => new Bounds(Vector3.zero, size);
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class AudioClip : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        /// <summary>The sprite's size times the world scale, turned with the object, around its position.</summary>
        public Bounds bounds => sprite == null ? new Bounds(transform.position, Vector3.zero) : Physics2D.Box(transform, sprite.size);
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Aspect and pixel size are fixed at 16:9 and 1920 by 1080 in this stub, unlike Unity,
        /// where they follow the screen or render target.
        /// </summary>
        public const float aspect = 16f / 9f;
        public const float pixelWidth = 1920f, pixelHeight = 1080f;
        public float orthographicSize = 5f;

        public static Camera main =>
            Engine.Live<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy && c.tag == "MainCamera");

        /// <summary>
        /// Both conversions ignore the camera's rotation and measure along world axes from its
        /// position, unlike Unity, which uses the camera's own view.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2f * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2f * orthographicSize) + 0.5f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (s.x / pixelWidth - 0.5f) * 2f * orthographicSize * aspect,
                c.y + (s.y / pixelHeight - 0.5f) * 2f * orthographicSize, c.z + s.z);
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// PlayOneShot does nothing in this stub and does not even set isPlaying, unlike Unity,
        /// which plays the clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public struct MinMaxCurve
    {
        public float constant;
        public MinMaxCurve(float constant) { this.constant = constant; }
        public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float startSize = 1f;
        public float startLifetime = 1f;
        [SerializeField] float emissionRate = 10f;
        [SerializeField] float velocityY;

        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        public EmissionModule emission => new EmissionModule(this);
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);

        /// <summary>Like Unity's modules: a handle that reads and writes its particle system.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve rate { get => ps.emissionRate; set => ps.emissionRate = value.constant; }
        }

        public struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal VelocityOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve y { get => ps.velocityY; set => ps.velocityY = value.constant; }
        }
    }

    /// <summary>Mass 1: a force changes the velocity by force times the frame's 0.02 s. No gravity.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public void AddForce(Vector2 force) => velocity += force * Time.fixedDeltaTime;
    }

    /// <summary>Every collider is an axis-aligned box: size as the host set it, else its sprite's bounds.</summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 size;

        internal Bounds box
        {
            get
            {
                SpriteRenderer sr = GetComponent<SpriteRenderer>();
                if (size == Vector2.zero && sr != null) return sr.bounds;
                return Physics2D.Box(transform, size);
            }
        }
    }

    public class BoxCollider2D : Collider2D { }
    public class CircleCollider2D : Collider2D { }
    public class PolygonCollider2D : Collider2D { }

    public static class LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int> { ["Default"] = 0 };

        /// <summary>Host: names a layer, as Unity's project settings do.</summary>
        public static void Define(int layer, string name) => layers[name] = layer;

        public static int NameToLayer(string name) => layers.TryGetValue(name, out int l) ? l : -1;
    }

    public static class Physics2D
    {
        /// <summary>The world box of a local size on a transform: scaled, turned, axis-aligned.</summary>
        internal static Bounds Box(Transform t, Vector2 size)
        {
            Vector3 s = Vector3.Scale(new Vector3(size.x, size.y, 0f), t.lossyScale);
            Quaternion r = t.rotation;
            Vector3 a = r * new Vector3(s.x / 2f, s.y / 2f, 0f), b = r * new Vector3(s.x / 2f, -s.y / 2f, 0f);
            float w = 2f * Math.Max(Math.Abs(a.x), Math.Abs(b.x)), h = 2f * Math.Max(Math.Abs(a.y), Math.Abs(b.y));
            return new Bounds(t.position, new Vector3(w, h, 0f));
        }

        internal static bool Overlap(Bounds a, Bounds b) =>
            a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y;

        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = -1)
        {
            Vector3 min = new Vector3(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y), 0f);
            Vector3 max = new Vector3(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y), 0f);
            Bounds area = new Bounds((min + max) / 2f, max - min);
            return Engine.Colliders().FirstOrDefault(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Overlap(c.box, area));
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
        public float fillAmount = 1f;
    }
}
