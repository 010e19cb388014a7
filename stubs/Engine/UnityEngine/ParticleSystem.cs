// Stand-in for the engine: ParticleSystem. Emits nothing; holds its settings, a playing flag and the particles
// set on it.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            float m_StartLifetime;

            public Color color { get; set; }

            public float size { get; set; }

            public float startLifetime
            {
                get { return m_StartLifetime; }
                set { m_StartLifetime = value; }
            }
        }

        bool m_IsPlaying;
        float m_StartLifetime = 5f;
        Particle[] particles = new Particle[0];

        public bool isPlaying { get { return m_IsPlaying; } }

        public int particleCount { get { return particles.Length; } }

        public bool enableEmission { get; set; } = true;

        public float emissionRate { get; set; } = 10f;

        public Color startColor { get; set; } = Color.white;

        public float startLifetime
        {
            get { return m_StartLifetime; }
            set { m_StartLifetime = value; }
        }

        public float startSize { get; set; } = 1f;

        public float startSpeed { get; set; } = 5f;

        public void Play()
        {
            // This only sets the flag: nothing is emitted and no child systems start, whereas
            // Unity's Play also plays the children by default.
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
