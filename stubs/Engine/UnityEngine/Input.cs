// Stand-in for the engine: input. Nothing is pressed or touched here.
namespace UnityEngine
{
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
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static int touchCount
        {
            get { return 0; }
        }
    }
}
