// Stand-in for Unity's RenderTexture: a camera's render target; nothing renders into it.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
        }

        public static RenderTexture active { get; set; }
    }
}
