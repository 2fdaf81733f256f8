// Stand-in for Fabric's EventManager (Tazman Audio): plays nothing; keeps which events play (on which objects), their
// volume and each owner's parameters, and prints each posted event with that state, one a line. A destroyed owner's
// events stop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Fabric
{
    public class EventManager : MonoBehaviour
    {
        private class EventState
        {
            public readonly List<GameObject> Owners = new List<GameObject>();
            public readonly Dictionary<(GameObject Owner, string Name), float> Parameters = new Dictionary<(GameObject Owner, string Name), float>();
            public float Volume = 1f;
        }

        private static EventManager s_instance;

        private readonly Dictionary<string, EventState> m_events = new Dictionary<string, EventState>();

        public static EventManager Instance
        {
            get { return s_instance; }
        }

        private void Awake()
        {
            s_instance = this;
        }

        public void PostEvent(string eventName)
        {
            PostEvent(eventName, EventAction.PlaySound, null, null);
        }

        public void PostEvent(string eventName, EventAction action, GameObject owner)
        {
            PostEvent(eventName, action, null, owner);
        }

        public void PostEvent(string eventName, GameObject owner, InitialiseParameters parameters)
        {
            if (parameters._volume != null)
            {
                Get(eventName).Volume = parameters._volume.Value;
            }
            PostEvent(eventName, EventAction.PlaySound, null, owner);
        }

        // The parameter is the volume of SetVolume. Without an owner, StopSound stops the event everywhere.
        public void PostEvent(string eventName, EventAction action, object parameter, GameObject owner)
        {
            EventState state = Get(eventName);
            if (action == EventAction.PlaySound && !state.Owners.Contains(owner))
            {
                state.Owners.Add(owner);
            }
            else if (action == EventAction.StopSound)
            {
                state.Owners.RemoveAll(o => owner == null || o == owner);
            }
            else if (action == EventAction.SetVolume)
            {
                state.Volume = Convert.ToSingle(parameter);
            }
            Debug.Log(string.Format("Fabric: {0} {1}{2}{3} -> {4} playing, volume {5}{6}", action, eventName, parameter != null ? " " + parameter : "",
                owner != null ? " on " + owner.name : "", state.Owners.Count, state.Volume, string.Concat(state.Parameters.Where(p => ReferenceEquals(p.Key.Owner, owner)).Select(p => ", " + p.Key.Name + " " + p.Value))));
        }

        public void SetParameter(string eventName, string parameterName, float value, GameObject owner)
        {
            Get(eventName).Parameters[(owner, parameterName)] = value;
        }

        private EventState Get(string eventName)
        {
            EventState state;
            if (!m_events.TryGetValue(eventName, out state))
            {
                state = m_events[eventName] = new EventState();
            }
            // a destroyed owner's events end with it
            state.Owners.RemoveAll(o => (object)o != null && !o);
            foreach (var key in state.Parameters.Keys.Where(k => (object)k.Owner != null && !k.Owner).ToList())
            {
                state.Parameters.Remove(key);
            }
            return state;
        }
    }
}
