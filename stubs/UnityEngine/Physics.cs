// Stand-in for the Unity engine's 2D physics: bodies moved in fixed steps, solid boxes without a
// body that stop the solid boxes of moving bodies, box triggers (OnTriggerEnter2D, then
// OnTriggerStay2D, for every overlapping pair) and a raycast against the boxes.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        bool m_HasMove;
        Vector2 m_Move;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void MovePosition(Vector2 p)
        {
            m_Move = p;
            m_HasMove = true;
        }

        /// <summary>
        /// Moves by velocity alone, with no gravity, drag or mass. Unity's dynamic bodies also fall
        /// under Physics2D.gravity by default.
        /// </summary>
        internal void Step(float dt)
        {
            if (m_HasMove)
            {
                position = m_Move;
                m_HasMove = false;
            }
            else if (velocity != Vector2.zero)
            {
                position = position + velocity * dt;
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        // Colliders are triggers here unless the host makes them solid.
        public bool isTrigger = true;

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        internal virtual Vector2 HalfSize { get { return Vector2.zero; } }

        /// <summary>The box's centre and its two half axes in the world.</summary>
        internal void Box(out Vector2 centre, out Vector2 ax, out Vector2 ay)
        {
            Vector3 s = transform.lossyScale;
            Quaternion r = transform.rotation;
            Vector2 h = HalfSize;
            centre = transform.position + r * Vector3.Scale(s, offset);
            ax = r * new Vector3(h.x * Mathf.Abs(s.x), 0, 0);
            ay = r * new Vector3(0, h.y * Mathf.Abs(s.y), 0);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 HalfSize { get { return size / 2; } }
    }

    /// <summary>
    /// Has no normal, fraction or implicit bool conversion, unlike Unity's struct, so a hit is
    /// tested by checking collider against null.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> s_Contacts = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Component c in Engine.s_Components)
            {
                if (c is Collider2D col && col.m_Enabled && !col.m_Destroyed && col.gameObject.activeInHierarchy)
                {
                    list.Add(col);
                }
            }
            return list;
        }

        static float Project(Vector2 ax, Vector2 ay, Vector2 axis)
        {
            return Mathf.Abs(Vector2.Dot(ax, axis)) + Mathf.Abs(Vector2.Dot(ay, axis));
        }

        /// <summary>Whether the boxes overlap, and the shortest move that takes a out of b.</summary>
        static bool Overlap(Collider2D a, Collider2D b, out Vector2 push)
        {
            a.Box(out Vector2 ca, out Vector2 ax, out Vector2 ay);
            b.Box(out Vector2 cb, out Vector2 bx, out Vector2 by);
            Vector2 d = cb - ca;
            push = Vector2.zero;
            float least = float.MaxValue;
            foreach (Vector2 axis in new[] { ax.normalized, ay.normalized, bx.normalized, by.normalized })
            {
                if (axis == Vector2.zero)
                {
                    continue;
                }
                float depth = Project(ax, ay, axis) + Project(bx, by, axis) - Mathf.Abs(Vector2.Dot(d, axis));
                if (depth <= 0)
                {
                    return false;
                }
                if (depth < least)
                {
                    least = depth;
                    push = axis * (Vector2.Dot(d, axis) > 0 ? -depth : depth);
                }
            }
            return true;
        }

        /// <summary>Solid colliders of moving bodies are pushed out of the solid ones without a body.</summary>
        static void Solve(List<Collider2D> all)
        {
            // Here only solid colliders of non-kinematic bodies are pushed, and only out of solid
            // colliders that have no body. Unlike Unity, two moving bodies never push each other,
            // and no OnCollisionEnter2D or other collision message is ever sent.
            foreach (Collider2D col in all)
            {
                Rigidbody2D body = col.attachedRigidbody;
                if (col.isTrigger || body == null || body.isKinematic)
                {
                    continue;
                }
                foreach (Collider2D wall in all)
                {
                    if (!wall.isTrigger && wall.attachedRigidbody == null && Overlap(col, wall, out Vector2 push))
                    {
                        body.position = body.position + push;
                        Vector2 n = push.normalized;
                        body.velocity -= n * Mathf.Min(0, Vector2.Dot(body.velocity, n));
                    }
                }
            }
        }

        internal static void Step()
        {
            foreach (Component c in Engine.s_Components.ToArray())
            {
                if (c is Rigidbody2D body && !body.m_Destroyed && body.gameObject.activeInHierarchy)
                {
                    body.Step(Time.fixedDeltaTime);
                }
            }
            List<Collider2D> all = Colliders();
            Solve(all);
            List<(float min, float max)> spans = new List<(float, float)>();
            foreach (Collider2D col in all)
            {
                col.Box(out Vector2 centre, out Vector2 ax, out Vector2 ay);
                float ext = Mathf.Abs(ax.x) + Mathf.Abs(ay.x);
                spans.Add((centre.x - ext, centre.x + ext));
            }
            List<int> order = new List<int>();
            for (int i = 0; i < all.Count; i++)
            {
                order.Add(i);
            }
            order.Sort((i, j) => spans[i].min.CompareTo(spans[j].min));
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            List<(Collider2D, Collider2D)> pairs = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < order.Count; i++)
            {
                for (int j = i + 1; j < order.Count && spans[order[j]].min <= spans[order[i]].max; j++)
                {
                    Collider2D a = all[order[i]], b = all[order[j]];
                    if (a.m_Id > b.m_Id)
                    {
                        (a, b) = (b, a);
                    }
                    // Unlike Unity, any overlapping pair gets trigger messages here, even when
                    // neither collider is a trigger or neither has a Rigidbody2D. Unity sends
                    // OnTriggerEnter2D only when one of the pair is a trigger and one has a body.
                    if (a.gameObject == b.gameObject || (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody))
                    {
                        continue;
                    }
                    if (Overlap(a, b, out _))
                    {
                        now.Add((a, b));
                        pairs.Add((a, b));
                    }
                }
            }
            pairs.Sort((p, q) => p.Item1.m_Id != q.Item1.m_Id ? p.Item1.m_Id.CompareTo(q.Item1.m_Id) : p.Item2.m_Id.CompareTo(q.Item2.m_Id));
            foreach ((Collider2D a, Collider2D b) in pairs)
            {
                string message = s_Contacts.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                Send(a, b, message);
                Send(b, a, message);
            }
            // Pairs that stop overlapping are simply dropped. Unlike Unity, no OnTriggerExit2D is
            // sent for them.
            s_Contacts = now;
        }

        static void Send(Collider2D self, Collider2D other, string message)
        {
            if (self.m_Destroyed || other.m_Destroyed || !self.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in self.gameObject.m_Components.ToArray())
            {
                if (c is MonoBehaviour b && b.m_Awoken && !b.m_Destroyed)
                {
                    Engine.Call(b, message, other);
                }
            }
        }

        /// <summary>The nearest box that the ray meets within distance, on the layers of the mask.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D best = new RaycastHit2D();
            best.distance = distance;
            Vector2 dir = direction.normalized;
            foreach (Collider2D col in Colliders())
            {
                if ((layerMask & (1 << col.gameObject.layer)) == 0)
                {
                    continue;
                }
                col.Box(out Vector2 centre, out Vector2 ax, out Vector2 ay);
                float enter = 0, leave = distance;
                bool miss = false;
                foreach (Vector2 half in new[] { ax, ay })
                {
                    float len = half.magnitude;
                    if (len == 0)
                    {
                        miss = true;
                        break;
                    }
                    Vector2 n = half / len;
                    float o = Vector2.Dot(origin - centre, n), v = Vector2.Dot(dir, n);
                    if (Mathf.Abs(v) < 1e-6f)
                    {
                        miss |= Mathf.Abs(o) > len;
                        continue;
                    }
                    float t1 = (-len - o) / v, t2 = (len - o) / v;
                    enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                    leave = Mathf.Min(leave, Mathf.Max(t1, t2));
                }
                if (!miss && enter <= leave && (best.collider == null || enter < best.distance))
                {
                    best.collider = col;
                    best.distance = enter;
                    best.point = origin + dir * enter;
                }
            }
            if (best.collider == null)
            {
                best.distance = 0;
            }
            return best;
        }
    }
}
