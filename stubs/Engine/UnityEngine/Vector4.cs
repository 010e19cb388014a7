// Stand-in for the engine: Vector4, a 4-component value (src only declares fields of it).
namespace UnityEngine
{
    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;
    }
}
