// The stand-in's own reader of asset files (not a Unity name): the plainest text forms of Unity's serialized assets.
//   *.prefab  JSON GameObject: {"name", "active", "tag", "layer", "position", "rotation" (euler), "scale",
//             "components": [{"type", "enabled", "fields": {...}}], "children": [...]}
//   *.asset   JSON ScriptableObject or other asset object (e.g. Material): {"type", "fields": {...}}
//   *.wav     AudioClip (canonical 44-byte header: its length is the data size over the bytes per second)
//   others    TextAsset (text and bytes)
// A field that holds an Object is a string: "#" the prefab's root, "#Child/Grandchild" an object inside the prefab,
// with ":Type" for one of its components; any other string is a Resources path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class AssetReader
    {
        public static Object Read(string file, byte[] bytes)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file))
            {
                case ".prefab":
                    Host.BeginAsset();
                    try
                    {
                        return BuildPrefab(JObject.Parse(Encoding.UTF8.GetString(bytes)));
                    }
                    finally
                    {
                        Host.EndAsset();
                    }
                case ".asset":
                    JObject json = JObject.Parse(Encoding.UTF8.GetString(bytes));
                    Type type = Host.FindType((string)json["type"]);
                    Object asset = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Activator.CreateInstance(type, true);
                    asset.name = name;
                    Resources.Remember(file, asset); // assets may refer to each other
                    SetFields(asset, json["fields"] as JObject, ResolvePath);
                    return asset;
                case ".wav":
                    return new AudioClip { name = name, m_length = BitConverter.ToInt32(bytes, 40) / (float)BitConverter.ToInt32(bytes, 28) };
                default:
                    return new TextAsset { m_bytes = bytes, name = name };
            }
        }

        /// <summary>Builds a prefab's hierarchy (as live objects, unless inside an asset scope).</summary>
        public static GameObject BuildPrefab(JObject json)
        {
            List<KeyValuePair<object, JObject>> fields = new List<KeyValuePair<object, JObject>>();
            GameObject root = Build(json, null, fields);
            foreach (KeyValuePair<object, JObject> pair in fields)
            {
                SetFields(pair.Key, pair.Value, (path, type) => Resolve(root, path, type));
            }
            return root;
        }

        private static GameObject Build(JObject json, Transform parent, List<KeyValuePair<object, JObject>> fields)
        {
            GameObject go = new GameObject((string)json["name"] ?? "GameObject");
            go.m_activeSelf = (bool?)json["active"] ?? true;
            go.tag = (string)json["tag"] ?? go.tag;
            go.layer = (int?)json["layer"] ?? 0;
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            go.transform.localPosition = json["position"] != null ? json["position"].ToObject<Vector3>() : Vector3.zero;
            go.transform.localRotation = json["rotation"] != null ? Quaternion.Euler(json["rotation"].ToObject<Vector3>()) : Quaternion.identity;
            go.transform.localScale = json["scale"] != null ? json["scale"].ToObject<Vector3>() : Vector3.one;
            foreach (JObject c in (json["components"] as JArray ?? new JArray()).Cast<JObject>())
            {
                Type type = Host.FindType((string)c["type"]);
                if (type == null)
                {
                    throw new InvalidDataException("Unknown component type " + c["type"]);
                }
                Component component = go.GetComponent(type) is Transform ? go.transform : go.AddComponent(type);
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null)
                {
                    behaviour.m_enabled = (bool?)c["enabled"] ?? true;
                }
                if (c["fields"] != null)
                {
                    fields.Add(new KeyValuePair<object, JObject>(component, (JObject)c["fields"]));
                }
            }
            foreach (JObject child in (json["children"] as JArray ?? new JArray()).Cast<JObject>())
            {
                Build(child, go.transform, fields);
            }
            return go;
        }

        private static Object Resolve(GameObject root, string path, Type type)
        {
            if (!path.StartsWith("#"))
            {
                return ResolvePath(path, type);
            }
            string[] parts = path.Substring(1).Split(':');
            Transform t = parts[0].Length == 0 ? root.transform : root.transform.Find(parts[0]);
            if (t == null)
            {
                throw new InvalidDataException("No object " + path + " in " + root.name);
            }
            Type wanted = parts.Length > 1 ? Host.FindType(parts[1]) : type;
            return wanted == typeof(GameObject) || wanted == typeof(Object) ? (Object)t.gameObject : t.GetComponent(wanted);
        }

        private static Object ResolvePath(string path, Type type)
        {
            Object asset = Resources.Load(path);
            GameObject go = asset as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            return asset;
        }

        private static void SetFields(object target, JObject fields, Func<string, Type, Object> resolve)
        {
            if (fields == null)
            {
                return;
            }
            foreach (JProperty property in fields.Properties())
            {
                FieldInfo field = null;
                for (Type t = target.GetType(); t != null && field == null; t = t.BaseType)
                {
                    field = t.GetField(property.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                }
                if (field == null)
                {
                    throw new InvalidDataException(target.GetType().Name + " has no field " + property.Name);
                }
                field.SetValue(target, Convert(property.Value, field.FieldType, resolve));
            }
        }

        private static object Convert(JToken token, Type type, Func<string, Type, Object> resolve)
        {
            if (token.Type == JTokenType.Null)
            {
                return null;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return resolve((string)token, type);
            }
            Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (element != null)
            {
                object[] items = token.Select(t => Convert(t, element, resolve)).ToArray();
                IList list = type.IsArray ? Array.CreateInstance(element, items.Length) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Length; i++)
                {
                    if (type.IsArray)
                    {
                        list[i] = items[i];
                    }
                    else
                    {
                        list.Add(items[i]);
                    }
                }
                return list;
            }
            JObject obj = token as JObject;
            if (obj != null && !type.IsPrimitive && type != typeof(string))
            {
                object value = Activator.CreateInstance(type, true);
                SetFields(value, obj, resolve);
                return value;
            }
            return token.ToObject(type);
        }
    }
}
