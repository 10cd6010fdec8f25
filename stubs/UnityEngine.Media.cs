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
        public Color backgroundColor { get; set; } = Color.black;

        /// <summary>The first enabled camera tagged MainCamera, else the first camera.</summary>
        public static Camera main
        {
            get
            {
                var cams = Engine.components.OfType<Camera>().Where(c => !c.destroyed && c.isActiveAndEnabled).ToList();
                return cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault();
            }
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            return new Vector3((v.x - 0.5f) * 2f * orthographicSize * aspect + p.x, (v.y - 0.5f) * 2f * orthographicSize + p.y, v.z + p.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 p = transform.position;
            return new Vector3((w.x - p.x) / (2f * orthographicSize * aspect) + 0.5f, (w.y - p.y) / (2f * orthographicSize) + 0.5f, w.z - p.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
    }

    /// <summary>A clip's state inside an Animation: it plays while enabled and time is below length.</summary>
    public class AnimationState
    {
        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float length { get; internal set; }
        public bool enabled { get; set; }
        public float weight { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float normalizedTime { get => length > 0 ? time / length : 0f; set => time = value * length; }
    }

    /// <summary>Legacy animation: named clips, one playing at a time, advanced by scaled time each frame.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        [NonSerialized] List<AnimationState> states = new List<AnimationState>();
        public AnimationClip clip { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool playAutomatically { get; set; } = true;

        internal override void AfterClone(Component original)
        {
            states = ((Animation)original).states.Select(s => new AnimationState
            { name = s.name, clip = s.clip, length = s.length, speed = s.speed, wrapMode = s.wrapMode, weight = s.weight }).ToList();
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            var s = states.FirstOrDefault(x => x.name == newName);
            if (s == null) states.Add(s = new AnimationState { name = newName });
            s.clip = clip;
            s.length = clip != null ? clip.length : 0f;
            s.wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
            if (this.clip == null) this.clip = clip;
        }
        public void RemoveClip(string clipName) => states.RemoveAll(s => s.name == clipName);
        public int GetClipCount() => states.Count;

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
        public bool Play(PlayMode mode) => Play();
        /// <summary>Stops the others and plays this one from its current time (a finished state was rewound to 0).</summary>
        public bool Play(string name, PlayMode mode = PlayMode.StopSameLayer)
        {
            var s = State(name);
            foreach (var o in states) if (o != s) { o.enabled = false; o.time = 0f; }
            if (s.time >= s.length && s.wrapMode != WrapMode.Loop) s.time = 0f;
            s.enabled = s.length > 0f;
            return true;
        }
        public void CrossFade(string name) => Play(name);
        public void CrossFade(string name, float fadeLength, PlayMode mode = PlayMode.StopSameLayer) => Play(name);
        public void Stop() { foreach (var s in states) { s.enabled = false; s.time = 0f; } }
        public void Stop(string name) { var s = states.FirstOrDefault(x => x.name == name); if (s != null) { s.enabled = false; s.time = 0f; } }
        public void Rewind() { foreach (var s in states) s.time = 0f; }
        public IEnumerator GetEnumerator() => states.ToList().GetEnumerator();

        internal void Advance(float dt)
        {
            foreach (var s in states)
            {
                if (!s.enabled) continue;
                s.time += dt * s.speed;
                bool loop = (s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode) == WrapMode.Loop;
                if (s.time < s.length) continue;
                if (loop && s.length > 0) s.time %= s.length;
                else { s.enabled = false; s.time = 0f; }
            }
        }

        internal static void TickAll(float dt)
        {
            foreach (var a in Engine.components.OfType<Animation>().ToArray())
                if (!a.destroyed && a.isActiveAndEnabled) a.Advance(dt);
        }
    }

    public class RuntimeAnimatorController : Object { }

    /// <summary>Holds its controller, the last state played and parameters; nothing animates.</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public string currentState { get; private set; }
        public void Play(string stateName) => currentState = stateName;
        public void Play(string stateName, int layer, float normalizedTime = 0f) => currentState = stateName;
        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters.Remove(name);
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
    }

    public class Texture : Object
    {
        public int width { get; set; } = 1;
        public int height { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class Material : Object
    {
        [NonSerialized] Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; textures = new Dictionary<string, Texture>(source.textures); }
        internal override void AfterCopy() => textures = new Dictionary<string, Texture>(textures);

        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public void SetTexture(string property, Texture texture) => textures[property] = texture;
        public Texture GetTexture(string property) => textures.TryGetValue(property, out var t) ? t : null;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0) };
        public Color[] colors { get; set; } = new Color[0];
        public int[] triangles { get; set; } = { 0, 2, 1, 2, 3, 1 };
        internal override void AfterCopy() { vertices = (Vector3[])vertices?.Clone(); colors = (Color[])colors?.Clone(); triangles = (int[])triangles?.Clone(); }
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
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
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
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public float time { get; set; } = 5f;
        public void Clear() { }
    }

    /// <summary>Remembers whether it was played.</summary>
    public class ParticleSystem : Component
    {
        [NonSerialized] bool playing;
        public bool isPlaying => playing && !destroyed && gameObject.activeInHierarchy;
        public bool isStopped => !isPlaying;
        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            playing = true;
            if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = true;
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren)
        {
            playing = false;
            if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = false;
        }
        public void Pause() => playing = false;
        public void Clear() { }
    }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    /// <summary>Plays nothing; isPlaying is true from Play() until Stop()/Pause().</summary>
    public class AudioSource : Behaviour
    {
        [NonSerialized] bool playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying => playing && isActiveAndEnabled;
        /// <summary>The last clip given to PlayOneShot (for tests).</summary>
        public AudioClip lastOneShot { get; private set; }
        public void Play() => playing = true;
        public void Stop() => playing = false;
        public void Pause() => playing = false;
        public void UnPause() => playing = true;
        public void PlayOneShot(AudioClip clip) => lastOneShot = clip;
        public void PlayOneShot(AudioClip clip, float volumeScale) => lastOneShot = clip;
    }
}
