// Stand-in for Unity's Screen: a fixed display of a phone in landscape.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get { return 1136; }
        }

        public static int height
        {
            get { return 640; }
        }
    }
}
