// Stand-in for the engine: Collider, holds its enabled flag; nothing collides or is hit.
namespace UnityEngine
{
    public class Collider : Component
    {

        public bool enabled { get; set; } = true;
    }
}
