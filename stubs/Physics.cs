// Stand-in for Unity's physics (not the real engine): colliders as axis-aligned bounds only, no
// forces and no blocking. CharacterController.Move reports what the mover now overlaps, trigger
// colliders report what they overlap each frame, and Raycast finds the nearest collider.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        private int stamp = -1;
        private bool usable;
        internal int query;
        internal Bounds cached;
        internal HashSet<Collider> touching = new HashSet<Collider>();

        internal override void Cloned()
        {
            touching = new HashSet<Collider>();
            stamp = -1;
        }

        public Bounds bounds { get { return Compute(); } }

        internal virtual Bounds Compute() { return new Bounds(transform.position, Vector3.zero); }

        internal bool Usable { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }

        // Bounds are worked out once a frame, and again for a collider that moves itself.
        internal bool Refresh()
        {
            if (stamp != Engine.frameCount)
            {
                stamp = Engine.frameCount;
                cached = Compute();
                usable = Usable;
            }
            return usable;
        }

        internal void Moved()
        {
            stamp = Engine.frameCount;
            cached = Compute();
            usable = true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds Compute()
        {
            Quaternion r = transform.rotation;
            Vector3 ax = r * new Vector3(size.x / 2, 0, 0), ay = r * new Vector3(0, size.y / 2, 0), az = r * new Vector3(0, 0, size.z / 2);
            var extents = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            // Size and center ignore the transform's scale here. In Unity, a BoxCollider's bounds
            // grow with the object's lossy scale.
            return new Bounds(transform.position + r * center, extents * 2);
        }
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public Vector3 center = new Vector3(0, 1, 0);

        internal override Bounds Compute()
        {
            return new Bounds(transform.position + center, new Vector3(radius * 2, height, radius * 2));
        }

        /// <summary>Moves the object, then sends OnControllerColliderHit to it for each other enabled
        /// collider that it now overlaps.</summary>
        public void Move(Vector3 motion)
        {
            if (!enabled || !gameObject.activeInHierarchy) return;
            // The object moves the whole distance, even through other colliders, and Move returns
            // nothing. Unity's CharacterController stops at colliders, returns CollisionFlags and
            // reports only the colliders it hit while moving.
            transform.position = transform.position + motion;
            Moved();
            var hits = new List<Collider>();
            foreach (Collider c in Physics.Near(cached, 1))
            {
                if (!c.isTrigger && c.gameObject != gameObject && c.Refresh() && c.cached.Intersects(cached)) hits.Add(c);
            }
            foreach (Collider c in hits)
            {
                if (c.destroyed || destroyed) continue;
                Engine.Send(gameObject, "OnControllerColliderHit", new ControllerColliderHit { collider = c });
            }
        }
    }

    public class ControllerColliderHit
    {
        public Collider collider;
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            Vector3 d = direction.normalized;
            bool found = false;
            foreach (Collider c in Engine.colliders)
            {
                if (!c.Usable) continue;
                float distance = Entry(c.bounds, origin, d);
                // A ray whose origin lies inside a box hits it at distance 0 here. Unity's Raycast
                // does not detect a collider that contains the ray's origin.
                if (distance >= 0 && distance <= maxDistance && (!found || distance < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { collider = c, distance = distance };
                    found = true;
                }
            }
            return found;
        }

        // Distance along the ray to where it enters the box, or -1 when it misses.
        private static float Entry(Bounds b, Vector3 o, Vector3 d)
        {
            float near = 0, far = float.MaxValue;
            float[] origin = { o.x, o.y, o.z }, dir = { d.x, d.y, d.z }, min = { b.min.x, b.min.y, b.min.z }, max = { b.max.x, b.max.y, b.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dir[i]) < 1e-8f)
                {
                    if (origin[i] < min[i] || origin[i] > max[i]) return -1;
                    continue;
                }
                float t1 = (min[i] - origin[i]) / dir[i], t2 = (max[i] - origin[i]) / dir[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return -1;
            }
            return near;
        }

        // The colliders by cells of the ground, laid out at the start of each frame to find the
        // ones near a place; what moved since is checked by its own up-to-date bounds.
        private const float Cell = 4;
        private static readonly Dictionary<long, List<Collider>> cells = new Dictionary<long, List<Collider>>();
        private static int queries;

        internal static List<Collider> Near(Bounds b, float margin)
        {
            var found = new List<Collider>();
            queries++;
            foreach (long key in Keys(b, margin))
            {
                if (!cells.TryGetValue(key, out List<Collider> cell)) continue;
                foreach (Collider c in cell)
                {
                    if (c.query == queries) continue;
                    c.query = queries;
                    found.Add(c);
                }
            }
            return found;
        }

        // The keys of the cells that the bounds, widened by the margin, lie in.
        private static IEnumerable<long> Keys(Bounds b, float margin)
        {
            int x0 = (int)Math.Floor((b.min.x - margin) / Cell), x1 = (int)Math.Floor((b.max.x + margin) / Cell);
            int z0 = (int)Math.Floor((b.min.z - margin) / Cell), z1 = (int)Math.Floor((b.max.z + margin) / Cell);
            for (int x = x0; x <= x1; x++)
            {
                for (int z = z0; z <= z1; z++)
                {
                    yield return ((long)x << 32) ^ (uint)z;
                }
            }
        }

        /// <summary>Each trigger sends OnTriggerStay for every collider that it overlaps, and
        /// OnTriggerExit once they part.</summary>
        internal static void Triggers()
        {
            Collider[] all = Engine.colliders.ToArray();
            cells.Clear();
            foreach (Collider c in all)
            {
                if (!c.Refresh()) continue;
                foreach (long key in Keys(c.cached, 0))
                {
                    if (!cells.TryGetValue(key, out List<Collider> cell)) cells[key] = cell = new List<Collider>();
                    cell.Add(c);
                }
            }
            foreach (Collider t in all)
            {
                if (!t.isTrigger) continue;
                if (!t.Refresh())
                {
                    t.touching.Clear();
                    continue;
                }
                var now = new HashSet<Collider>();
                foreach (Collider o in Near(t.cached, 0))
                {
                    if (o.gameObject != t.gameObject && o.Refresh() && o.cached.Intersects(t.cached)) now.Add(o);
                }
                foreach (Collider o in now)
                {
                    // Messages go only to the trigger's own object, with no OnTriggerEnter before
                    // the first OnTriggerStay and no Rigidbody needed. Unity sends Enter first,
                    // needs a Rigidbody on one side and tells both objects.
                    if (!o.destroyed && t.Usable) Engine.Send(t.gameObject, "OnTriggerStay", o);
                }
                foreach (Collider o in t.touching)
                {
                    if (!now.Contains(o)) Engine.Send(t.gameObject, "OnTriggerExit", o);
                }
                t.touching = now;
            }
        }
    }
}
