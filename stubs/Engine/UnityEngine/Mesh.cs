// Stand-in for the engine: Mesh. No geometry exists here; it holds only its bounds.
namespace UnityEngine
{
    public class Mesh : Object
    {
        Bounds m_Bounds;

        public Bounds bounds
        {
            get { return m_Bounds; }
            set { m_Bounds = value; }
        }
    }
}
