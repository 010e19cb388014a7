// Stand-in for the engine: SkinnedMeshRenderer, a Renderer that draws nothing.
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
    }
}
