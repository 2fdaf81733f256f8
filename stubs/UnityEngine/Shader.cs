// Stand-in for Unity's Shader: keeps the level of detail that is set on it; Find names a shader (one object a name).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        public static int globalMaximumLOD { get; set; } = int.MaxValue;

        public static Shader Find(string name)
        {
            Shader shader;
            if (!s_shaders.TryGetValue(name, out shader))
            {
                shader = new Shader { name = name };
                s_shaders[name] = shader;
            }
            return shader;
        }
    }
}
