// Stand-in for Unity's Texture: an image asset that the UI shows (nothing is drawn).
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
