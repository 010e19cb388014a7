// Stand-in for the engine: MeshFilter, holds the mesh given to it.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        Mesh m_SharedMesh;

        public Mesh sharedMesh
        {
            get { return m_SharedMesh; }
            set { m_SharedMesh = value; }
        }
    }
}
