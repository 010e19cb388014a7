// Stand-in for the engine: Light, holds its culling mask; lights nothing.
namespace UnityEngine
{
    public class Light : Behaviour
    {

        public int cullingMask { get; set; } = -1;
    }
}
