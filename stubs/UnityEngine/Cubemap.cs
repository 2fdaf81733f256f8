// Stand-in for Unity's Cubemap: a six-faced texture.
namespace UnityEngine
{
    public class Cubemap : Texture
    {
    }
}
