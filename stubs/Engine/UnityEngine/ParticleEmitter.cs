// Stand-in for the engine: ParticleEmitter (legacy particles), holds its enabled flag; emits nothing.
namespace UnityEngine
{
    public class ParticleEmitter : Component
    {

        public bool enabled { get; set; } = true;
    }
}
