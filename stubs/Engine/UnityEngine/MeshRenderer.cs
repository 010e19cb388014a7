// Stand-in for the engine: MeshRenderer, a Renderer that draws nothing.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
