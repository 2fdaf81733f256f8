// Stand-in for Unity's AssetBundle: a zip archive (or a folder) of asset files in the forms that AssetReader reads;
// its main asset is the first entry (the first file by name in a folder). A "<name>.unity" entry is a scene in the host's
// scene form that Application can load while the bundle is loaded.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        private readonly List<KeyValuePair<string, byte[]>> m_files = new List<KeyValuePair<string, byte[]>>();
        private readonly Dictionary<string, Object> m_loaded = new Dictionary<string, Object>();
        private readonly List<string> m_scenes = new List<string>();

        internal static AssetBundle FromFolder(string folder)
        {
            AssetBundle bundle = new AssetBundle();
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                bundle.Add(Path.GetFileName(file), File.ReadAllBytes(file));
            }
            return bundle;
        }

        internal static AssetBundle FromArchive(byte[] bytes)
        {
            try
            {
                AssetBundle bundle = new AssetBundle();
                using (ZipArchive zip = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries.Where(e => e.Name.Length > 0))
                    {
                        MemoryStream data = new MemoryStream();
                        using (Stream s = entry.Open())
                        {
                            s.CopyTo(data);
                        }
                        bundle.Add(entry.Name, data.ToArray());
                    }
                }
                return bundle;
            }
            catch (InvalidDataException)
            {
                return null;
            }
        }

        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
        {
            return new AssetBundleCreateRequest { m_isDone = true, m_assetBundle = FromArchive(binary) };
        }

        public Object mainAsset
        {
            get { return m_files.Count > 0 ? LoadFile(m_files[0]) : null; }
        }

        public bool Contains(string name)
        {
            return m_files.Any(f => Path.GetFileNameWithoutExtension(f.Key) == name);
        }

        public Object Load(string name)
        {
            return Load(name, typeof(Object));
        }

        public Object Load(string name, Type type)
        {
            return m_files.Where(f => Path.GetFileNameWithoutExtension(f.Key) == name).Select(LoadFile).FirstOrDefault(type.IsInstanceOfType);
        }

        public AssetBundleRequest LoadAsync(string name, Type type)
        {
            return new AssetBundleRequest { m_isDone = true, m_asset = Load(name, type) };
        }

        public Object[] LoadAll()
        {
            return LoadAll(typeof(Object));
        }

        public Object[] LoadAll(Type type)
        {
            return m_files.Select(LoadFile).Where(type.IsInstanceOfType).ToArray();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in m_loaded.Values)
                {
                    Host.DestroyNow(asset);
                }
            }
            m_loaded.Clear();
            m_files.Clear();
            m_scenes.ForEach(Host.ForgetScene);
            m_scenes.Clear();
        }

        private void Add(string file, byte[] bytes)
        {
            if (Path.GetExtension(file) == ".unity")
            {
                string scene = Path.GetFileNameWithoutExtension(file);
                m_scenes.Add(scene);
                Host.RegisterScene(scene, () => Host.BuildScene(System.Text.Encoding.UTF8.GetString(bytes)));
            }
            else
            {
                m_files.Add(new KeyValuePair<string, byte[]>(file, bytes));
            }
        }

        private Object LoadFile(KeyValuePair<string, byte[]> file)
        {
            Object asset;
            if (!m_loaded.TryGetValue(file.Key, out asset))
            {
                asset = AssetReader.Read(file.Key, file.Value);
                m_loaded[file.Key] = asset;
            }
            return asset;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_assetBundle;

        public AssetBundle assetBundle
        {
            get { return m_assetBundle; }
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object m_asset;

        public Object asset
        {
            get { return m_asset; }
        }
    }
}
