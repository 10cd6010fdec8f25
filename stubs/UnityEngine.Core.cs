// Stand-in for the Unity engine (UnityEngine): object model, transforms, lifecycle, coroutines, Instantiate/Destroy and the player loop. Not Unity's code; written for this project's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Base of everything the engine owns; a destroyed object compares equal to null.</summary>
    public class Object
    {
        static int nextId;
        [NonSerialized] internal int instanceId = ++nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        static bool Dead(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = Dead(a), bn = Dead(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
        public override int GetHashCode() => instanceId;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal Object ShallowCopy() { var c = (Object)MemberwiseClone(); c.instanceId = ++nextId; c.destroyed = false; c.AfterCopy(); return c; }
        /// <summary>Fix-up of inner collections after Instantiate copied a plain asset.</summary>
        internal virtual void AfterCopy() { }

        /// <summary>Destroyed at the end of the frame (OnDisable, OnDestroy, then gone).</summary>
        public static void Destroy(Object obj) => Engine.QueueDestroy(obj);

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent);

        /// <summary>The objects of the type on active GameObjects.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => Engine.Find(type).ToArray();
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeFlag = true;
        [NonSerialized] Transform tr;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Init(components != null && components.Contains(typeof(RectTransform)));
            if (components != null)
                foreach (Type t in components)
                    if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(string name, bool rect) { this.name = name; Init(rect); }
        void Init(bool rect)
        {
            tr = rect ? new RectTransform() : new Transform();
            Engine.objects.Add(this);
            Engine.Attach(this, tr);
        }

        public Transform transform => tr;
        /// <summary>
        /// Any string is accepted as a tag in this stub, while Unity throws for a tag that is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => activeFlag;
        public bool activeInHierarchy => !destroyed && activeFlag && (tr.parentT == null || tr.parentT.gameObject.activeInHierarchy);

        /// <summary>OnEnable (and Awake the first time) down the hierarchy when it becomes active; OnDisable when it stops.</summary>
        public void SetActive(bool value)
        {
            // Calling SetActive on a destroyed GameObject silently does nothing in this stub,
            // whereas Unity throws a MissingReferenceException when a destroyed object is used.
            if (activeFlag == value || destroyed) return;
            bool was = activeInHierarchy;
            activeFlag = value;
            Engine.HierarchyChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) return ReplaceTransform();
            if (type == typeof(Transform)) return tr;
            var c = (Component)Activator.CreateInstance(type, true);
            Engine.Attach(this, c);
            if (!Engine.building && activeInHierarchy && c is Behaviour b) Engine.Wake(b);
            return c;
        }

        RectTransform ReplaceTransform()
        {
            if (tr is RectTransform r) return r;
            var old = tr;
            r = new RectTransform { go = this };
            r.CopyLocal(old);
            r.parentT = old.parentT;
            if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = r;
            foreach (var child in old.children) { child.parentT = r; r.children.Add(child); }
            old.children.Clear();
            components[components.IndexOf(old)] = r;
            Engine.components.Remove(old);
            old.destroyed = true;
            tr = r;
            return r;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (!c.destroyed && c is T t) return t;
            return default;
        }
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject g, bool inactive, List<T> list)
        {
            if (!inactive && !g.activeInHierarchy) return;
            foreach (var c in g.components) if (!c.destroyed && c is T t) list.Add(t);
            foreach (var child in g.tr.children) Collect(child.gameObject, inactive, list);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set { if (go != null) go.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        /// <summary>Fix-up after Instantiate copied the fields (engine components with inner state).</summary>
        internal virtual void AfterClone(Component original) { }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool awoken, started, running;
        [NonSerialized] internal bool enabledFlag = true;

        /// <summary>Toggling sends OnEnable/OnDisable when the object is active.</summary>
        public bool enabled
        {
            get => enabledFlag;
            set { if (enabledFlag == value) return; enabledFlag = value; Engine.EnabledChanged(this); }
        }
        public bool isActiveAndEnabled => enabledFlag && go != null && go.activeInHierarchy;
    }

    public enum Space { Self = 1 }

    /// <summary>Position and rotation with a parent; world position is parent position plus local position.</summary>
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] Vector3 localPos;
        [NonSerialized] Quaternion localRot = Quaternion.identity;

        internal void CopyLocal(Transform o) { localPos = o.localPos; localRot = o.localRot; }

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Vector3 position
        {
            // World position in this stub is only the parent's world position plus the local
            // position, ignoring the parent's rotation, and there is no scale at all. Unity
            // transforms the local position by the parent's full rotation and scale, so a child of
            // a rotated or scaled parent ends up somewhere else in Unity.
            get => parentT == null ? localPos : parentT.position + localPos;
            set => localPos = parentT == null ? value : value - parentT.position;
        }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Quaternion rotation
        {
            get => parentT == null ? localRot : parentT.rotation * localRot;
            set => localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 up => rotation * Vector3.up;

        public Transform parent { get => parentT; set => SetParent(value, true); }
        /// <summary>With worldPositionStays the world pose is kept, else the local values are.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (var t = p; t != null; t = t.parentT) if (t == this) return;
            Vector3 wp = position;
            Quaternion wr = rotation;
            bool was = go.activeInHierarchy;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = wp; rotation = wr; }
            Engine.HierarchyChanged(go, was);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        /// <summary>
        /// The relativeTo argument is ignored, and the turn is always applied about the local axes.
        /// In Unity, Space.World rotates about world axes, and this stub's Space enum has no World
        /// member.
        /// </summary>
        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) => localRot = localRot * Quaternion.Euler(eulers);
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
    }

    /// <summary>UI transform: a plain rect; anchoredPosition is the local x/y.</summary>
    public sealed class RectTransform : Transform
    {
        [NonSerialized] internal Rect rectValue = new Rect(-50, -50, 100, 100);
        /// <summary>
        /// The rect can be assigned in this stub, while Unity's RectTransform.rect is read-only and
        /// is computed from anchors, pivot and size.
        /// </summary>
        public Rect rect { get => rectValue; set => rectValue = value; }
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine, null);
        /// <summary>Starts the IEnumerator method of that name (any visibility); StopCoroutine(name) stops it.</summary>
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1, typeof(IEnumerator));
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            if (!Engine.CanStartRoutine(this)) return null;
            IEnumerator e;
            try { e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null); }
            catch (TargetInvocationException ex) { Engine.Report(ex.InnerException); return null; }
            return Engine.StartRoutine(this, e, methodName);
        }
        public void StopCoroutine(string methodName) => Engine.StopRoutines(r => r.owner == this && r.methodName == methodName);
        public void StopAllCoroutines() => Engine.StopRoutines(r => r.owner == this);

        /// <summary>Calls the named method (any visibility) after t seconds of scaled time.</summary>
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);
    }

    public sealed class WaitForEndOfFrame { }
    /// <summary>Resumes once scaled time has advanced by the given seconds.</summary>
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running coroutine; yield it from another coroutine to wait for its end.</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int waitKind; // 0 next frame, 1 seconds, 2 end of frame, 3 another coroutine
        internal float resumeTime;
        internal int yieldFrame;
        internal long stamp;
        internal Coroutine waitFor;
    }

    public static class Time
    {
        static float scale = 1f;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }

        internal static void Reset()
        {
            time = deltaTime = 0f;
            fixedDeltaTime = 0.02f;
            scale = 1f;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// The header text is discarded here, whereas Unity's HeaderAttribute keeps it in a public
    /// header field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    /// <summary>
    /// The limits are discarded here, whereas Unity's RangeAttribute keeps them in public min and
    /// max fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    /// <summary>What the host (example/ and tests) drives the engine with.</summary>
    public static class EngineHost
    {
        /// <summary>While building a scene, AddComponent/SetActive run no Awake/OnEnable.</summary>
        public static void BeginScene() => Engine.building = true;
        /// <summary>Awake then OnEnable for every active-in-hierarchy component, objects in creation order.</summary>
        public static void EndScene() => Engine.EndScene();
        /// <summary>One player-loop frame.</summary>
        public static void Frame(float deltaTime = 1f / 60f) => Engine.Frame(deltaTime);
        public static void ApplicationPause(bool paused) => Engine.Broadcast("OnApplicationPause", paused);
        /// <summary>OnApplicationQuit to all, then PlayerPrefs.Save().</summary>
        public static void Quit() { Engine.Broadcast("OnApplicationQuit"); PlayerPrefs.Save(); }
        /// <summary>Drops the whole scene (no messages) and resets Time, Input, Random, PlayerPrefs' cache and Social.</summary>
        public static void Reset() => Engine.Reset();
    }

    /// <summary>The engine's machinery: scene lists, messages, coroutines, invokes, destroys, cloning.</summary>
    internal static class Engine
    {
        internal static bool building;
        internal static int frame;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string, int, Type), MethodInfo> methodCache = new Dictionary<(Type, string, int, Type), MethodInfo>();
        static float fixedAccumulator;
        static long yieldCounter;

        internal sealed class PendingInvoke { public MonoBehaviour owner; public MethodInfo method; public float due; }

        internal static void Attach(GameObject g, Component c)
        {
            c.go = g;
            g.components.Add(c);
            components.Add(c);
            if (c is MonoBehaviour m) behaviours.Add(m);
        }

        // ---- messages ----

        /// <summary>Method by name on the most derived class that declares it (any visibility); argCount -1 = any.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int argCount, Type returns = null)
        {
            var key = (type, name, argCount, returns);
            if (methodCache.TryGetValue(key, out var cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Object) && found == null; t = t.BaseType)
            {
                var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethodDefinition && (returns == null || returns.IsAssignableFrom(m.ReturnType))).ToList();
                found = ms.FirstOrDefault(m => m.GetParameters().Length == argCount)
                    ?? ms.FirstOrDefault(m => m.GetParameters().Length == 0)
                    ?? (argCount < 0 ? ms.FirstOrDefault() : null);
            }
            methodCache[key] = found;
            return found;
        }

        /// <summary>Sends a message to one behaviour, catching and reporting what it throws.</summary>
        internal static void Send(Behaviour b, string message, params object[] args)
        {
            if (!(b is MonoBehaviour mb)) return;
            MethodInfo m = FindMethod(b.GetType(), message, args.Length);
            if (m == null) return;
            object result = Call(mb, m, m.GetParameters().Length == 0 ? null : args);
            if (result is IEnumerator e && mb.go.activeInHierarchy) StartRoutine(mb, e, message);
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException ex) { Report(ex.InnerException ?? ex); }
            catch (Exception ex) { Report(ex); }
            return null;
        }

        internal static void Report(Exception ex)
        {
            var lines = (ex.StackTrace ?? "").Split('\n').Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
            string line = lines.FirstOrDefault(s => !s.StartsWith("at System.")) ?? lines.FirstOrDefault() ?? "";
            if (Environment.GetEnvironmentVariable("ENGINE_TRACE") == "1") line = string.Join("\n  ", lines);
            Console.Error.WriteLine("[exception] " + ex.GetType().Name + ": " + ex.Message);
            if (line.Length > 0) Console.Error.WriteLine("  " + line);
        }

        /// <summary>Sends to every running behaviour (a snapshot, in creation order).</summary>
        internal static void Broadcast(string message, params object[] args)
        {
            foreach (var b in behaviours.ToArray())
                if (b.running && !b.destroyed) Send(b, message, args);
        }

        /// <summary>Message to every running behaviour on one object (physics callbacks).</summary>
        internal static void SendToObject(GameObject g, string message, object arg)
        {
            if (g == null || g.destroyed) return;
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour b && b.running && !b.destroyed) Send(b, message, arg);
        }

        // ---- lifecycle ----

        internal static void Wake(Behaviour b)
        {
            if (b.destroyed) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabledFlag && !b.running && !b.destroyed && b.go.activeInHierarchy) { b.running = true; Send(b, "OnEnable"); }
        }

        static void Sleep(Behaviour b)
        {
            if (!b.running) return;
            b.running = false;
            Send(b, "OnDisable");
        }

        internal static void ActivateTree(GameObject g)
        {
            foreach (var c in g.components.ToArray())
            {
                if (!g.activeInHierarchy) return;
                if (c is Behaviour b) Wake(b);
            }
            foreach (var child in g.transform.children.ToArray())
                if (child.gameObject.activeInHierarchy) ActivateTree(child.gameObject);
        }

        static void DeactivateTree(GameObject g)
        {
            foreach (var c in g.components.ToArray())
                if (c is Behaviour b)
                {
                    Sleep(b);
                    if (b is MonoBehaviour m) StopRoutines(r => r.owner == m);
                }
            foreach (var child in g.transform.children.ToArray())
                if (child.gameObject.activeFlag) DeactivateTree(child.gameObject);
        }

        internal static void HierarchyChanged(GameObject g, bool wasActive)
        {
            bool now = g.activeInHierarchy;
            if (building || wasActive == now) return;
            if (now) ActivateTree(g); else DeactivateTree(g);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (building || b.go == null || b.destroyed) return;
            if (b.enabledFlag) { if (b.awoken && b.go.activeInHierarchy && !b.running) { b.running = true; Send(b, "OnEnable"); } }
            else Sleep(b);
        }

        internal static void EndScene()
        {
            building = false;
            foreach (var g in objects.ToArray())
                foreach (var c in g.components.ToArray())
                    if (c is Behaviour b && g.activeInHierarchy) Wake(b);
        }

        // ---- player loop ----

        internal static void Frame(float dt)
        {
            if (building) EndScene();
            frame++;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;

            for (int pass = 0; pass < 10; pass++)
            {
                var pending = behaviours.Where(b => b.running && !b.started && !b.destroyed).ToArray();
                if (pending.Length == 0) break;
                foreach (var b in pending)
                    if (b.running && !b.started && !b.destroyed) { b.started = true; Send(b, "Start"); }
            }

            fixedAccumulator += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            for (int steps = 0; steps < 10 && Time.fixedDeltaTime > 0 && fixedAccumulator >= Time.fixedDeltaTime - 1e-6f; steps++)
            {
                float step = Time.fixedDeltaTime;
                fixedAccumulator -= step;
                Time.deltaTime = step;
                CallStarted("FixedUpdate");
                Physics2D.Step(step);
                Time.deltaTime = frameDelta;
            }
            if (fixedAccumulator > Time.fixedDeltaTime) fixedAccumulator = 0f;

            CallStarted("Update");
            ResumeRoutines(false);
            RunInvokes();
            Animation.TickAll(Time.deltaTime);
            CallStarted("LateUpdate");
            ResumeRoutines(true);
            ProcessDestroys();
        }

        static void CallStarted(string message)
        {
            foreach (var b in behaviours.ToArray())
                if (b.running && b.started && !b.destroyed) Send(b, message);
        }

        // ---- coroutines ----

        internal static bool CanStartRoutine(MonoBehaviour owner)
        {
            if (owner.go != null && owner.go.activeInHierarchy && !owner.destroyed) return true;
            Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
            return false;
        }

        /// <summary>Runs the routine at once up to its first yield, like Unity.</summary>
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e, string methodName)
        {
            if (e == null || !CanStartRoutine(owner)) return null;
            var co = new Coroutine { owner = owner, methodName = methodName };
            co.stack.Push(e);
            routines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; return; }
                IEnumerator e = co.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Report(ex); co.done = true; return; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                object y = e.Current;
                co.yieldFrame = frame;
                co.stamp = ++yieldCounter;
                switch (y)
                {
                    case IEnumerator nested: co.stack.Push(nested); continue;
                    case Coroutine other when other.done: continue;
                    case Coroutine other: co.waitKind = 3; co.waitFor = other; return;
                    case WaitForSeconds w: co.waitKind = 1; co.resumeTime = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: co.waitKind = 2; return;
                    default: co.waitKind = 0; return;
                }
            }
        }

        static void ResumeRoutines(bool endOfFrame)
        {
            long limit = yieldCounter;
            foreach (var co in routines.ToArray())
            {
                if (co.done || co.stamp > limit) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                bool due = endOfFrame ? co.waitKind == 2
                    : co.waitKind == 0 ? co.yieldFrame < frame
                    : co.waitKind == 1 ? co.yieldFrame < frame && Time.time >= co.resumeTime
                    : co.waitKind == 3 && co.waitFor.done;
                if (due) Step(co);
            }
            routines.RemoveAll(r => r.done);
        }

        internal static void StopRoutines(Predicate<Coroutine> match)
        {
            foreach (var co in routines) if (match(co)) co.done = true;
        }

        // ---- invokes ----

        internal static void AddInvoke(MonoBehaviour owner, string name, float time)
        {
            MethodInfo m = FindMethod(owner.GetType(), name, 0);
            if (m == null) { Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + name + " couldn't be called."); return; }
            invokes.Add(new PendingInvoke { owner = owner, method = m, due = Time.time + time });
        }

        /// <summary>Due invokes run (scaled time); like Unity they still run on a disabled behaviour or an inactive object.</summary>
        static void RunInvokes()
        {
            foreach (var inv in invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).ToArray())
            {
                if (!invokes.Contains(inv)) continue;
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                invokes.Remove(inv);
                Call(inv.owner, inv.method, null);
            }
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            destroyQueue.Add(obj);
        }

        static void ProcessDestroys()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var due = destroyQueue.ToList();
                if (due.Count == 0) return;
                destroyQueue.Clear();
                foreach (var d in due) DestroyNow(d);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (obj is GameObject g)
            {
                if (!building && g.activeInHierarchy) DeactivateTree(g);
                SendDestroy(g);
                g.transform.parentT?.children.RemoveAll(x => ReferenceEquals(x, g.transform));
                g.transform.parentT = null;
                MarkDestroyed(g);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component c)
            {
                if (c is Behaviour b)
                {
                    Sleep(b);
                    if (b.awoken) Send(b, "OnDestroy");
                }
                c.go?.components.RemoveAll(x => ReferenceEquals(x, c));
                Untrack(c);
            }
            else obj.destroyed = true;
        }

        static void SendDestroy(GameObject g)
        {
            foreach (var c in g.components.ToArray())
                if (c is Behaviour b && b.awoken && !b.destroyed) Send(b, "OnDestroy");
            foreach (var child in g.transform.children.ToArray()) SendDestroy(child.gameObject);
        }

        static void MarkDestroyed(GameObject g)
        {
            foreach (var child in g.transform.children.ToArray()) MarkDestroyed(child.gameObject);
            foreach (var c in g.components) Untrack(c);
            g.destroyed = true;
            objects.RemoveAll(x => ReferenceEquals(x, g));
        }

        static void Untrack(Component c)
        {
            c.destroyed = true;
            components.RemoveAll(x => ReferenceEquals(x, c));
            if (c is MonoBehaviour m)
            {
                behaviours.RemoveAll(x => ReferenceEquals(x, m));
                StopRoutines(r => r.owner == m);
                invokes.RemoveAll(i => i.owner == m);
            }
        }

        // ---- find ----

        internal static IEnumerable<Object> Find(Type type)
        {
            if (type == typeof(GameObject)) return objects.Where(g => g.activeInHierarchy).ToList();
            return components.Where(c => !c.destroyed && type.IsInstanceOfType(c) && c.go.activeInHierarchy).Cast<Object>().ToList();
        }

        // ---- instantiate ----

        /// <summary>Clones a GameObject hierarchy (or the one a component sits on); fields copied, references inside remapped.</summary>
        internal static Object Clone(Object original, Transform parent)
        {
            if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) { var copy = original.ShallowCopy(); copy.name = original.name + "(Clone)"; return copy; }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(src, map);
            root.name = src.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component oc && !(oc is Transform))
                {
                    var cc = (Component)pair.Value;
                    CopyFields(oc, cc, map);
                    cc.AfterClone(oc);
                }
            if (parent != null)
            {
                root.transform.parentT = parent;
                parent.children.Add(root.transform);
            }
            else
            {
                root.transform.localPosition = src.transform.position;
                root.transform.localRotation = src.transform.rotation;
            }
            ActivateClone(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static void ActivateClone(GameObject root)
        {
            if (root != null && !building && root.activeInHierarchy) ActivateTree(root);
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name, src.transform is RectTransform) { tag = src.tag };
            g.activeFlag = src.activeFlag;
            map[src] = g;
            map[src.transform] = g.transform;
            g.transform.CopyLocal(src.transform);
            if (src.transform is RectTransform sr) ((RectTransform)g.transform).rectValue = sr.rectValue;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(g, cc);
                if (c is Behaviour b) ((Behaviour)cc).enabledFlag = b.enabledFlag;
                map[c] = cc;
            }
            foreach (var child in src.transform.children)
            {
                var cg = CloneTree(child.gameObject, map);
                cg.transform.parentT = g.transform;
                g.transform.children.Add(cg.transform);
            }
            return g;
        }

        static bool IsEngineBase(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || typeof(Transform).IsAssignableFrom(t);

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false)) f.SetValue(dst, Remap(f.GetValue(src), map));
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var copy = (Array)a.Clone();
                    if (!a.GetType().GetElementType().IsPrimitive)
                        for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                    return copy;
                case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var newList = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in list) newList.Add(Remap(item, map));
                    return newList;
                case Delegate d:
                    Delegate result = null;
                    foreach (var part in d.GetInvocationList())
                        result = Delegate.Combine(result, part.Target != null && map.TryGetValue(part.Target, out var target)
                            ? Delegate.CreateDelegate(d.GetType(), target, part.Method) : part);
                    return result;
                default: return v;
            }
        }

        // ---- reset ----

        internal static void Reset()
        {
            foreach (var g in objects) g.destroyed = true;
            foreach (var c in components) c.destroyed = true;
            objects.Clear(); behaviours.Clear(); components.Clear();
            routines.Clear(); invokes.Clear(); destroyQueue.Clear();
            Physics2D.Reset();
            building = false;
            frame = 0;
            fixedAccumulator = 0f;
            Time.Reset();
            Input.Reset();
            Random.Reseed();
            PlayerPrefs.DropCache();
            Social.Reset();
            Debug.unityLogger.logEnabled = true;
        }
    }
}
