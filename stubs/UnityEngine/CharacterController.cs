// Stand-in for Unity: a character controller that moves axis by axis and stops against solid colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A capsule-shaped Collider (as a box here) moved by Move and SimpleMove. Colliders in its own
    /// hierarchy move with it and never block it.
    /// </summary>
    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public Vector3 center = Vector3.zero;

        private bool mIsGrounded;
        private CollisionFlags mCollisionFlags;
        private Vector3 mVelocity;
        private float mFallSpeed;

        public bool isGrounded
        {
            get { return mIsGrounded; }
        }

        public CollisionFlags collisionFlags
        {
            get { return mCollisionFlags; }
        }

        /// <summary>
        /// The speed of the last Move: the distance moved over that frame's delta time.
        /// </summary>
        public Vector3 velocity
        {
            get { return mVelocity; }
        }

        internal override Bounds ComputeBounds()
        {
            Vector3 scale = transform.lossyScale;
            float r = radius * MaxAbs(scale.x, scale.z);
            float h = Math.Max(height * Math.Abs(scale.y), 2f * r);
            return new Bounds(transform.TransformPoint(center), new Vector3(2f * r, h, 2f * r));
        }

        /// <summary>
        /// Moves by motion in three passes (y, then x, then z), each stopping a skin short of solid
        /// colliders, then, when motion does not go up and nothing was hit below, in a fourth pass
        /// down by one skin, as PhysX's controller ends a move with its step down: ground within a
        /// skin of the feet holds the controller (Below), so one standing on ground stays grounded
        /// while it walks along it or stands still; with nothing there it stays where it was.
        /// Sends OnControllerColliderHit for each collider hit, with the direction and length of
        /// the pass that hit it.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            if (!Live)
            {
                return CollisionFlags.None;
            }
            Transform own = transform;
            List<Collider> solids = Physics.Obstacles(this, c => c.transform.IsChildOf(own));
            Vector3 start = own.position;
            Bounds box = bounds;
            Vector3 offset = Vector3.zero;
            CollisionFlags flags = CollisionFlags.None;
            List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
            int[] order = { 1, 0, 2, 1 };
            for (int pass = 0; pass < order.Length; pass++)
            {
                int axis = order[pass];
                float wanted = Physics.Axis(motion, axis);
                if (pass == 3)
                {
                    wanted = motion.y > 0f || (flags & CollisionFlags.Below) != 0 ? 0f : -Physics.Skin;
                }
                if (wanted == 0f)
                {
                    continue;
                }
                Collider hit;
                float moved = Physics.Sweep(box, axis, wanted, solids, out hit);
                if (pass == 3 && hit == null)
                {
                    // Nothing below within a skin: the step down leaves the controller where it was.
                    continue;
                }
                Vector3 step = Physics.AxisVector(axis, moved);
                box.center = box.center + step;
                offset = offset + step;
                if (hit != null)
                {
                    if (axis == 1)
                    {
                        flags |= wanted < 0f ? CollisionFlags.Below : CollisionFlags.Above;
                    }
                    else
                    {
                        flags |= CollisionFlags.Sides;
                    }
                    Vector3 normal = Physics.AxisVector(axis, wanted < 0f ? 1f : -1f);
                    hits.Add(new ControllerColliderHit
                    {
                        collider = hit,
                        normal = normal,
                        point = hit.ClosestPointOnBounds(box.center - normal * Physics.Axis(box.extents, axis)),
                        moveDirection = Physics.AxisVector(axis, wanted < 0f ? -1f : 1f),
                        moveLength = Math.Abs(wanted)
                    });
                }
            }
            own.position = start + offset;
            float dt = Time.deltaTime;
            mVelocity = dt > 0f ? offset / dt : Vector3.zero;
            mCollisionFlags = flags;
            mIsGrounded = (flags & CollisionFlags.Below) != 0;
            foreach (ControllerColliderHit hit in hits)
            {
                if (this == null)
                {
                    break;
                }
                gameObject.SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
            }
            return flags;
        }

        /// <summary>
        /// Moves at speed (units per second, y ignored) for this frame, with gravity added while in
        /// the air. Returns whether the controller is grounded.
        /// </summary>
        public bool SimpleMove(Vector3 speed)
        {
            float dt = Time.deltaTime;
            mFallSpeed = mIsGrounded ? 0f : mFallSpeed + Physics.gravity.y * dt;
            Move(new Vector3(speed.x * dt, mFallSpeed * dt, speed.z * dt));
            return mIsGrounded;
        }
    }
}
