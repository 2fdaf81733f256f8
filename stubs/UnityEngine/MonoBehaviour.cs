// Stand-in for Unity's MonoBehaviour: coroutines, Invoke and print; the host loop calls its message methods.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;
        internal bool m_enableCalled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = (IEnumerator)Host.Call(this, methodName, value);
            return Host.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Host.StopCoroutines(this, methodName, null);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Host.StopCoroutines(this, null, routine);
        }

        public void Invoke(string methodName, float time)
        {
            Host.Invoke(this, methodName, time);
        }

        public void CancelInvoke()
        {
            Host.CancelInvoke(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Host.CancelInvoke(this, methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return Host.IsInvoking(this, methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool m_done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
