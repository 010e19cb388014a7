// Stand-in for the engine: random numbers. Range(float, float) includes max, Range(int, int) excludes it.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random Source = new System.Random();

        public static float value
        {
            get { return (float)Source.NextDouble(); }
        }

        public static float Range(float min, float max)
        {
            return min + (float)Source.NextDouble() * (max - min);
        }

        public static int Range(int min, int max)
        {
            return max <= min ? min : Source.Next(min, max);
        }
    }
}
