// Stand-in for Unity's AnimationState: the playing state, speed (negative: backwards) and time of one clip.
namespace UnityEngine
{
    public class AnimationState
    {
        public bool enabled;
        public float speed = 1f;

        internal AnimationClip m_clip;
        internal float m_time;

        public float normalizedTime
        {
            get { return m_clip != null && m_clip.length > 0f ? m_time / m_clip.length : 0f; }
            set { m_time = m_clip != null ? value * m_clip.length : 0f; }
        }
    }
}
