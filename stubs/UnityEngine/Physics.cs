// Stand-in for Unity's physics queries: axis-aligned box colliders, Physics2D.OverlapPoint, Physics.Raycast and trigger messages (no simulation).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset = Vector2.zero;
        /// <summary>
        /// Any Collider2D other than BoxCollider2D never contains a point in this stub, so
        /// OverlapPoint cannot find it; Unity tests each collider's own shape.
        /// </summary>
        internal virtual bool Contains(Vector2 p) { return false; }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        // World box: position + offset * scale, size * lossy scale; rotation ignored.
        internal override bool Contains(Vector2 p)
        {
            Vector3 pos = transform.position, scale = transform.lossyScale;
            float cx = pos.x + offset.x * scale.x, cy = pos.y + offset.y * scale.y;
            float hx = Math.Abs(size.x * scale.x) / 2f, hy = Math.Abs(size.y * scale.y) / 2f;
            return p.x >= cx - hx && p.x <= cx + hx && p.y >= cy - hy && p.y <= cy + hy;
        }
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static Collider2D OverlapPoint(Vector2 point) { return OverlapPoint(point, DefaultRaycastLayers); }
        // Where several colliders hold the point, the lowest world z wins (the first created on a tie).
        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            Collider2D best = null;
            float bestZ = float.PositiveInfinity;
            foreach (GameObject go in Engine.Objects)
            {
                if (go.destroyed || (layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is Collider2D col && col.enabled && col.Contains(point) && go.transform.position.z < bestZ)
                    {
                        best = col;
                        bestZ = go.transform.position.z;
                    }
            }
            return best;
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
        /// <summary>
        /// Collider types other than BoxCollider are a zero-size box at the transform's position in
        /// this stub, whereas Unity uses their real sphere, capsule or mesh shape.
        /// </summary>
        internal virtual void GetBox(out Vector3 center, out Vector3 half) { center = transform.position; half = Vector3.zero; }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        // Axis aligned: the center goes through the transform, the size is scaled by the lossy scale.
        internal override void GetBox(out Vector3 c, out Vector3 half)
        {
            c = transform.TransformPoint(center);
            Vector3 s = Vector3.Scale(size, transform.lossyScale);
            half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2f;
        }
    }

    public struct RaycastHit
    {
        /// <summary>
        /// Only the collider is filled in; Unity's RaycastHit also gives the hit point, normal and
        /// distance.
        /// </summary>
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

        internal static void Reset() { touching.Clear(); }

        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers); }
        // Nearest box first; like Unity, a box that contains the ray's origin is not hit.
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit();
            float best = maxDistance;
            foreach (Collider col in Colliders())
            {
                if ((layerMask & (1 << col.gameObject.layer)) == 0) continue;
                col.GetBox(out Vector3 c, out Vector3 h);
                float d = Entry(ray, c - h, c + h);
                if (d >= 0f && d <= maxDistance && (hit.collider == null || d < best))
                {
                    best = d;
                    hit = new RaycastHit { collider = col };
                }
            }
            return hit.collider != null;
        }

        // Distance at which the ray enters the box, or -1 (also when the origin is inside).
        static float Entry(Ray ray, Vector3 min, Vector3 max)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = Get(ray.origin, axis), d = Get(ray.direction, axis), lo = Get(min, axis), hi = Get(max, axis);
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < lo || o > hi) return -1f;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near > far || near < 0f ? -1f : near;
        }
        static float Get(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

        static List<Collider> Colliders()
        {
            var list = new List<Collider>();
            foreach (GameObject go in Engine.Objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components) if (c is Collider col && col.enabled) list.Add(col);
            }
            return list;
        }

        // One fixed step: OnTriggerEnter for new overlaps (at least one trigger), Stay for old ones, Exit for ended ones.
        internal static void StepTriggers()
        {
            // Trigger messages are sent whether or not either object has a Rigidbody; Unity sends
            // them only when at least one of the pair has a Rigidbody or CharacterController.
            List<Collider> cols = Colliders();
            var boxes = new Vector3[cols.Count * 2];
            for (int i = 0; i < cols.Count; i++) cols[i].GetBox(out boxes[2 * i], out boxes[2 * i + 1]);
            var now = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < cols.Count; i++)
            {
                if (!cols[i].isTrigger) continue;
                for (int j = 0; j < cols.Count; j++)
                {
                    if (j == i || (cols[j].isTrigger && j < i) || cols[i].gameObject == cols[j].gameObject) continue;
                    Vector3 d = boxes[2 * i] - boxes[2 * j], hi = boxes[2 * i + 1], hj = boxes[2 * j + 1];
                    if (Math.Abs(d.x) < hi.x + hj.x && Math.Abs(d.y) < hi.y + hj.y && Math.Abs(d.z) < hi.z + hj.z)
                        now.Add(i < j ? new KeyValuePair<Collider, Collider>(cols[i], cols[j]) : new KeyValuePair<Collider, Collider>(cols[j], cols[i]));
                }
            }
            var old = touching;
            touching = new HashSet<KeyValuePair<Collider, Collider>>(now);
            foreach (var pair in now) Send(pair, old.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in old) if (!touching.Contains(pair)) Send(pair, "OnTriggerExit");
        }

        static void Send(KeyValuePair<Collider, Collider> pair, string message)
        {
            Send(pair.Key, pair.Value, message);
            Send(pair.Value, pair.Key, message);
        }
        static void Send(Collider to, Collider other, string message)
        {
            GameObject go = to.gameObject;
            if (go == null || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Engine.Call(mb, message, other);
        }
    }
}
