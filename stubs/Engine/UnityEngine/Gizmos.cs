// Stand-in for the engine: Gizmos (editor drawing). Holds its colour; draws nothing.
namespace UnityEngine
{
    public class Gizmos
    {

        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
