// Stand-in for Unity's AnimationState: the playing state and speed (negative: backwards) of one clip.
namespace UnityEngine
{
    public class AnimationState
    {
        public bool enabled;
        public float speed = 1f;
    }
}
