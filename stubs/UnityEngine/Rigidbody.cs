// Stand-in for Unity: a rigid body whose velocity Physics.Simulate integrates (gravity, forces, drag, constraints).
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        public RigidbodyInterpolation interpolation;
        public CollisionDetectionMode collisionDetectionMode;
        public Vector3 inertiaTensor = new Vector3(1f, 1f, 1f);
        public Quaternion inertiaTensorRotation = Quaternion.identity;

        /// <summary>
        /// The velocity of the last step before anything stopped it (for Collision.relativeVelocity).
        /// </summary>
        internal Vector3 impactVelocity;

        private Vector3 mAcceleration;
        private Vector3 mVelocityChange;
        private Vector3 mAngularAcceleration;
        private Vector3 mAngularVelocityChange;
        private bool mSleeping;

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
            set
            {
                if (value)
                {
                    constraints |= RigidbodyConstraints.FreezeRotation;
                }
                else
                {
                    constraints &= ~RigidbodyConstraints.FreezeRotation;
                }
            }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            mSleeping = false;
            switch (mode)
            {
                case ForceMode.Force:
                    mAcceleration = mAcceleration + force / mass;
                    break;
                case ForceMode.Acceleration:
                    mAcceleration = mAcceleration + force;
                    break;
                case ForceMode.Impulse:
                    mVelocityChange = mVelocityChange + force / mass;
                    break;
                case ForceMode.VelocityChange:
                    mVelocityChange = mVelocityChange + force;
                    break;
            }
        }

        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            AddForce(new Vector3(x, y, z), mode);
        }

        /// <summary>
        /// Torque turns the body about its centre; inertia is taken as the mass.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            mSleeping = false;
            switch (mode)
            {
                case ForceMode.Force:
                    // Unity divides torque by the inertia tensor; here the mass takes its place,
                    // so the inertiaTensor value plays no part in this step.
                    mAngularAcceleration = mAngularAcceleration + torque / mass;
                    break;
                case ForceMode.Acceleration:
                    mAngularAcceleration = mAngularAcceleration + torque;
                    break;
                case ForceMode.Impulse:
                    mAngularVelocityChange = mAngularVelocityChange + torque / mass;
                    break;
                case ForceMode.VelocityChange:
                    mAngularVelocityChange = mAngularVelocityChange + torque;
                    break;
            }
        }

        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            AddTorque(new Vector3(x, y, z), mode);
        }

        /// <summary>
        /// The body skips the next step.
        /// </summary>
        public void Sleep()
        {
            mSleeping = true;
        }

        /// <summary>
        /// Applies this step's gravity, forces and drag to v and w and clears the forces. False when
        /// the body does not move this step (kinematic or asleep).
        /// </summary>
        internal bool TakeForces(float dt, ref Vector3 v, ref Vector3 w)
        {
            bool moves = !isKinematic && !mSleeping;
            if (moves)
            {
                if (useGravity)
                {
                    v = v + Physics.gravity * dt;
                }
                v = (v + mAcceleration * dt + mVelocityChange) * Math.Max(0f, 1f - drag * dt);
                w = (w + mAngularAcceleration * dt + mAngularVelocityChange) * Math.Max(0f, 1f - angularDrag * dt);
            }
            // Sleep lasts a single step here because this line clears it, whereas in Unity a
            // sleeping body stays asleep until a force, a collision or WakeUp wakes it.
            mSleeping = false;
            mAcceleration = Vector3.zero;
            mVelocityChange = Vector3.zero;
            mAngularAcceleration = Vector3.zero;
            mAngularVelocityChange = Vector3.zero;
            return moves;
        }
    }
}
