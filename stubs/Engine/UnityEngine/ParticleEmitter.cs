// Stand-in for the engine: ParticleEmitter (legacy particles), holds its enabled flag; emits nothing.
namespace UnityEngine
{
    public class ParticleEmitter : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }
}
