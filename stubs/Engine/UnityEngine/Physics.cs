// Stand-in for the engine: Physics. Nothing is simulated, so a ray hits nothing.
namespace UnityEngine
{
    public class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            return new RaycastHit[0];
        }
    }
}
