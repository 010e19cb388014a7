// Stand-in for the engine: Light, holds its culling mask; lights nothing.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        int m_CullingMask = -1;

        public int cullingMask
        {
            get { return m_CullingMask; }
            set { m_CullingMask = value; }
        }
    }
}
