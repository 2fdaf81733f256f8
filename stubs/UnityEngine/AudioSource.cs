// Stand-in for Unity's AudioSource: keeps the state set on it (clip, volume, pitch, playing); it makes no sound, but
// prints each clip it starts (`Audio: Play <clip> on <object>, volume <v>`).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        internal AudioClip m_Clip;
        internal float m_Volume = 1f;
        internal float m_Pitch = 1f;
        internal bool m_Loop;
        internal bool m_Mute;
        internal float m_DopplerLevel = 1f;
        internal bool m_Playing;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        public float dopplerLevel
        {
            get { return m_DopplerLevel; }
            set { m_DopplerLevel = value; }
        }

        // Playing from Play (or PlayOneShot) until Stop.
        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public void Play()
        {
            m_Playing = true;
            Print("Play", m_Clip);
        }

        public void PlayOneShot(AudioClip clip)
        {
            m_Playing = true;
            Print("PlayOneShot", clip);
        }

        private void Print(string action, AudioClip clip)
        {
            Debug.Log("Audio: " + action + " " + (clip != null ? clip.name : "nothing") + " on " + gameObject.name + ", volume " + m_Volume);
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }
}
