// Stand-in for Unity's trigger physics: each frame, enabled colliders whose world boxes begin to
// overlap both receive OnTriggerEnter(other). Nothing moves by physics.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each step gathers enabled colliders on active objects and sorts their world boxes by left
    /// edge. Pairs that overlap are then sent OnTriggerEnter only if they did not overlap in the
    /// previous step.
    /// </summary>
    public class Collider : Behaviour
    {
        /// <summary>
        /// Defaults to true and is never read by Physics.Step, unlike Unity, where colliders are
        /// solid by default and only triggers raise OnTriggerEnter.
        /// </summary>
        public bool isTrigger = true;

        internal virtual Bounds WorldBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds WorldBounds()
        {
            Vector3 scale = transform.lossyScale;
            Vector3 extent = new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), Mathf.Abs(size.z * scale.z));
            return new Bounds(transform.TransformPoint(center), extent);
        }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 min
        {
            get { return center - size * 0.5f; }
        }

        public Vector3 max
        {
            get { return center + size * 0.5f; }
        }

        public bool Intersects(Bounds other)
        {
            // Only x and y are compared here, unlike Unity, which also tests z.
            return min.x <= other.max.x && max.x >= other.min.x && min.y <= other.max.y && max.y >= other.min.y;
        }
    }

    public static class Physics
    {
        internal static void Step()
        {
            List<Collider> colliders = new List<Collider>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.activeInHierarchy && !go.m_pendingDestroy)
                {
                    foreach (Component c in go.m_components)
                    {
                        if (c is Collider col && col.enabled)
                        {
                            colliders.Add(col);
                        }
                    }
                }
            }
            List<KeyValuePair<Collider, Bounds>> boxes = new List<KeyValuePair<Collider, Bounds>>();
            foreach (Collider c in colliders)
            {
                boxes.Add(new KeyValuePair<Collider, Bounds>(c, c.WorldBounds()));
            }
            boxes.Sort((a, b) => a.Value.min.x.CompareTo(b.Value.min.x));
            HashSet<long> now = new HashSet<long>();
            List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count && boxes[j].Value.min.x <= boxes[i].Value.max.x; j++)
                {
                    Collider a = boxes[i].Key;
                    Collider b = boxes[j].Key;
                    if (a.gameObject == b.gameObject || !boxes[i].Value.Intersects(boxes[j].Value))
                    {
                        continue;
                    }
                    int ia = a.GetInstanceID();
                    int ib = b.GetInstanceID();
                    long key = ia < ib ? ((long)ia << 32) | (uint)ib : ((long)ib << 32) | (uint)ia;
                    now.Add(key);
                    if (!Engine.Overlaps.Contains(key))
                    {
                        entered.Add(new KeyValuePair<Collider, Collider>(a, b));
                    }
                }
            }
            Engine.Overlaps = now;
            foreach (KeyValuePair<Collider, Collider> pair in entered)
            {
                Send(pair.Key, pair.Value);
                Send(pair.Value, pair.Key);
            }
        }

        static void Send(Collider to, Collider other)
        {
            if (to && other && to.enabled && other.enabled && to.gameObject.activeInHierarchy && other.gameObject.activeInHierarchy)
            {
                foreach (Component c in to.gameObject.m_components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.m_destroyed)
                    {
                        Engine.Call(mb, "OnTriggerEnter", other, true);
                    }
                }
            }
        }
    }
}
