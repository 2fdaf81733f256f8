// Stand-in for Unity's AndroidJavaClass: the host has no Java VM, so static calls reach nothing (each is printed) and
// return the default value.
namespace UnityEngine
{
    public class AndroidJavaClass
    {
        private readonly string m_className;

        public AndroidJavaClass(string className)
        {
            m_className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Debug.Log("AndroidJavaClass " + m_className + "." + methodName + ": no Java VM");
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            CallStatic(methodName, args);
            return default(T);
        }
    }
}
