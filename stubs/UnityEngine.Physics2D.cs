// Stand-in for the Unity engine (UnityEngine): simple 2D physics (bodies, box colliders, triggers, collisions). Not Unity's code; written for this project's scripts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4 }
    public enum ForceMode2D { Impulse = 1 }

    /// <summary>A moving body; the physics step moves its transform by its velocity.</summary>
    public class Rigidbody2D : Component
    {
        Vector2 vel;
        float rot;

        public Vector2 velocity { get => vel; set => vel = value; }
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public RigidbodyConstraints2D constraints { get; set; }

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

        /// <summary>
        /// The mode is ignored and there is no mass: f is added straight to velocity. This matches
        /// an Impulse in Unity only at Unity's default mass of 1.
        /// </summary>
        public void AddForce(Vector2 f, ForceMode2D mode) => vel += f;
        public void MoveRotation(float angle) => rotation = angle;
    }

    /// <summary>Base of the 2D colliders: an axis-aligned box in world space.</summary>
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public abstract Bounds bounds { get; }
        /// <summary>The first Rigidbody2D on this object or a parent.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parentT)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        /// <summary>
        /// The box ignores the transform's scale and rotation. In Unity both change a
        /// BoxCollider2D's box.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.position, new Vector3(Math.Abs(size.x), Math.Abs(size.y), 0));
    }

    /// <summary>What OnCollisionEnter2D receives; collider is the other one.</summary>
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider?.gameObject;
    }

    public static class Physics2D
    {
        static readonly Vector2 gravity = new Vector2(0, -9.81f);
        /// <summary>Bounciness of solid contacts; slower hits than velocityThreshold just stop.</summary>
        const float Bounciness = 0.5f;
        const float velocityThreshold = 1f;

        const float MaxMove = 0.05f, Skin = 0.01f;
        /// <summary>A contact lasts past the step that made it, as in Box2D, where the bounce comes in the next step.</summary>
        sealed class Contact { public Collider2D a, b; public bool trigger; public int step = steps; }
        static int steps;
        static readonly Dictionary<(int, int), Contact> contacts = new Dictionary<(int, int), Contact>();
        static List<Collider2D> colliders = new List<Collider2D>();
        static Dictionary<Collider2D, Rigidbody2D> bodyOf = new Dictionary<Collider2D, Rigidbody2D>();

        internal static void Reset() { contacts.Clear(); colliders.Clear(); bodyOf.Clear(); }

        static bool Live(Collider2D c) => !c.destroyed && c.enabledFlag && c.go.activeInHierarchy
            && (!bodyOf.TryGetValue(c, out var rb) || rb == null || !rb.destroyed);
        static (int, int) Key(Collider2D a, Collider2D b) => a.instanceId < b.instanceId ? (a.instanceId, b.instanceId) : (b.instanceId, a.instanceId);
        static bool Overlap(Bounds a, Bounds b, float margin) =>
            a.min.x < b.max.x + margin && b.min.x < a.max.x + margin && a.min.y < b.max.y + margin && b.min.y < a.max.y + margin;

        /// <summary>One fixed step: integrate, move in small sub-steps, push out of solids, report contacts.</summary>
        internal static void Step(float dt)
        {
            steps++;
            colliders = Engine.components.OfType<Collider2D>().Where(c => !c.destroyed).ToList();
            bodyOf = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
            EndStale();
            foreach (var rb in Engine.components.OfType<Rigidbody2D>().ToArray())
            {
                if (rb.destroyed || !rb.go.activeInHierarchy) continue;
                var c = rb.constraints;
                Vector2 v = rb.velocity;
                v += gravity * rb.gravityScale * dt;
                if ((c & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
                if ((c & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
                rb.velocity = v;

                var own = colliders.Where(col => bodyOf[col] == rb).ToList();
                int n = Math.Min(20, Math.Max(1, (int)Math.Ceiling((v * dt).magnitude / MaxMove)));
                for (int i = 0; i < n; i++)
                {
                    if (rb.destroyed || !rb.go.activeInHierarchy) break;
                    rb.transform.position += (Vector3)(rb.velocity * (dt / n));
                    Resolve(rb, own);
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
                        Vector2 v = rb.velocity;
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
                            Collide(a, b);
                        }
                        ab = a.bounds;
                    }
                }
                if (!moved) break;
            }
        }

        /// <summary>
        /// Every solid contact at least velocityThreshold fast bounces back at half speed. Unity's
        /// default physics material has no bounciness, so there such hits do not bounce.
        /// </summary>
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
                        else Collide(a, b);
                    }
                    else if (!touching && had && contact.step != steps)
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
            if (toA) Send(c.a, msg, c.trigger ? (object)c.b : MakeCollision(c.b));
            if (toB) Send(c.b, msg, c.trigger ? (object)c.a : MakeCollision(c.a));
        }

        static void Collide(Collider2D a, Collider2D b)
        {
            Send(a, "OnCollisionEnter2D", MakeCollision(b));
            Send(b, "OnCollisionEnter2D", MakeCollision(a));
        }

        static Collision2D MakeCollision(Collider2D other) => new Collision2D
        {
            collider = other,
            rigidbody = bodyOf.TryGetValue(other, out var ro) ? ro : null
        };

        /// <summary>To the collider's object, and to its body's object when that is another one.</summary>
        static void Send(Collider2D self, string msg, object arg)
        {
            Engine.SendToObject(self.go, msg, arg);
            if (bodyOf.TryGetValue(self, out var rb) && rb != null && rb.go != self.go) Engine.SendToObject(rb.go, msg, arg);
        }
    }
}
