// Stand-in for Unity's Terrain: without a height map the terrain is flat at its own height.
namespace UnityEngine
{
    public class Terrain : Behaviour
    {
        // The height of the terrain under a world position, relative to the terrain's position.
        public float SampleHeight(Vector3 worldPosition)
        {
            return 0f;
        }
    }
}
