// Stand-in for Unity's AudioClip: a sound file under Resources/ (a .wav), of which only its length is kept.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal float m_length;

        // Seconds.
        public float length
        {
            get { return m_length; }
        }
    }
}
