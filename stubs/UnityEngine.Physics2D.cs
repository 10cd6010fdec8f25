// Stand-in for the Unity engine (UnityEngine): simple 2D physics (bodies, box colliders, triggers, collisions). Not Unity's code; written for this project's scripts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    /// <summary>A moving body; the physics step moves its transform by its velocity.</summary>
    public class Rigidbody2D : Component
    {
        Vector2 vel;
        float rot;
        [NonSerialized] internal Vector2 force;

        public Vector2 velocity { get => vel; set => vel = value; }
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public RigidbodyConstraints2D constraints { get; set; }
        public bool simulated { get; set; } = true;
        public RigidbodyType2D bodyType { get; set; }
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }
        /// <summary>Z rotation in degrees (not wrapped while only the body turns it).</summary>
        public float rotation
        {
            get
            {
                if (transform.rotation != Quaternion.Euler(0, 0, rot)) rot = transform.eulerAngles.z;
                return rot;
            }
            set { rot = value; transform.rotation = Quaternion.Euler(0, 0, value); }
        }

        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) vel += f / mass;
            else force += f;
        }
        public void MovePosition(Vector2 p) => position = p;
        public void MoveRotation(float angle) => rotation = angle;
    }

    /// <summary>Base of the 2D colliders: an axis-aligned box in world space.</summary>
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public abstract Bounds bounds { get; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        public bool OverlapPoint(Vector2 p) { var b = bounds; return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y; }

        internal Vector3 WorldCenter()
        {
            Vector3 s = transform.lossyScale;
            return transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(WorldCenter(), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }

    /// <summary>Treated as its bounding square.</summary>
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float d = 2 * radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
                return new Bounds(WorldCenter(), new Vector3(d, d, 0));
            }
        }
    }

    /// <summary>What OnCollisionEnter2D receives; collider is the other one, otherCollider this side's.</summary>
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public Rigidbody2D otherRigidbody { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider?.gameObject;
        public Transform transform => gameObject?.transform;
    }

    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        /// <summary>Bounciness of solid contacts; slower hits than velocityThreshold just stop.</summary>
        public const float Bounciness = 0.5f;
        public static float velocityThreshold { get; set; } = 1f;

        const float MaxMove = 0.05f, Skin = 0.01f;
        sealed class Contact { public Collider2D a, b; public bool trigger; }
        static readonly Dictionary<(int, int), Contact> contacts = new Dictionary<(int, int), Contact>();
        static List<Collider2D> colliders = new List<Collider2D>();
        static Dictionary<Collider2D, Rigidbody2D> bodyOf = new Dictionary<Collider2D, Rigidbody2D>();

        internal static void Reset() { contacts.Clear(); colliders.Clear(); bodyOf.Clear(); }

        static bool Live(Collider2D c) => !c.destroyed && c.enabledFlag && c.go.activeInHierarchy
            && (!bodyOf.TryGetValue(c, out var rb) || rb == null || (!rb.destroyed && rb.simulated));
        static (int, int) Key(Collider2D a, Collider2D b) => a.instanceId < b.instanceId ? (a.instanceId, b.instanceId) : (b.instanceId, a.instanceId);
        static bool Overlap(Bounds a, Bounds b, float margin) =>
            a.min.x < b.max.x + margin && b.min.x < a.max.x + margin && a.min.y < b.max.y + margin && b.min.y < a.max.y + margin;

        /// <summary>One fixed step: integrate, move in small sub-steps, push out of solids, report contacts.</summary>
        internal static void Step(float dt)
        {
            colliders = Engine.components.OfType<Collider2D>().Where(c => !c.destroyed).ToList();
            bodyOf = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
            EndStale();
            foreach (var rb in Engine.components.OfType<Rigidbody2D>().ToArray())
            {
                if (rb.destroyed || !rb.simulated || !rb.go.activeInHierarchy || rb.bodyType == RigidbodyType2D.Static) continue;
                var c = rb.constraints;
                Vector2 v = rb.velocity;
                if (!rb.isKinematic)
                {
                    v += (gravity * rb.gravityScale + rb.force / rb.mass) * dt;
                    if (rb.drag > 0) v *= 1f / (1f + rb.drag * dt);
                }
                rb.force = Vector2.zero;
                if ((c & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
                if ((c & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
                rb.velocity = v;

                var own = colliders.Where(col => bodyOf[col] == rb).ToList();
                int n = Math.Min(20, Math.Max(1, (int)Math.Ceiling((v * dt).magnitude / MaxMove)));
                for (int i = 0; i < n; i++)
                {
                    if (rb.destroyed || !rb.go.activeInHierarchy) break;
                    rb.transform.position += (Vector3)(rb.velocity * (dt / n));
                    if (!rb.isKinematic) Resolve(rb, own);
                    UpdateContacts(rb, own);
                }
                if ((c & RigidbodyConstraints2D.FreezeRotation) == 0 && rb.angularVelocity != 0)
                    rb.rotation += rb.angularVelocity * dt;
            }
            EndStale();
        }

        /// <summary>Pushes the body out of solid colliders along the axis of least penetration.</summary>
        static void Resolve(Rigidbody2D rb, List<Collider2D> own)
        {
            bool freeX = (rb.constraints & RigidbodyConstraints2D.FreezePositionX) == 0;
            bool freeY = (rb.constraints & RigidbodyConstraints2D.FreezePositionY) == 0;
            for (int pass = 0; pass < 4; pass++)
            {
                bool moved = false;
                foreach (var a in own)
                {
                    if (a.isTrigger || !Live(a)) continue;
                    foreach (var b in colliders)
                    {
                        if (b == a || b.isTrigger || bodyOf[b] == rb || !Live(b)) continue;
                        Bounds ab = a.bounds, bb = b.bounds;
                        if (!Overlap(ab, bb, -1e-4f)) continue;
                        float px = Math.Min(ab.max.x - bb.min.x, bb.max.x - ab.min.x);
                        float py = Math.Min(ab.max.y - bb.min.y, bb.max.y - ab.min.y);
                        bool alongX = freeX && (px < py || !freeY);
                        if (!freeX && !freeY) continue;
                        Vector2 before = rb.velocity, v = before;
                        if (alongX)
                        {
                            float dir = ab.center.x < bb.center.x ? -1 : 1;
                            rb.transform.position += new Vector3(dir * px, 0, 0);
                            if (v.x * dir < 0) v.x = Bounce(v.x);
                        }
                        else
                        {
                            float dir = ab.center.y < bb.center.y ? -1 : 1;
                            rb.transform.position += new Vector3(0, dir * py, 0);
                            if (v.y * dir < 0) v.y = Bounce(v.y);
                        }
                        rb.velocity = v;
                        moved = true;
                        var key = Key(a, b);
                        if (!contacts.ContainsKey(key))
                        {
                            contacts[key] = new Contact { a = a, b = b, trigger = false };
                            Collide(a, b, before);
                        }
                        ab = a.bounds;
                    }
                }
                if (!moved) break;
            }
        }

        static float Bounce(float v) => Math.Abs(v) < velocityThreshold ? 0f : -v * Bounciness;

        /// <summary>Starts and ends the contacts of the body's colliders (triggers by overlap, solids by touching).</summary>
        static void UpdateContacts(Rigidbody2D rb, List<Collider2D> own)
        {
            foreach (var a in own)
            {
                if (!Live(a)) continue;
                foreach (var b in colliders)
                {
                    if (b == a || bodyOf[b] == rb || !Live(b) || !Live(a)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool touching = Overlap(a.bounds, b.bounds, trigger ? 0f : Skin);
                    var key = Key(a, b);
                    bool had = contacts.TryGetValue(key, out var contact);
                    if (touching && !had)
                    {
                        contacts[key] = new Contact { a = a, b = b, trigger = trigger };
                        if (trigger) { Send(a, "OnTriggerEnter2D", b); Send(b, "OnTriggerEnter2D", a); }
                        else Collide(a, b, rb.velocity);
                    }
                    else if (!touching && had)
                    {
                        contacts.Remove(key);
                        End(contact, true, true);
                    }
                }
            }
        }

        /// <summary>Ends contacts whose colliders went away, telling only the side still there.</summary>
        static void EndStale()
        {
            foreach (var pair in contacts.ToArray())
            {
                bool la = Live(pair.Value.a), lb = Live(pair.Value.b);
                if (la && lb) continue;
                contacts.Remove(pair.Key);
                End(pair.Value, la, lb);
            }
        }

        static void End(Contact c, bool toA, bool toB)
        {
            string msg = c.trigger ? "OnTriggerExit2D" : "OnCollisionExit2D";
            if (toA) Send(c.a, msg, c.trigger ? (object)c.b : MakeCollision(c.a, c.b, Vector2.zero));
            if (toB) Send(c.b, msg, c.trigger ? (object)c.a : MakeCollision(c.b, c.a, Vector2.zero));
        }

        static void Collide(Collider2D a, Collider2D b, Vector2 velocityOfA)
        {
            Vector2 vb = BodyVelocity(b);
            Send(a, "OnCollisionEnter2D", MakeCollision(a, b, vb - velocityOfA));
            Send(b, "OnCollisionEnter2D", MakeCollision(b, a, velocityOfA - vb));
        }

        static Vector2 BodyVelocity(Collider2D c) => bodyOf.TryGetValue(c, out var rb) && rb != null ? rb.velocity : Vector2.zero;

        static Collision2D MakeCollision(Collider2D self, Collider2D other, Vector2 relative) => new Collision2D
        {
            collider = other, otherCollider = self, relativeVelocity = relative,
            rigidbody = bodyOf.TryGetValue(other, out var ro) ? ro : null,
            otherRigidbody = bodyOf.TryGetValue(self, out var rs) ? rs : null
        };

        /// <summary>To the collider's object, and to its body's object when that is another one.</summary>
        static void Send(Collider2D self, string msg, object arg)
        {
            Engine.SendToObject(self.go, msg, arg);
            if (bodyOf.TryGetValue(self, out var rb) && rb != null && rb.go != self.go) Engine.SendToObject(rb.go, msg, arg);
        }
    }
}
