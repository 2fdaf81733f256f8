// Stand-in for Unity's Resources: reads the asset files under Host.ResourcesPath (see AssetReader for their forms).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Host.ResourcesPath, path));
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string name = Path.GetFileName(path);
            return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name).OrderBy(f => f)
                .Select(LoadFile).FirstOrDefault(o => o != null && systemTypeInstance.IsInstanceOfType(o));
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string dir = Path.Combine(Host.ResourcesPath, path);
            if (!Directory.Exists(dir))
            {
                return new Object[0];
            }
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f)
                .Select(LoadFile).Where(o => o != null && systemTypeInstance.IsInstanceOfType(o)).ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { m_isDone = true };
        }

        internal static void Remember(string file, Object asset)
        {
            s_cache[file] = asset;
        }

        private static Object LoadFile(string file)
        {
            Object asset;
            if (!s_cache.TryGetValue(file, out asset) || !asset)
            {
                asset = AssetReader.Read(file, File.ReadAllBytes(file));
                s_cache[file] = asset;
            }
            return asset;
        }
    }
}
