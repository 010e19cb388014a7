// Stand-in for the engine: MeshFilter, holds the mesh given to it.
namespace UnityEngine
{
    public class MeshFilter : Component
    {

        public Mesh sharedMesh { get; set; }
    }
}
