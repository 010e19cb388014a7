// Stand-in for the engine: BoxCollider, holds its box.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {

        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;
    }
}
