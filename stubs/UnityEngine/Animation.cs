// Stand-in for Unity's legacy Animation component: it keeps the state of each clip that is played; a clip with data
// runs once over the game's time (Host ticks it after Update), sending its events and setting its curves' members.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animation : Behaviour, IEnumerable
    {
        private static readonly List<Animation> s_playing = new List<Animation>();

        private readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();

        // the default clip, and the others it can play by name (the serialized list)
        public AnimationClip clip;
        [SerializeField] private AnimationClip[] m_Animations = new AnimationClip[0];

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (!m_states.TryGetValue(name, out state))
                {
                    state = new AnimationState();
                    state.m_clip = m_Animations.Prepend(clip).FirstOrDefault(c => c != null && c.name == name);
                    m_states[name] = state;
                }
                return state;
            }
        }

        public bool Play()
        {
            if (clip == null)
            {
                return false;
            }
            Play(clip.name);
            return true;
        }

        // plays on from the state's time (a clip that ran to its end starts again)
        public void Play(string animation)
        {
            this[animation].enabled = true;
            if (!s_playing.Contains(this))
            {
                s_playing.Add(this);
            }
        }

        // A clip without data that was played stays playing (it never reaches its end) until it is stopped.
        public bool isPlaying
        {
            get { return m_states.Values.Any(s => s.enabled); }
        }

        public void Stop()
        {
            foreach (AnimationState state in m_states.Values)
            {
                state.enabled = false;
                state.m_time = 0f;
            }
        }

        // the states of all its clips
        public IEnumerator GetEnumerator()
        {
            foreach (AnimationClip c in m_Animations.Prepend(clip).Where(c => c != null))
            {
                AnimationState unused = this[c.name];
            }
            return m_states.Values.ToList().GetEnumerator();
        }

        internal static void Tick(float deltaTime)
        {
            s_playing.RemoveAll(a => !a);
            foreach (Animation a in s_playing.ToList())
            {
                if (a.enabled && a.gameObject.activeInHierarchy)
                {
                    foreach (AnimationState s in a.m_states.Values.Where(s => s.enabled && s.m_clip != null).ToList())
                    {
                        float from = s.m_time;
                        s.m_time = Mathf.Clamp(from + deltaTime * s.speed, 0f, s.m_clip.length);
                        bool ended = s.speed >= 0f ? s.m_time >= s.m_clip.length : s.m_time <= 0f;
                        s.m_clip.Sample(a.gameObject, from, s.m_time);
                        if (ended && s.enabled)
                        {
                            s.enabled = false;
                            s.m_time = 0f;
                        }
                    }
                }
            }
        }
    }
}
