// Stand-in for the engine: RaycastHit, what a ray hit (nothing is ever hit: see Physics).
namespace UnityEngine
{
    public struct RaycastHit
    {
        Vector3 m_Point;
        Collider m_Collider;

        public Vector3 point { get { return m_Point; } }

        public Collider collider { get { return m_Collider; } }
    }
}
