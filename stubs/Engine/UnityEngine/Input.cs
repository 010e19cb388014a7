// Stand-in for the engine: input. Nothing is pressed or touched here.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, reports no input: no keys, buttons or touches, and the mouse is at zero.
    /// </summary>
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static int touchCount
        {
            get { return 0; }
        }
    }
}
