// Stand-in for Unity's legacy Animation component: nothing moves; it keeps the state of each clip that is played.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (!m_states.TryGetValue(name, out state))
                {
                    state = new AnimationState();
                    m_states[name] = state;
                }
                return state;
            }
        }

        public bool Play()
        {
            // the default clip: nothing moves in the stand-in
            return true;
        }

        public void Play(string animation)
        {
            this[animation].enabled = true;
        }

        // A clip that was played stays playing (nothing moves, so it never reaches its end) until it is stopped.
        public bool isPlaying
        {
            get { return m_states.Values.Any(s => s.enabled); }
        }

        public void Stop()
        {
            foreach (AnimationState state in m_states.Values)
            {
                state.enabled = false;
            }
        }
    }
}
