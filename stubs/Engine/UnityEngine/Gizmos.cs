// Stand-in for the engine: Gizmos (editor drawing). Holds its colour; draws nothing.
namespace UnityEngine
{
    public class Gizmos
    {
        static Color s_Color = Color.white;

        public static Color color
        {
            get { return s_Color; }
            set { s_Color = value; }
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
