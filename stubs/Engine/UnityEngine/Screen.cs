// Stand-in for the engine: a fixed 1024x768 screen at 96 dpi.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get { return 1024; }
        }

        public static int height
        {
            get { return 768; }
        }

        public static float dpi
        {
            get { return 96f; }
        }
    }
}
