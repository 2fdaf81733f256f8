// Stand-in for Unity's legacy AnimationClip: its length, the events it sends and the curves that set its objects' members.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];

        // The stand-in's form of a clip's curves: a member (field or property) of a component at a path under the animated object.
        public Binding[] curves = new Binding[0];

        [Serializable]
        public class Binding
        {
            public string path = string.Empty;
            public string type;
            public string property;
            public AnimationCurve curve;
        }

        // Sends the events passed from one time to the next (either way), then sets the members to their values at the later time.
        internal void Sample(GameObject root, float from, float to)
        {
            foreach (AnimationEvent e in events)
            {
                if (from < to ? e.time > from && e.time <= to : e.time < from && e.time >= to)
                {
                    root.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
                }
            }
            foreach (Binding b in curves)
            {
                Transform t = b.path.Length == 0 ? root.transform : root.transform.Find(b.path);
                Component target = t != null ? t.GetComponent(Host.FindType(b.type)) : null;
                if (target == null)
                {
                    continue;
                }
                float value = b.curve.Evaluate(to);
                PropertyInfo property = target.GetType().GetProperty(b.property);
                Type memberType = property != null ? property.PropertyType : target.GetType().GetField(b.property).FieldType;
                object boxed = memberType == typeof(bool) ? (object)(value > 0.5f) : value;
                if (property != null)
                {
                    property.SetValue(target, boxed);
                }
                else
                {
                    target.GetType().GetField(b.property).SetValue(target, boxed);
                }
            }
        }
    }

    [Serializable]
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }
}
