// Stand-in for Unity's Physics: colliders are not simulated against each other, so a ray hits nothing.
namespace UnityEngine
{
    public static class Physics
    {
        public static int solverIterationCount { get; set; } = 6;

        public static bool Raycast(Ray ray, float distance, int layerMask)
        {
            return false;
        }
    }
}
