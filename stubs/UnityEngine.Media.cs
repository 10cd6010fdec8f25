// Stand-in for the Unity engine (UnityEngine): camera, legacy Animation, Animator, renderers, textures, meshes, particles and audio (they hold values; nothing is drawn or heard). Not Unity's code; written for this project's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Orthographic camera centred on its transform.</summary>
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float aspect { get; set; } = 9f / 16f;

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            return new Vector3((v.x - 0.5f) * 2f * orthographicSize * aspect + p.x, (v.y - 0.5f) * 2f * orthographicSize + p.y, v.z + p.z);
        }
    }

    public enum PlayMode { StopSameLayer = 0 }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>A clip's state inside an Animation: it plays while enabled and time is below length.</summary>
    public class AnimationState
    {
        public string name { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float length { get; internal set; }
        public bool enabled { get; set; }
    }

    /// <summary>Legacy animation: named clips, one playing at a time, advanced by scaled time each frame.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        [NonSerialized] List<AnimationState> states = new List<AnimationState>();
        public AnimationClip clip { get; set; }

        internal override void AfterClone(Component original)
        {
            states = ((Animation)original).states.Select(s => new AnimationState
            { name = s.name, length = s.length, speed = s.speed }).ToList();
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            var s = states.FirstOrDefault(x => x.name == newName);
            if (s == null) states.Add(s = new AnimationState { name = newName });
            s.length = clip != null ? clip.length : 0f;
            if (this.clip == null) this.clip = clip;
        }

        /// <summary>The state of that name; an unknown name makes an empty (length 0) state.</summary>
        public AnimationState this[string name] => State(name);
        AnimationState State(string name)
        {
            var s = states.FirstOrDefault(x => x.name == name);
            if (s == null) states.Add(s = new AnimationState { name = name });
            return s;
        }

        public bool isPlaying => states.Any(s => s.enabled);
        public bool IsPlaying(string name) => states.Any(s => s.name == name && s.enabled);

        public bool Play() => clip != null ? Play(clip.name) : states.Count > 0 && Play(states[0].name);
        /// <summary>Stops the others and plays this one from its current time (a finished state was rewound to 0).</summary>
        public bool Play(string name, PlayMode mode = PlayMode.StopSameLayer)
        {
            var s = State(name);
            foreach (var o in states) if (o != s) { o.enabled = false; o.time = 0f; }
            if (s.time >= s.length) s.time = 0f;
            s.enabled = s.length > 0f;
            return true;
        }
        public void CrossFade(string name) => Play(name);
        public void Stop() { foreach (var s in states) { s.enabled = false; s.time = 0f; } }
        public IEnumerator GetEnumerator() => states.ToList().GetEnumerator();

        internal void Advance(float dt)
        {
            foreach (var s in states)
            {
                if (!s.enabled) continue;
                s.time += dt * s.speed;
                if (s.time < s.length) continue;
                s.enabled = false;
                s.time = 0f;
            }
        }

        internal static void TickAll(float dt)
        {
            foreach (var a in Engine.components.OfType<Animation>().ToArray())
                if (!a.destroyed && a.isActiveAndEnabled) a.Advance(dt);
        }
    }

    public class RuntimeAnimatorController : Object { }

    /// <summary>Holds its controller; nothing animates.</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public void Play(string stateName) { }
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Sprite : Object { }

    public class Material : Object
    {
        [NonSerialized] Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Material() { }
        public Material(Material source) { name = source.name; textures = new Dictionary<string, Texture>(source.textures); }

        public void SetTexture(string property, Texture texture) => textures[property] = texture;
        public Texture GetTexture(string property) => textures.TryGetValue(property, out var t) ? t : null;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0) };
        public Color[] colors { get; set; } = new Color[0];
        internal override void AfterCopy() { vertices = (Vector3[])vertices?.Clone(); colors = (Color[])colors?.Clone(); }
    }

    public class MeshFilter : Component
    {
        [NonSerialized] bool ownsMesh;
        public Mesh sharedMesh { get; set; }
        /// <summary>This filter's own copy of its mesh, made on first use (and then also its shared one).</summary>
        public Mesh mesh
        {
            get
            {
                if (!ownsMesh || sharedMesh == null)
                {
                    sharedMesh = sharedMesh != null ? (Mesh)Instantiate(sharedMesh) : new Mesh();
                    ownsMesh = true;
                }
                return sharedMesh;
            }
            set { sharedMesh = value; ownsMesh = true; }
        }
    }

    public class Renderer : Component
    {
        [NonSerialized] bool ownsMaterial;
        public int sortingOrder { get; set; }
        public Material sharedMaterial { get; set; }
        /// <summary>This renderer's own copy of its material, made on first use (and then also its shared one).</summary>
        public Material material
        {
            get
            {
                if (!ownsMaterial || sharedMaterial == null)
                {
                    sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
                    ownsMaterial = true;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; ownsMaterial = true; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class ParticleSystemRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
    }

    /// <summary>Shows nothing.</summary>
    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Play(bool withChildren) { }
    }

    public class AudioClip : Object { }

    /// <summary>Plays nothing.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public bool loop { get; set; }
        public void Play() { }
        public void PlayOneShot(AudioClip clip) { }
    }
}
