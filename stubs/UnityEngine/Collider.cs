// Stand-in for Unity: colliders as axis-aligned boxes (bounds from the transform and the collider's shape).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Base of every collider. Only an enabled collider on an active GameObject takes part in physics.
    /// </summary>
    public class Collider : Component
    {
        private bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set { mEnabled = value; }
        }

        public bool isTrigger;

        /// <summary>
        /// The world-space axis-aligned box around the collider.
        /// </summary>
        public Bounds bounds
        {
            get { return ComputeBounds(); }
        }

        /// <summary>
        /// The Rigidbody on this GameObject or the nearest one above it, or null.
        /// </summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                Transform t = transform;
                while (t != null)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                    t = t.parent;
                }
                return null;
            }
        }

        internal virtual Bounds ComputeBounds()
        {
            return new Bounds(transform.position, Vector3.zero);
        }

        /// <summary>
        /// A collider without a shape here (MeshCollider) takes no part in physics.
        /// </summary>
        internal virtual bool HasShape
        {
            get { return true; }
        }

        internal bool Live
        {
            get { return this != null && mEnabled && HasShape && gameObject.activeInHierarchy; }
        }

        /// <summary>
        /// Casts a ray against this collider only.
        /// </summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            if (!Live)
            {
                return false;
            }
            return Physics.RayBox(this, ray.origin, ray.direction, distance, out hitInfo);
        }

        /// <summary>
        /// The point of the bounds nearest to the given position.
        /// </summary>
        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Bounds b = bounds;
            Vector3 min = b.min;
            Vector3 max = b.max;
            return new Vector3(
                Math.Clamp(position.x, min.x, max.x),
                Math.Clamp(position.y, min.y, max.y),
                Math.Clamp(position.z, min.z, max.z));
        }

        /// <summary>
        /// The box of a local-space box (center, size) seen in world space, rotation and scale included.
        /// </summary>
        internal Bounds WorldBox(Vector3 center, Vector3 size)
        {
            Transform t = transform;
            float minX = float.MaxValue, minY = float.MaxValue, minZ = float.MaxValue;
            float maxX = float.MinValue, maxY = float.MinValue, maxZ = float.MinValue;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3(
                    center.x + ((i & 1) == 0 ? -0.5f : 0.5f) * size.x,
                    center.y + ((i & 2) == 0 ? -0.5f : 0.5f) * size.y,
                    center.z + ((i & 4) == 0 ? -0.5f : 0.5f) * size.z);
                Vector3 p = t.TransformPoint(corner);
                minX = Math.Min(minX, p.x); minY = Math.Min(minY, p.y); minZ = Math.Min(minZ, p.z);
                maxX = Math.Max(maxX, p.x); maxY = Math.Max(maxY, p.y); maxZ = Math.Max(maxZ, p.z);
            }
            return new Bounds(
                new Vector3((minX + maxX) * 0.5f, (minY + maxY) * 0.5f, (minZ + maxZ) * 0.5f),
                new Vector3(maxX - minX, maxY - minY, maxZ - minZ));
        }

        internal static float MaxAbs(float a, float b)
        {
            return Math.Max(Math.Abs(a), Math.Abs(b));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal override Bounds ComputeBounds()
        {
            return WorldBox(center, size);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override Bounds ComputeBounds()
        {
            Vector3 scale = transform.lossyScale;
            float r = radius * MaxAbs(MaxAbs(scale.x, scale.y), scale.z);
            return new Bounds(transform.TransformPoint(center), new Vector3(2f * r, 2f * r, 2f * r));
        }
    }

    /// <summary>
    /// No mesh data exists here, so a MeshCollider has no shape and takes no part in physics.
    /// </summary>
    public class MeshCollider : Collider
    {
        internal override bool HasShape
        {
            get { return false; }
        }
    }
}
