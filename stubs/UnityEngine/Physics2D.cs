// A stand-in for the Unity engine's 2D physics, plainly: bodies integrated each fixed step, box
// colliders, bodies stopped by solid colliders that have no body, and trigger messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;
        public float gravityScale = 1;
        public float drag;

        public Vector2 position => transform.position;

        // A force acts over one fixed step, as ForceMode2D.Force does.
        public void AddForce(Vector2 force) => velocity += force / mass * Time.fixedDeltaTime;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public Vector2 ClosestPoint(Vector2 point)
        {
            Bounds b = bounds;
            return new Vector2(Mathf.Clamp(point.x, b.min.x, b.max.x), Mathf.Clamp(point.y, b.min.y, b.max.y));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 center = transform.position + Vector3.Scale(scale, offset);
                return new Bounds(center, new Vector3(size.x * Mathf.Abs(scale.x), size.y * Mathf.Abs(scale.y), 0));
            }
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        private static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) ignoredLayers.Add((System.Math.Min(layer1, layer2), System.Math.Max(layer1, layer2)));
            else ignoredLayers.Remove((System.Math.Min(layer1, layer2), System.Math.Max(layer1, layer2)));
        }

        internal static void Reset()
        {
            ignoredLayers.Clear();
            touching.Clear();
        }

        private static bool Ignored(Collider2D a, Collider2D b) =>
            ignoredLayers.Contains((System.Math.Min(a.gameObject.layer, b.gameObject.layer), System.Math.Max(a.gameObject.layer, b.gameObject.layer)));

        private static bool Overlap(Bounds a, Bounds b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            List<Collider2D> colliders = Engine.Live<Collider2D>().Where(c => c.enabled).ToList();
            List<Collider2D> solids = colliders.Where(c => !c.isTrigger && c.attachedRigidbody == null).ToList();
            foreach (Rigidbody2D body in Engine.Live<Rigidbody2D>())
            {
                body.velocity += gravity * body.gravityScale * dt;
                body.velocity *= 1 / (1 + body.drag * dt);
                body.transform.position += (Vector3)(body.velocity * dt);
                foreach (Collider2D own in colliders.Where(c => !c.isTrigger && c.attachedRigidbody == body))
                    foreach (Collider2D solid in solids)
                        if (!Ignored(own, solid)) PushOut(body, own, solid);
            }

            // Only OnTriggerEnter2D and OnTriggerExit2D are sent from here; Unity also sends
            // OnTriggerStay2D every step while a pair stays overlapped.
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
                    if ((a.isTrigger || b.isTrigger) && (bodyA != null || bodyB != null) && bodyA != bodyB
                        && !Ignored(a, b) && Overlap(a.bounds, b.bounds))
                        now.Add((a, b));
                }
            foreach ((Collider2D a, Collider2D b) in touching.Where(pair => !now.Contains(pair)).ToList())
            {
                Engine.SendToObject(a.gameObject, "OnTriggerExit2D", b);
                Engine.SendToObject(b.gameObject, "OnTriggerExit2D", a);
            }
            foreach ((Collider2D a, Collider2D b) in now.Where(pair => !touching.Contains(pair)).ToList())
            {
                Engine.SendToObject(a.gameObject, "OnTriggerEnter2D", b);
                Engine.SendToObject(b.gameObject, "OnTriggerEnter2D", a);
            }
            touching = now;
        }

        /// <summary>
        /// Moves the body out and stops its velocity toward the solid, but sends no
        /// OnCollisionEnter2D or other collision message, which Unity sends for such contacts.
        /// </summary>
        private static void PushOut(Rigidbody2D body, Collider2D own, Collider2D solid)
        {
            Bounds a = own.bounds, b = solid.bounds;
            if (!Overlap(a, b)) return;
            float left = a.max.x - b.min.x, right = b.max.x - a.min.x, down = a.max.y - b.min.y, up = b.max.y - a.min.y;
            float x = left < right ? -left : right, y = down < up ? -down : up;
            if (Mathf.Abs(x) < Mathf.Abs(y))
            {
                body.transform.position += new Vector3(x, 0);
                if (body.velocity.x * x < 0) body.velocity.x = 0;
            }
            else
            {
                body.transform.position += new Vector3(0, y);
                if (body.velocity.y * y < 0) body.velocity.y = 0;
            }
        }
    }
}
