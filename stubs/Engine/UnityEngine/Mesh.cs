// Stand-in for the engine: Mesh. No geometry exists here; it holds only its bounds.
namespace UnityEngine
{
    public class Mesh : Object
    {

        public Bounds bounds { get; set; }
    }
}
