// Stand-in for the engine: ParticleSystem. Emits nothing; holds its settings, a playing flag and the particles
// set on it.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            Color m_Color;
            float m_Size;
            float m_StartLifetime;

            public Color color
            {
                get { return m_Color; }
                set { m_Color = value; }
            }

            public float size
            {
                get { return m_Size; }
                set { m_Size = value; }
            }

            public float startLifetime
            {
                get { return m_StartLifetime; }
                set { m_StartLifetime = value; }
            }
        }

        bool m_IsPlaying;
        bool m_EnableEmission = true;
        float m_EmissionRate = 10f;
        Color m_StartColor = Color.white;
        float m_StartLifetime = 5f;
        float m_StartSize = 1f;
        float m_StartSpeed = 5f;
        Particle[] particles = new Particle[0];

        public bool isPlaying { get { return m_IsPlaying; } }

        public int particleCount { get { return particles.Length; } }

        public bool enableEmission
        {
            get { return m_EnableEmission; }
            set { m_EnableEmission = value; }
        }

        public float emissionRate
        {
            get { return m_EmissionRate; }
            set { m_EmissionRate = value; }
        }

        public Color startColor
        {
            get { return m_StartColor; }
            set { m_StartColor = value; }
        }

        public float startLifetime
        {
            get { return m_StartLifetime; }
            set { m_StartLifetime = value; }
        }

        public float startSize
        {
            get { return m_StartSize; }
            set { m_StartSize = value; }
        }

        public float startSpeed
        {
            get { return m_StartSpeed; }
            set { m_StartSpeed = value; }
        }

        public void Play()
        {
            m_IsPlaying = true;
        }

        public void Stop()
        {
            m_IsPlaying = false;
        }

        public void Clear()
        {
            particles = new Particle[0];
        }

        public int GetParticles(Particle[] particles)
        {
            int count = System.Math.Min(particles.Length, this.particles.Length);
            System.Array.Copy(this.particles, particles, count);
            return count;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            this.particles = new Particle[size];
            System.Array.Copy(particles, this.particles, size);
        }
    }
}
