// Stand-in for Unity: particle systems and legacy emitters, kept as state (playing, emitting, settings, emitted particles); a system with collision on sends OnParticleCollision.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            /// <summary>Seconds the particle has left to live.</summary>
            public float lifetime { get; set; }
        }

        public float duration = 5f;
        public bool loop = true;
        public float startLifetime = 5f;
        public float startSpeed = 5f;
        public float startSize = 1f;
        public Color startColor = Color.white;
        public bool enableEmission = true;

        /// <summary>The Shape module as set in the inspector: particles start on a disc of this radius and
        /// fly out along forward, spreading by shapeAngle degrees (Unity's default cone).</summary>
        public float shapeRadius = 1f;
        public float shapeAngle = 25f;

        /// <summary>The Collision module's switch as set in the inspector: on, the particles hit colliders.</summary>
        public bool collisionEnabled;

        private bool m_Playing = true;
        private float m_PlayStart = Time.time;
        private float m_LastAdvance = Time.time;
        private List<Particle> m_Particles = new List<Particle>();

        /// <summary>A system plays from its creation, as one with playOnAwake does, until Stop.</summary>
        public bool isPlaying { get { return m_Playing; } }

        /// <summary>Seconds into the current play, looping over duration when loop is set.</summary>
        public float time
        {
            get
            {
                if (!m_Playing)
                {
                    return 0f;
                }
                float elapsed = Time.time - m_PlayStart;
                return loop ? Mathf.Repeat(elapsed, duration) : Mathf.Min(elapsed, duration);
            }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem system in Affected(withChildren))
            {
                if (!system.m_Playing)
                {
                    system.m_Playing = true;
                    system.m_PlayStart = Time.time;
                }
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem system in Affected(withChildren))
            {
                system.m_Playing = false;
            }
        }

        /// <summary>Adds count particles at the system's position with the start settings.</summary>
        public void Emit(int count)
        {
            Advance();
            for (int i = 0; i < count; i++)
            {
                Particle particle = new Particle();
                particle.position = transform.position;
                particle.velocity = transform.forward * startSpeed;
                particle.lifetime = startLifetime;
                m_Particles.Add(particle);
            }
        }

        /// <summary>Copies the living particles into particles and returns how many were copied.</summary>
        public int GetParticles(Particle[] particles)
        {
            Advance();
            int count = Mathf.Min(particles.Length, m_Particles.Count);
            m_Particles.CopyTo(0, particles, 0, count);
            return count;
        }

        /// <summary>Replaces the living particles with the first size entries of particles.</summary>
        public void SetParticles(Particle[] particles, int size)
        {
            Advance();
            m_Particles.Clear();
            for (int i = 0; i < size && i < particles.Length; i++)
            {
                m_Particles.Add(particles[i]);
            }
        }

        internal override void AfterClone()
        {
            base.AfterClone();
            m_Particles = new List<Particle>(m_Particles);
            m_PlayStart = Time.time;
        }

        /// <summary>
        /// Once a frame: OnParticleCollision(the system's GameObject) to each object with a collider that
        /// the particles of a playing system with collision on reach.
        /// </summary>
        internal static void SendCollisions()
        {
            foreach (ParticleSystem system in (ParticleSystem[])FindObjectsOfType(typeof(ParticleSystem)))
            {
                if (!system.m_Playing || !system.collisionEnabled)
                {
                    continue;
                }
                Bounds reach = system.Reach();
                List<GameObject> reached = new List<GameObject>();
                foreach (Collider c in Physics.LiveColliders())
                {
                    if (Physics.Overlap(c.bounds, reach, 0f) && !reached.Contains(c.gameObject))
                    {
                        reached.Add(c.gameObject);
                    }
                }
                foreach (GameObject go in reached)
                {
                    go.SendMessage("OnParticleCollision", system.gameObject, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        // The box around the cone the particles fly through in their lifetime: from the start disc to the
        // wider disc startSpeed × startLifetime along forward.
        private Bounds Reach()
        {
            Vector3 forward = transform.forward;
            float length = startSpeed * startLifetime;
            Bounds reach = Disc(transform.position, forward, shapeRadius);
            Bounds end = Disc(transform.position + forward * length, forward, shapeRadius + length * Mathf.Tan(shapeAngle * Mathf.Deg2Rad));
            reach.Encapsulate(end.min);
            reach.Encapsulate(end.max);
            return reach;
        }

        // The box around a disc of that radius facing normal.
        private static Bounds Disc(Vector3 center, Vector3 normal, float radius)
        {
            Vector3 n = Vector3.Scale(normal, normal);
            Vector3 extents = new Vector3(Mathf.Sqrt(n.y + n.z), Mathf.Sqrt(n.x + n.z), Mathf.Sqrt(n.x + n.y));
            return new Bounds(center, extents * (2f * radius));
        }

        private IEnumerable<ParticleSystem> Affected(bool withChildren)
        {
            if (withChildren)
            {
                return GetComponentsInChildren<ParticleSystem>();
            }
            return new ParticleSystem[] { this };
        }

        // Ages the particles by the time since the last look: they move with their velocity and die at 0.
        private void Advance()
        {
            float now = Time.time;
            float dt = now - m_LastAdvance;
            m_LastAdvance = now;
            if (dt <= 0f)
            {
                return;
            }
            for (int i = m_Particles.Count - 1; i >= 0; i--)
            {
                Particle particle = m_Particles[i];
                particle.lifetime -= dt;
                if (particle.lifetime <= 0f)
                {
                    m_Particles.RemoveAt(i);
                    continue;
                }
                particle.position += particle.velocity * dt;
                m_Particles[i] = particle;
            }
        }
    }

    /// <summary>The legacy particle emitter: whether it emits, and its start velocities.</summary>
    public class ParticleEmitter : Component
    {
        public bool enabled = true;
        public bool emit = true;
        public Vector3 worldVelocity;
        public Vector3 localVelocity;
    }

    /// <summary>The emitter that a script adds: the engine can't add the base emitter itself.</summary>
    public class EllipsoidParticleEmitter : ParticleEmitter
    {
    }

    /// <summary>The legacy particle animator: the forces on its emitter's particles.</summary>
    public class ParticleAnimator : Component
    {
        public Vector3 force;
    }
}
