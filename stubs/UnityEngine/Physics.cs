// Stand-in for the Unity engine (not Unity's code): plain physics. Colliders are boxes around
// their object's position; rays hit enabled colliders, nearest first; rigidbodies fall, move by
// their velocity each frame and are pushed out of the ground and walls (colliders without a body).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal bool enabledField = true;
        public bool enabled { get { return enabledField; } set { enabledField = value; } }
        public bool isTrigger;
        /// <summary>
        /// Every plain collider is a unit cube at its object's position in this stub, whereas Unity
        /// sizes a collider's bounds from its shape and transform.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.one); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// Scale and rotation are ignored here, whereas Unity's bounds are the world-space box
        /// around the scaled, rotated shape.
        /// </summary>
        public override Bounds bounds { get { return new Bounds(transform.position + center, size); } }
    }

    /// <summary>
    /// A mesh collider is only a box in this stub; in Unity it derives from Collider directly and
    /// follows its mesh.
    /// </summary>
    public class MeshCollider : BoxCollider { }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public float distance { get; set; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            return Cast(ray.origin, ray.direction, out hit, maxDistance, layerMask);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            return Cast(origin, direction, out hit, maxDistance, layerMask);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            RaycastHit hit;
            return Cast(origin, direction, out hit, maxDistance, layerMask);
        }

        private static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = Hits(origin, direction, maxDistance, layerMask);
            hit = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        private static List<RaycastHit> Hits(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Ray ray = new Ray(origin, direction);
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float d;
                if (!c.bounds.IntersectRay(ray, out d) || d < 0 || d > maxDistance) continue;
                hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        private static IEnumerable<Collider> Colliders()
        {
            foreach (GameObject go in Engine.AllLive(false))
                foreach (Component c in go.components)
                    if (c is Collider col && col.enabledField && !col.destroyed) yield return col;
        }

        /// <summary>One frame of the bodies: gravity, constraints, move, and out of ground and walls.</summary>
        internal static void Step()
        {
            float dt = Time.deltaTime;
            if (dt <= 0) return;
            List<Collider> solid = new List<Collider>();
            int blocking = (1 << LayerMask.NameToLayer("Ground")) | (1 << LayerMask.NameToLayer("Wall"));
            // Only colliders without a body on the Ground or Wall layers push bodies out here;
            // Unity lets a body collide with any non-trigger collider, other bodies included.
            foreach (Collider c in Colliders())
                if (!c.isTrigger && c.GetComponent<Rigidbody>() == null && (blocking & (1 << c.gameObject.layer)) != 0) solid.Add(c);
            foreach (GameObject go in Engine.AllLive(false))
            {
                Rigidbody rb = go.GetComponent<Rigidbody>();
                if (rb == null || rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                RigidbodyConstraints k = rb.constraints;
                Vector3 v = rb.velocity;
                if ((k & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
                if ((k & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
                if ((k & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
                rb.velocity = v;
                go.transform.position += v * dt;
                Collider own = go.GetComponent<Collider>();
                if (own == null || !own.enabledField) continue;
                foreach (Collider s in solid) PushOut(rb, own, s);
            }
        }

        private static void PushOut(Rigidbody rb, Collider own, Collider solid)
        {
            Bounds a = own.bounds, b = solid.bounds;
            if (!a.Intersects(b)) return;
            float left = a.max.x - b.min.x, right = b.max.x - a.min.x, down = a.max.y - b.min.y, up = b.max.y - a.min.y;
            float mx = Mathf.Min(left, right), my = Mathf.Min(down, up);
            Vector3 v = rb.velocity;
            if (my <= mx)
            {
                float dy = up < down ? up : -down;
                rb.transform.position += new Vector3(0, dy, 0);
                if (v.y * dy < 0) v.y = 0;
            }
            else
            {
                float dx = right < left ? right : -left;
                rb.transform.position += new Vector3(dx, 0, 0);
                if (v.x * dx < 0) v.x = 0;
            }
            rb.velocity = v;
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera tagged MainCamera, else the first enabled one.</summary>
        public static Camera main
        {
            get
            {
                Camera[] all = allCameras;
                foreach (Camera c in all) if (c.gameObject.tag == "MainCamera") return c;
                // Falls back to the first enabled camera when none is tagged MainCamera, unlike
                // Unity, which returns null then.
                return all.Length > 0 ? all[0] : null;
            }
        }
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (GameObject go in Engine.AllLive(false))
                    foreach (Component c in go.components)
                        if (c is Camera cam && cam.enabledField) list.Add(cam);
                return list.ToArray();
            }
        }

        /// <summary>Screen x,y are world x,y; the camera looks along +z.</summary>
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(new Vector3(p.x, p.y, transform.position.z), Vector3.forward); }
        public Vector3 WorldToScreenPoint(Vector3 p) { return new Vector3(p.x, p.y, p.z - transform.position.z); }
    }
}
