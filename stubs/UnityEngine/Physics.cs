// Stand-in for Unity's 2D physics, not Unity's code: bodies move by their velocity, with no
// gravity and no collision response. Colliders are tested as boxes (a circle by its box); two that
// overlap, one with a Rigidbody2D, get the trigger or collision messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    [System.Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        /// <summary>
        /// gravityScale is stored but Simulate never applies gravity, unlike Unity, which pulls
        /// dynamic bodies by gravity times this scale; isKinematic and FreezeRotation are likewise
        /// never read.
        /// </summary>
        public float gravityScale = 1, mass = 1;
        public bool isKinematic, simulated = true;
        public RigidbodyConstraints2D constraints;
        internal Vector2 force;

        public void AddForce(Vector2 f) { AddForce(f, ForceMode2D.Force); }

        public void AddForce(Vector2 f, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse) velocity += f / mass;
            else force += f;
        }

    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal virtual Vector2 Size { get { return Vector2.zero; } }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                // The offset and size are scaled but never rotated, so a rotated collider keeps an
                // axis-aligned box of its unrotated size, unlike Unity, which rotates both with
                // the transform.
                Vector3 c = transform.position + Vector3.Scale(s, offset);
                return new Bounds(new Vector3(c.x, c.y, 0), new Vector3(Mathf.Abs(Size.x * s.x), Mathf.Abs(Size.y * s.y), 0));
            }
        }

    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Size { get { return size; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 Size { get { return new Vector2(radius * 2, radius * 2); } }
    }


    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    public class DistanceJoint2D : Joint2D
    {
        public float distance = 1;
    }

    public class FixedJoint2D : Joint2D { }

    public class PointEffector2D : Behaviour
    {
        public float forceMagnitude;
    }

    public struct ContactPoint2D
    {
        public Vector2 point, normal;
        public Collider2D collider, otherCollider;
    }

    public class Collision2D
    {
        public Collider2D collider, otherCollider;
        public Rigidbody2D rigidbody, otherRigidbody;
        public ContactPoint2D[] contacts;
        public Vector2 relativeVelocity;
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        internal static List<Collider2D> Colliders()
        {
            return World.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();
        }

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB)
        {
            Vector2 min = new Vector2(Mathf.Min(pointA.x, pointB.x), Mathf.Min(pointA.y, pointB.y));
            Vector2 max = new Vector2(Mathf.Max(pointA.x, pointB.x), Mathf.Max(pointA.y, pointB.y));
            return Colliders().Where(c => c.bounds.min.x <= max.x && c.bounds.max.x >= min.x && c.bounds.min.y <= max.y && c.bounds.max.y >= min.y).ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, Mathf.Infinity); }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            RaycastHit2D best = new RaycastHit2D { distance = Mathf.Infinity };
            Vector2 d = direction.normalized;
            foreach (Collider2D c in Colliders())
            {
                Bounds b = c.bounds;
                float near = 0, far = distance;
                if (!Slab(origin.x, d.x, b.min.x, b.max.x, ref near, ref far) || !Slab(origin.y, d.y, b.min.y, b.max.y, ref near, ref far)) continue;
                if (near < best.distance) best = new RaycastHit2D { collider = c, distance = near, point = origin + d * near };
            }
            return best.collider == null ? new RaycastHit2D() : best;
        }

        private static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
        {
            if (d == 0) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            near = Mathf.Max(near, Mathf.Min(t1, t2));
            far = Mathf.Min(far, Mathf.Max(t1, t2));
            return near <= far;
        }

        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D body in World.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody2D>()).ToList())
            {
                if (!body.simulated) continue;
                body.velocity += body.force / body.mass * dt;
                body.force = Vector2.zero;
                Vector3 p = body.transform.position;
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionX) == 0) p.x += body.velocity.x * dt;
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionY) == 0) p.y += body.velocity.y * dt;
                body.transform.position = p;
            }
            List<Collider2D> all = Colliders();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || (ra != null && ra == rb)) continue;
                    Bounds ba = a.bounds, bb = b.bounds;
                    if (ba.min.x < bb.max.x && bb.min.x < ba.max.x && ba.min.y < bb.max.y && bb.min.y < ba.max.y) now.Add((a, b));
                }
            }
            foreach ((Collider2D a, Collider2D b) in now.ToList())
            {
                if (a.destroyed || b.destroyed) continue;
                bool trigger = a.isTrigger || b.isTrigger;
                bool entered = !World.contacts.Contains((a, b));
                if (trigger)
                {
                    string message = entered ? "OnTriggerEnter2D" : "OnTriggerStay2D";
                    Tell(a, message, b);
                    Tell(b, message, a);
                }
                else if (entered)
                {
                    // Solid contacts get only OnCollisionEnter2D here, and bodies are not pushed
                    // apart, while Unity also sends OnCollisionStay2D and OnCollisionExit2D and
                    // resolves the overlap.
                    Bounds ba = a.bounds, bb = b.bounds;
                    Vector2 point = new Vector2((Mathf.Max(ba.min.x, bb.min.x) + Mathf.Min(ba.max.x, bb.max.x)) / 2, (Mathf.Max(ba.min.y, bb.min.y) + Mathf.Min(ba.max.y, bb.max.y)) / 2);
                    Tell(a, "OnCollisionEnter2D", Hit(a, b, point));
                    Tell(b, "OnCollisionEnter2D", Hit(b, a, point));
                }
            }
            foreach ((Collider2D a, Collider2D b) in World.contacts)
            {
                if (!now.Contains((a, b)) && (a.isTrigger || b.isTrigger))
                {
                    Tell(a, "OnTriggerExit2D", b);
                    Tell(b, "OnTriggerExit2D", a);
                }
            }
            World.contacts = now;
        }

        private static Collision2D Hit(Collider2D self, Collider2D other, Vector2 point)
        {
            Rigidbody2D r = other.attachedRigidbody, o = self.attachedRigidbody;
            return new Collision2D
            {
                collider = other, otherCollider = self, rigidbody = r, otherRigidbody = o,
                contacts = new[] { new ContactPoint2D { point = point, collider = other, otherCollider = self } },
                relativeVelocity = (r == null ? Vector2.zero : r.velocity) - (o == null ? Vector2.zero : o.velocity)
            };
        }

        // The message goes to the collider's object and, when it is elsewhere, its body's object;
        // disabled scripts get it too, as in Unity.
        private static void Tell(Collider2D self, string message, object arg)
        {
            if (self.destroyed || !self.gameObject.activeInHierarchy) return;
            List<GameObject> targets = new List<GameObject> { self.gameObject };
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (GameObject g in targets)
            {
                foreach (Component c in g.components.ToList())
                {
                    if (c is MonoBehaviour && !c.destroyed && c.awoken) World.Send(c, message, arg);
                }
            }
        }
    }
}
