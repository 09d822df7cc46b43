// Stand-in for Unity's 2D physics: bodies that integrate velocity, box and edge overlap tests, trigger and collision enter messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public bool simulated = true;

        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public float rotation { get => transform.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }

        public void AddForce(Vector2 force) => velocity += force / mass * Time.fixedDeltaTime;

        internal void Integrate(float dt)
        {
            if (bodyType == RigidbodyType2D.Static || !simulated) return;
            if (bodyType == RigidbodyType2D.Dynamic) velocity += Physics2D.gravity * gravityScale * dt;
            // Moves without resolving contacts, so bodies pass through each other, unlike Unity's
            // solver, which pushes overlapping colliders apart.
            if (velocity != Vector2.zero) transform.position += (Vector3)(velocity * dt);
            if (angularVelocity != 0f) transform.rotation = Quaternion.Euler(0, 0, angularVelocity * dt) * transform.rotation;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        /// The collider's outline in world space: a closed polygon, or an open polyline for edges.
        internal abstract Vector2[] WorldPoints();
        internal virtual bool Closed => true;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2[] WorldPoints()
        {
            var h = size / 2f;
            return new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) }
                .Select(p => (Vector2)transform.TransformPoint(p + offset)).ToArray();
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
        internal override bool Closed => false;
        internal override Vector2[] WorldPoints() => points.Select(p => (Vector2)transform.TransformPoint(p + offset)).ToArray();
    }

    public class Joint2D : Behaviour { public Rigidbody2D connectedBody; }
    public class HingeJoint2D : Joint2D { }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            ignored.Clear();
            touching.Clear();
            gravity = new Vector2(0f, -9.81f);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var key = (Mathf.Min(layer1, layer2), Mathf.Max(layer1, layer2));
            if (ignore) ignored.Add(key); else ignored.Remove(key);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignored.Contains((Mathf.Min(layer1, layer2), Mathf.Max(layer1, layer2)));

        internal static void Step()
        {
            foreach (var body in Host.allComponents.OfType<Rigidbody2D>().Where(b => !b.destroyed && b.gameObject.activeInHierarchy).ToList())
                body.Integrate(Time.fixedDeltaTime);

            var colliders = Host.allComponents.OfType<Collider2D>().Where(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy).ToList();
            var moving = colliders.Where(c => c.attachedRigidbody != null).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D)>();
            foreach (var a in moving)
            {
                var pa = a.WorldPoints();
                foreach (var b in colliders)
                {
                    if (a == b || (moving.Contains(b) && a.GetInstanceID() > b.GetInstanceID())) continue;
                    if (a.attachedRigidbody == b.attachedRigidbody || GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                    if (!Overlap(pa, a.Closed, b.WorldPoints(), b.Closed)) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b))) entered.Add((a, b));
                }
            }
            touching = now;
            // Only enter messages are sent; unlike Unity there is no OnCollisionStay2D,
            // OnCollisionExit2D, OnTriggerStay2D or OnTriggerExit2D.
            foreach (var (a, b) in entered) Send(a, b);
        }

        static void Send(Collider2D a, Collider2D b)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Message(a.gameObject, "OnTriggerEnter2D", b);
                Message(b.gameObject, "OnTriggerEnter2D", a);
            }
            else
            {
                Message(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b, otherCollider = a });
                Message(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a, otherCollider = b });
            }
        }

        static void Message(GameObject go, string name, object arg)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            // Disabled MonoBehaviours are skipped here, unlike Unity, which sends collision and
            // trigger messages to them as well.
            foreach (var mb in go.components.OfType<MonoBehaviour>().Where(m => m.enabledState).ToList())
                Messages.Call(mb, name, new[] { arg });
        }

        /// Separating-axis test between two convex outlines; an open polyline is tested segment by segment.
        static bool Overlap(Vector2[] a, bool aClosed, Vector2[] b, bool bClosed)
        {
            if (!aClosed) return Segments(a).Any(s => Overlap(s, true, b, bClosed));
            if (!bClosed) return Segments(b).Any(s => Overlap(a, true, s, true));
            return !Axes(a).Concat(Axes(b)).Any(axis => Separated(axis, a, b));
        }

        static IEnumerable<Vector2[]> Segments(Vector2[] line)
        {
            for (int i = 0; i + 1 < line.Length; i++) yield return new[] { line[i], line[i + 1] };
        }

        static IEnumerable<Vector2> Axes(Vector2[] poly)
        {
            for (int i = 0; i < poly.Length; i++)
            {
                var e = poly[(i + 1) % poly.Length] - poly[i];
                if (e.sqrMagnitude > 1e-12f) yield return new Vector2(-e.y, e.x);
            }
        }

        static bool Separated(Vector2 axis, Vector2[] a, Vector2[] b)
        {
            float aMin = a.Min(p => Vector2.Dot(p, axis)), aMax = a.Max(p => Vector2.Dot(p, axis));
            float bMin = b.Min(p => Vector2.Dot(p, axis)), bMax = b.Max(p => Vector2.Dot(p, axis));
            return aMax < bMin || bMax < aMin;
        }
    }

    public struct LayerMask
    {
        public static int NameToLayer(string layerName) => System.Array.IndexOf(Host.layers, layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? Host.layers[layer] ?? "" : "";
    }
}
