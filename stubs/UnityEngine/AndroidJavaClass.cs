// Stand-in for Unity's AndroidJavaClass: the host has no Java VM. A static call reaches the plug-in's stand-in for the
// Java class, a C# class of the same full name, where it has that method; any other is printed and returns the
// default value.
using System.Reflection;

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
            CallStatic<object>(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            System.Type javaSide = Host.FindType(m_className);
            MethodInfo method = javaSide == null ? null : javaSide.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static);
            if (method == null)
            {
                Debug.Log("AndroidJavaClass " + m_className + "." + methodName + ": no Java VM");
                return default(T);
            }
            return (T)method.Invoke(null, args);
        }
    }
}
