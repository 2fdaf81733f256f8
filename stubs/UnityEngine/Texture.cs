// Stand-in for Unity's Texture: an image asset; no pixels are kept.
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
