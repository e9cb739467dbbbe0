// Stand-in for Unity: physics queries and a fixed step on axis-aligned boxes (no solver, no rotation in contacts).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every collider as its axis-aligned bounds and answers ray and sphere queries against
    /// the colliders that LiveColliders gathers, in the layers of the given mask. Simulate is one
    /// fixed step. First each active Rigidbody gets its forces and constraints applied, is pushed
    /// out of anything it has sunk into, and is swept along y, then x, then z. Then the step
    /// rebuilds the sets of touching and overlapping pairs and compares them with the sets kept
    /// from the step before to send collision and trigger messages. Pairs passed to IgnoreCollision
    /// stay in a static set and are left out of sweeps, contacts and triggers alike.
    /// </summary>
    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        CollidedSides = 1,
        Above = 2,
        Below = 4
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public enum RigidbodyInterpolation
    {
        None,
        Interpolate
    }

    public enum CollisionDetectionMode
    {
        Discrete,
        Continuous
    }

    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    /// <summary>
    /// What a ray hit.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }

        public Rigidbody rigidbody
        {
            get { return collider != null ? collider.attachedRigidbody : null; }
        }

        /// <summary>
        /// The transform of the hit collider's Rigidbody, or of the collider when it has none.
        /// </summary>
        public Transform transform
        {
            get
            {
                Rigidbody body = rigidbody;
                if (body != null)
                {
                    return body.transform;
                }
                return collider != null ? collider.transform : null;
            }
        }
    }

    public struct ContactPoint
    {
        public Vector3 normal { get; internal set; }
    }

    /// <summary>
    /// Passed to OnCollisionEnter/Exit: the other collider and how the two met.
    /// </summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }

        public Rigidbody rigidbody
        {
            get { return collider != null ? collider.attachedRigidbody : null; }
        }

        public Transform transform
        {
            get { return rigidbody != null ? rigidbody.transform : collider.transform; }
        }

        public GameObject gameObject
        {
            get { return collider != null ? collider.gameObject : null; }
        }
    }

    /// <summary>
    /// Passed to OnControllerColliderHit for each collider a CharacterController.Move ran into.
    /// </summary>
    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
        public float moveLength { get; internal set; }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }

        public Transform transform
        {
            get { return collider.transform; }
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        /// <summary>
        /// The gap left between a mover and what stopped it, so that it stays touching.
        /// </summary>
        internal const float Skin = 0.001f;
        private const float Eps = 1e-5f;
        private const float Rad2Deg = 57.29578f;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        private static readonly HashSet<Pair> sIgnoredPairs = new HashSet<Pair>();
        private static Dictionary<Pair, Pair> sTriggerPairs = new Dictionary<Pair, Pair>();
        private static Dictionary<Pair, Pair> sContactPairs = new Dictionary<Pair, Pair>();

        /// <summary>
        /// An unordered pair of colliders, compared by reference.
        /// </summary>
        private readonly struct Pair : IEquatable<Pair>
        {
            public readonly Collider A;
            public readonly Collider B;

            public Pair(Collider a, Collider b)
            {
                A = a;
                B = b;
            }

            public bool Equals(Pair other)
            {
                return (ReferenceEquals(A, other.A) && ReferenceEquals(B, other.B))
                    || (ReferenceEquals(A, other.B) && ReferenceEquals(B, other.A));
            }

            public override bool Equals(object obj)
            {
                return obj is Pair && Equals((Pair)obj);
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(A) ^ RuntimeHelpers.GetHashCode(B);
            }
        }

        // ------------------------------------------------------------------ settings

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            Pair pair = new Pair(collider1, collider2);
            if (ignore)
            {
                sIgnoredPairs.Add(pair);
            }
            else
            {
                sIgnoredPairs.Remove(pair);
            }
        }

        // ------------------------------------------------------------------ queries

        /// <summary>
        /// The nearest hit along the ray. Triggers are hit too. A LayerMask passed fourth binds to
        /// distance, as in Unity.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, distance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(ray.origin, ray.direction, distance, layerMask);
        }

        /// <summary>
        /// Every collider the ray enters within distance, nearest first. A ray starting inside a
        /// collider does not hit it.
        /// </summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in LiveColliders())
            {
                RaycastHit hit;
                if (InMask(c, layerMask) && RayBox(c, origin, direction, distance, out hit))
                {
                    hits.Add(hit);
                }
            }
            // Sorted nearest first in this stub, unlike Unity, whose RaycastAll returns its hits
            // in no guaranteed order.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        /// <summary>
        /// Colliders whose bounds come within radius of position.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in LiveColliders())
            {
                // The test uses the collider's bounding box, so a rotated box, a sphere or a
                // capsule counts as reached at the empty corners of its box, unlike Unity, which
                // tests the collider's own shape.
                if (InMask(c, layerMask) && (c.ClosestPointOnBounds(position) - position).sqrMagnitude <= radius * radius)
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            return OverlapSphere(position, radius, layerMask).Length > 0;
        }

        // ------------------------------------------------------------------ helpers for the colliders

        internal static float Axis(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }

        internal static Vector3 AxisVector(int axis, float value)
        {
            return new Vector3(axis == 0 ? value : 0f, axis == 1 ? value : 0f, axis == 2 ? value : 0f);
        }

        private static bool InMask(Collider c, int layerMask)
        {
            return ((1 << c.gameObject.layer) & layerMask) != 0;
        }

        internal static List<Collider> LiveColliders()
        {
            List<Collider> live = new List<Collider>();
            foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
            {
                Collider c = o as Collider;
                if (c != null && c.Live)
                {
                    live.Add(c);
                }
            }
            return live;
        }

        private static bool Ignored(Collider a, Collider b)
        {
            return sIgnoredPairs.Contains(new Pair(a, b));
        }

        /// <summary>
        /// The solid colliders that can stop mover: not triggers, not its own, not ignored.
        /// </summary>
        internal static List<Collider> Obstacles(Collider mover, Func<Collider, bool> isOwn)
        {
            return Obstacles(LiveColliders(), new List<Collider> { mover }, isOwn);
        }

        private static List<Collider> Obstacles(List<Collider> all, List<Collider> movers, Func<Collider, bool> isOwn)
        {
            List<Collider> solids = new List<Collider>();
            foreach (Collider c in all)
            {
                if (c.isTrigger || isOwn(c))
                {
                    continue;
                }
                bool ignored = false;
                foreach (Collider m in movers)
                {
                    ignored |= Ignored(m, c);
                }
                if (!ignored)
                {
                    solids.Add(c);
                }
            }
            return solids;
        }

        /// <summary>
        /// How far box can move by wanted along axis before a solid stops it (a skin short of it);
        /// hit is the collider that stopped it. Solids the box already overlaps do not stop it.
        /// </summary>
        internal static float Sweep(Bounds box, int axis, float wanted, List<Collider> solids, out Collider hit)
        {
            hit = null;
            float sign = wanted < 0f ? -1f : 1f;
            float dist = Math.Abs(wanted);
            Vector3 bmin = box.min;
            Vector3 bmax = box.max;
            foreach (Collider c in solids)
            {
                Bounds o = c.bounds;
                Vector3 omin = o.min;
                Vector3 omax = o.max;
                bool across = true;
                for (int a = 0; a < 3; a++)
                {
                    if (a != axis)
                    {
                        across &= Axis(bmin, a) < Axis(omax, a) - Eps && Axis(bmax, a) > Axis(omin, a) + Eps;
                    }
                }
                if (!across)
                {
                    continue;
                }
                float gap = sign > 0f ? Axis(omin, axis) - Axis(bmax, axis) : Axis(bmin, axis) - Axis(omax, axis);
                if (gap < -Eps)
                {
                    continue;
                }
                if (gap - Skin < dist)
                {
                    dist = Math.Max(0f, gap - Skin);
                    hit = c;
                }
            }
            return sign * dist;
        }

        /// <summary>
        /// Slab test of a ray against the collider's bounds.
        /// </summary>
        internal static bool RayBox(Collider c, Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hitInfo)
        {
            // Each collider is tested as its axis-aligned bounds, so a ray can hit the empty
            // corners around a sphere, a capsule or a rotated box in this stub, unlike Unity,
            // which tests the real shape. The normal is always a box face axis as well.
            hitInfo = new RaycastHit();
            float length = direction.magnitude;
            if (length <= 0f)
            {
                return false;
            }
            Vector3 dir = direction / length;
            Bounds b = c.bounds;
            Vector3 min = b.min;
            Vector3 max = b.max;
            float tmin = float.NegativeInfinity;
            float tmax = float.PositiveInfinity;
            int enterAxis = -1;
            for (int a = 0; a < 3; a++)
            {
                float o = Axis(origin, a);
                float d = Axis(dir, a);
                float lo = Axis(min, a);
                float hi = Axis(max, a);
                if (Math.Abs(d) < 1e-12f)
                {
                    if (o < lo || o > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - o) / d;
                float t2 = (hi - o) / d;
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > tmin)
                {
                    tmin = t1;
                    enterAxis = a;
                }
                tmax = Math.Min(tmax, t2);
            }
            if (enterAxis < 0 || tmin > tmax || tmin < 0f || tmin > maxDistance)
            {
                return false;
            }
            hitInfo.collider = c;
            hitInfo.distance = tmin;
            hitInfo.point = origin + dir * tmin;
            hitInfo.normal = AxisVector(enterAxis, Axis(dir, enterAxis) > 0f ? -1f : 1f);
            return true;
        }

        internal static bool Overlap(Bounds a, Bounds b, float margin)
        {
            Vector3 amin = a.min;
            Vector3 amax = a.max;
            Vector3 bmin = b.min;
            Vector3 bmax = b.max;
            return amin.x - margin < bmax.x && amax.x + margin > bmin.x
                && amin.y - margin < bmax.y && amax.y + margin > bmin.y
                && amin.z - margin < bmax.z && amax.z + margin > bmin.z;
        }

        // ------------------------------------------------------------------ the fixed step

        /// <summary>
        /// One physics step: moves the non-kinematic Rigidbodies, then sends collision and trigger
        /// messages for what began, went on or ended since the last step.
        /// </summary>
        internal static void Simulate(float dt)
        {
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody)))
            {
                Rigidbody body = o as Rigidbody;
                if (body != null)
                {
                    bodies.Add(body);
                }
            }
            foreach (Rigidbody body in bodies)
            {
                if (body != null && body.gameObject.activeInHierarchy)
                {
                    StepBody(body, dt, LiveColliders());
                }
            }
            List<Collider> all = LiveColliders();
            Dictionary<Collider, Bounds> boxes = new Dictionary<Collider, Bounds>();
            foreach (Collider c in all)
            {
                boxes[c] = c.bounds;
            }
            UpdateContacts(bodies, all, boxes);
            UpdateTriggers(all, boxes);
        }

        private static void StepBody(Rigidbody body, float dt, List<Collider> all)
        {
            Vector3 v = body.velocity;
            Vector3 w = body.angularVelocity;
            if (!body.TakeForces(dt, ref v, ref w))
            {
                return;
            }
            RigidbodyConstraints frozen = body.constraints;
            v = new Vector3(
                (frozen & RigidbodyConstraints.FreezePositionX) != 0 ? 0f : v.x,
                (frozen & RigidbodyConstraints.FreezePositionY) != 0 ? 0f : v.y,
                (frozen & RigidbodyConstraints.FreezePositionZ) != 0 ? 0f : v.z);
            w = new Vector3(
                (frozen & RigidbodyConstraints.FreezeRotationX) != 0 ? 0f : w.x,
                (frozen & RigidbodyConstraints.FreezeRotationY) != 0 ? 0f : w.y,
                (frozen & RigidbodyConstraints.FreezeRotationZ) != 0 ? 0f : w.z);
            body.impactVelocity = v;

            List<Collider> own = new List<Collider>();
            foreach (Collider c in all)
            {
                if (!c.isTrigger && c.attachedRigidbody == body)
                {
                    own.Add(c);
                }
            }
            Transform t = body.transform;
            Vector3 offset = v * dt;
            if (own.Count > 0)
            {
                List<Collider> solids = Obstacles(all, own, c => c.attachedRigidbody == body);
                Vector3 min = own[0].bounds.min;
                Vector3 max = own[0].bounds.max;
                foreach (Collider c in own)
                {
                    Bounds b = c.bounds;
                    min = new Vector3(Math.Min(min.x, b.min.x), Math.Min(min.y, b.min.y), Math.Min(min.z, b.min.z));
                    max = new Vector3(Math.Max(max.x, b.max.x), Math.Max(max.y, b.max.y), Math.Max(max.z, b.max.z));
                }
                Bounds box = new Bounds((min + max) * 0.5f, max - min);
                offset = PushOut(ref box, ref v, frozen, solids);
                int[] order = { 1, 0, 2 };
                foreach (int axis in order)
                {
                    float wanted = Axis(v, axis) * dt;
                    if (wanted == 0f)
                    {
                        continue;
                    }
                    Collider hit;
                    Vector3 step = AxisVector(axis, Sweep(box, axis, wanted, solids, out hit));
                    box.center = box.center + step;
                    offset = offset + step;
                    if (hit != null)
                    {
                        // The blocked axis loses all of its velocity. This stub applies no
                        // bounciness or friction, unlike Unity's solver, which uses the colliders'
                        // physic materials.
                        v = v - AxisVector(axis, Axis(v, axis));
                    }
                }
            }
            t.position = t.position + offset;
            float speed = w.magnitude;
            if (speed > 0f)
            {
                // The rotation turns the transform only. Contacts still use the axis-aligned
                // bounds, so a spinning body never tips or rolls against what it touches, unlike
                // in Unity.
                t.rotation = Quaternion.AngleAxis(speed * dt * Rad2Deg, w / speed) * t.rotation;
            }
            body.velocity = v;
            body.angularVelocity = w;
        }

        /// <summary>
        /// Moves box out of each solid it has sunk into (a body placed there by its transform), along
        /// the free axis of least depth to a skin away, and stops v along that axis, as the solver
        /// does. Returns how far the box moved.
        /// </summary>
        private static Vector3 PushOut(ref Bounds box, ref Vector3 v, RigidbodyConstraints frozen, List<Collider> solids)
        {
            Vector3 moved = Vector3.zero;
            foreach (Collider c in solids)
            {
                Bounds o = c.bounds;
                int axis = -1;
                float push = float.PositiveInfinity;
                bool inside = true;
                for (int a = 0; a < 3 && inside; a++)
                {
                    float toMax = Axis(o.max, a) - Axis(box.min, a);
                    float toMin = Axis(box.max, a) - Axis(o.min, a);
                    inside = toMax > Eps && toMin > Eps;
                    bool free = ((int)frozen & ((int)RigidbodyConstraints.FreezePositionX << a)) == 0;
                    if (inside && free && Math.Min(toMax, toMin) < Math.Abs(push))
                    {
                        axis = a;
                        push = toMax < toMin ? toMax : -toMin;
                    }
                }
                if (inside && axis >= 0)
                {
                    Vector3 step = AxisVector(axis, push + Math.Sign(push) * Skin);
                    box.center = box.center + step;
                    moved = moved + step;
                    v = v - AxisVector(axis, Axis(v, axis));
                }
            }
            return moved;
        }

        private static Vector3 VelocityOf(Collider c)
        {
            Rigidbody body = c.attachedRigidbody;
            if (body != null)
            {
                return body.isKinematic ? Vector3.zero : body.impactVelocity;
            }
            CharacterController controller = c as CharacterController;
            return controller != null ? controller.velocity : Vector3.zero;
        }

        /// <summary>
        /// Contacts of each non-kinematic body's solid colliders with other solid colliders (within
        /// two skins): OnCollisionEnter when a contact begins, OnCollisionExit when it ends.
        /// </summary>
        private static void UpdateContacts(List<Rigidbody> bodies, List<Collider> all, Dictionary<Collider, Bounds> boxes)
        {
            Dictionary<Pair, Pair> current = new Dictionary<Pair, Pair>();
            foreach (Rigidbody body in bodies)
            {
                if (body == null || body.isKinematic || !body.gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (Collider mine in all)
                {
                    if (mine.isTrigger || mine.attachedRigidbody != body)
                    {
                        continue;
                    }
                    foreach (Collider other in all)
                    {
                        if (other.isTrigger || other.attachedRigidbody == body || Ignored(mine, other))
                        {
                            continue;
                        }
                        Pair pair = new Pair(mine, other);
                        if (!current.ContainsKey(pair) && Overlap(boxes[mine], boxes[other], 2f * Skin))
                        {
                            current[pair] = pair;
                        }
                    }
                }
            }
            // Only Enter and Exit are sent. This stub never sends OnCollisionStay, unlike Unity,
            // which sends it each physics step while a contact lasts.
            foreach (KeyValuePair<Pair, Pair> entry in current)
            {
                if (!sContactPairs.ContainsKey(entry.Key))
                {
                    SendCollision("OnCollisionEnter", entry.Value.A, entry.Value.B, boxes);
                }
            }
            foreach (KeyValuePair<Pair, Pair> entry in sContactPairs)
            {
                if (!current.ContainsKey(entry.Key) && entry.Value.A.Live && entry.Value.B.Live)
                {
                    boxes[entry.Value.A] = entry.Value.A.bounds;
                    boxes[entry.Value.B] = entry.Value.B.bounds;
                    SendCollision("OnCollisionExit", entry.Value.A, entry.Value.B, boxes);
                }
            }
            sContactPairs = current;
        }

        private static void SendCollision(string message, Collider a, Collider b, Dictionary<Collider, Bounds> boxes)
        {
            Collision toA = MakeCollision(a, b, boxes[a], boxes[b]);
            Collision toB = MakeCollision(b, a, boxes[b], boxes[a]);
            Send(a, message, toA);
            Send(b, message, toB);
        }

        /// <summary>
        /// The collision as self sees it: the contact normal points from other towards self.
        /// </summary>
        private static Collision MakeCollision(Collider self, Collider other, Bounds selfBox, Bounds otherBox)
        {
            int axis = 0;
            float widest = float.NegativeInfinity;
            for (int a = 0; a < 3; a++)
            {
                float gap = Math.Max(Axis(otherBox.min, a) - Axis(selfBox.max, a), Axis(selfBox.min, a) - Axis(otherBox.max, a));
                if (gap > widest)
                {
                    widest = gap;
                    axis = a;
                }
            }
            // One contact is made per collision, and it carries only a normal along a box axis.
            // Unity's contacts also give a point and the two colliders, and they follow the real
            // shapes.
            ContactPoint contact = new ContactPoint
            {
                normal = AxisVector(axis, Axis(selfBox.center, axis) >= Axis(otherBox.center, axis) ? 1f : -1f)
            };
            return new Collision
            {
                collider = other,
                relativeVelocity = VelocityOf(self) - VelocityOf(other),
                contacts = new[] { contact }
            };
        }

        /// <summary>
        /// Overlaps of each trigger with another collider where one of the two moves (a
        /// CharacterController or a Rigidbody's collider): Enter, Stay each step, Exit. A pair whose
        /// collider was destroyed or disabled is dropped without a message.
        /// </summary>
        private static void UpdateTriggers(List<Collider> all, Dictionary<Collider, Bounds> boxes)
        {
            Dictionary<Pair, Pair> current = new Dictionary<Pair, Pair>();
            foreach (Collider trigger in all)
            {
                if (!trigger.isTrigger)
                {
                    continue;
                }
                Rigidbody triggerBody = trigger.attachedRigidbody;
                foreach (Collider other in all)
                {
                    if (other == trigger || other.gameObject == trigger.gameObject)
                    {
                        continue;
                    }
                    Rigidbody otherBody = other.attachedRigidbody;
                    bool moving = triggerBody != null || otherBody != null || other is CharacterController || trigger is CharacterController;
                    if (!moving || (triggerBody != null && triggerBody == otherBody) || Ignored(trigger, other))
                    {
                        continue;
                    }
                    Pair pair = new Pair(trigger, other);
                    if (!current.ContainsKey(pair) && Overlap(boxes[trigger], boxes[other], 0f))
                    {
                        current[pair] = pair;
                    }
                }
            }
            Dictionary<Pair, Pair> previous = sTriggerPairs;
            sTriggerPairs = current;
            foreach (KeyValuePair<Pair, Pair> entry in previous)
            {
                if (!current.ContainsKey(entry.Key) && entry.Value.A.Live && entry.Value.B.Live)
                {
                    SendBoth("OnTriggerExit", entry.Value);
                }
            }
            foreach (KeyValuePair<Pair, Pair> entry in current)
            {
                SendBoth(previous.ContainsKey(entry.Key) ? "OnTriggerStay" : "OnTriggerEnter", entry.Value);
            }
        }

        private static void SendBoth(string message, Pair pair)
        {
            Send(pair.A, message, pair.B);
            Send(pair.B, message, pair.A);
        }

        /// <summary>
        /// Sends to the collider's GameObject and to its Rigidbody's GameObject when that is another.
        /// </summary>
        private static void Send(Collider receiver, string message, object argument)
        {
            if (receiver == null)
            {
                return;
            }
            GameObject target = receiver.gameObject;
            Rigidbody body = receiver.attachedRigidbody;
            target.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            if (body != null && body.gameObject != target && body.gameObject != null)
            {
                body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
