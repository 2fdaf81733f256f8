// Stand-in for Unity's Shader: keeps the level of detail that is set on it.
namespace UnityEngine
{
    public class Shader : Object
    {
        public static int globalMaximumLOD { get; set; } = int.MaxValue;
    }
}
