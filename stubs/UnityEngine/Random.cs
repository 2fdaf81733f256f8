// Stand-in for Unity's Random: uniform numbers in a range.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random s_random = new System.Random();

        // min to max, both included.
        public static float Range(float min, float max)
        {
            return min + (float)s_random.NextDouble() * (max - min);
        }

        // min included, max excluded (min when they are equal).
        public static int Range(int min, int max)
        {
            return max > min ? s_random.Next(min, max) : min;
        }
    }
}
