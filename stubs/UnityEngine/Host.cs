// The stand-in's own class (not a Unity name): the host (Player, tests) registers scenes, runs frames and feeds input
// through it; the engine classes use it for the player loop, object lifetime, messages, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        private class Routine
        {
            public MonoBehaviour Owner;
            public string Method;
            public IEnumerator Root;
            public readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
            public Coroutine Handle = new Coroutine();
            public int Frame;
            public float WaitUntil;
            public object WaitFor;
            public bool EndOfFrame;
            public bool AfterFixedUpdate;
        }

        private class Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
        }

        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static readonly List<Component> s_pending = new List<Component>();
        private static readonly List<Routine> s_routines = new List<Routine>();
        private static readonly List<Invocation> s_invocations = new List<Invocation>();
        private static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly List<KeyValuePair<string, Action>> s_scenes = new List<KeyValuePair<string, Action>>();
        private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        private static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        private static readonly Dictionary<KeyCode, float> s_keysHeld = new Dictionary<KeyCode, float>();
        private static readonly HashSet<KeyCode> s_keysLastFrame = new HashSet<KeyCode>();
        private static int s_batchDepth;
        private static int s_assetDepth;
        private static readonly List<KeyValuePair<string, AsyncOperation>> s_pendingLevels = new List<KeyValuePair<string, AsyncOperation>>();
        private static string s_typedText = string.Empty;
        private static readonly List<string> s_guiText = new List<string>();

        /// <summary>Seconds of game time that one frame lasts.</summary>
        public static float FrameStep = 1f / 30f;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>The folder that Resources.Load reads.</summary>
        public static string ResourcesPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Application.persistentDataPath (PlayerPrefs are kept there).</summary>
        public static string PersistentDataPath = System.IO.Path.Combine(AppContext.BaseDirectory, "PersistentData");

        /// <summary>The network: a web server on this machine (e.g. http://127.0.0.1:8080, from UNITY_WEB_HOST) that takes
        /// every http request in place of the host named in its URL; none (or one elsewhere) = no network.</summary>
        public static string WebHost = Environment.GetEnvironmentVariable("UNITY_WEB_HOST");

        internal static Uri WebTarget(string url)
        {
            Uri host;
            return Uri.TryCreate(WebHost, UriKind.Absolute, out host) && host.IsLoopback ? new Uri(host, new Uri(url).PathAndQuery) : null;
        }

        /// <summary>Registers a scene under a name; its index is the order of registration.</summary>
        public static void RegisterScene(string name, Action build)
        {
            s_scenes.RemoveAll(s => s.Key == name);
            s_scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        /// <summary>Builds a scene from its file: a JSON array of root objects in the prefab form of AssetReader.</summary>
        public static void BuildScene(string json)
        {
            foreach (Newtonsoft.Json.Linq.JObject root in Newtonsoft.Json.Linq.JArray.Parse(json))
            {
                AssetReader.BuildPrefab(root);
            }
        }

        internal static void ForgetScene(string name)
        {
            s_scenes.RemoveAll(s => s.Key == name);
        }

        internal static bool HasScene(string name)
        {
            return s_scenes.Any(s => s.Key == name);
        }

        /// <summary>Loads the level at the end of the frame; an additive load carries an operation that is then done.</summary>
        internal static void RequestLevel(string name, AsyncOperation additive)
        {
            s_pendingLevels.Add(new KeyValuePair<string, AsyncOperation>(name, additive));
        }

        /// <summary>Loads a scene now, as the player does with scene 0 at start.</summary>
        public static void LoadScene(string name, bool additive)
        {
            if (!additive)
            {
                foreach (GameObject go in s_objects.Where(g => g.transform.parent == null && !g.m_keepOnLoad).ToList())
                {
                    DestroyNow(go);
                }
            }
            int index = s_scenes.FindIndex(s => s.Key == name);
            Application.s_loadedLevel = index;
            Application.s_loadedLevelName = name;
            BeginBatch();
            try
            {
                if (index >= 0)
                {
                    s_scenes[index].Value();
                }
            }
            finally
            {
                EndBatch();
            }
            foreach (MonoBehaviour mb in s_behaviours.ToList())
            {
                if (mb && mb.gameObject.activeInHierarchy)
                {
                    Message(mb, "OnLevelWasLoaded", index);
                }
            }
        }

        /// <summary>Holds a key down from the next frame for the given seconds of unscaled time (at least that one frame).</summary>
        public static void PressKey(KeyCode key, float seconds)
        {
            s_keysHeld[key] = Time.s_realtime + FrameStep * 0.5f + Math.Max(seconds, FrameStep);
        }

        /// <summary>Text that reaches Input.inputString on the next frame (a return ends a line).</summary>
        public static void TypeText(string text)
        {
            s_typedText += text;
        }

        /// <summary>The fingers on the screen from now on (none to lift them all).</summary>
        public static void Touch(params Touch[] touches)
        {
            Input.s_touches = touches;
            if (touches.Length > 0)
            {
                Input.s_mousePosition = touches[0].position;
            }
        }

        /// <summary>The gyro's rotation rate (radians a second about x, y, z) from now on.</summary>
        public static void Tilt(Vector3 rotationRate)
        {
            Input.gyro.rotationRate = rotationRate;
        }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void RunFrame()
        {
            Time.s_deltaTime = FrameStep * Time.timeScale;
            Time.s_time += Time.s_deltaTime;
            Time.s_realtime += FrameStep;
            Time.s_frameCount++;
            UpdateInput();

            Time.s_fixedTime = Time.s_time;
            ForEachBehaviour(mb => Message(mb, "FixedUpdate", null));
            FixedStep?.Invoke(Time.s_deltaTime);
            ResumeRoutines(r => r.AfterFixedUpdate);

            foreach (MonoBehaviour mb in s_behaviours.ToList())
            {
                if (mb && mb.m_awoken && !mb.m_started && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    mb.m_started = true;
                    Message(mb, "Start", null);
                }
            }
            ForEachBehaviour(mb => Message(mb, "Update", null));
            ResumeRoutines(r => !r.EndOfFrame && !r.AfterFixedUpdate);
            Animation.Tick(Time.s_deltaTime);
            RunInvocations();
            ForEachBehaviour(mb => Message(mb, "LateUpdate", null));
            s_guiText.Clear();
            ForEachBehaviour(mb => Message(mb, "OnGUI", null));
            ResumeRoutines(r => r.EndOfFrame);

            foreach (KeyValuePair<Object, float> d in s_destroyQueue.Where(d => d.Value <= Time.time).ToList())
            {
                s_destroyQueue.Remove(d);
                DestroyNow(d.Key);
            }
            foreach (KeyValuePair<string, AsyncOperation> level in s_pendingLevels.ToList())
            {
                s_pendingLevels.Remove(level);
                LoadScene(level.Key, level.Value != null);
                if (level.Value != null)
                {
                    level.Value.m_isDone = true;
                }
            }
        }

        /// <summary>The text that GUI labels drew in the last frame's OnGUI, one entry a control.</summary>
        public static IList<string> GUIText
        {
            get { return s_guiText.AsReadOnly(); }
        }

        internal static void DrawGUIText(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                s_guiText.Add(text);
            }
        }

        /// <summary>Called each fixed step after FixedUpdate (physics).</summary>
        public static event Action<float> FixedStep;

        /// <summary>Sends OnApplicationQuit, as the player does when it closes.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in s_behaviours.ToList())
            {
                Message(mb, "OnApplicationQuit", null);
            }
        }

        /// <summary>Sends OnApplicationPause to every active behaviour, as the player does when the app leaves (true) or re-enters (false) the screen.</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToList())
            {
                if (mb && mb.m_awoken && mb.gameObject.activeInHierarchy)
                {
                    Message(mb, "OnApplicationPause", paused);
                }
            }
        }

        /// <summary>Destroys every object and forgets scenes, time and input (for tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects.Where(g => g.transform.parent == null).ToList())
            {
                DestroyNow(go);
            }
            s_objects.Clear();
            s_behaviours.Clear();
            s_pending.Clear();
            s_routines.Clear();
            s_invocations.Clear();
            s_destroyQueue.Clear();
            s_scenes.Clear();
            s_keysHeld.Clear();
            s_keysLastFrame.Clear();
            s_pendingLevels.Clear();
            s_typedText = string.Empty;
            s_guiText.Clear();
            QuitRequested = false;
            FixedStep = null;
            Time.Reset();
            Input.s_inputString = string.Empty;
            Input.s_touches = new Touch[0];
            Input.s_mousePosition = Vector3.zero;
            Input.gyro.rotationRate = Vector3.zero;
        }

        private static void UpdateInput()
        {
            HashSet<KeyCode> held = new HashSet<KeyCode>(s_keysHeld.Where(k => k.Value >= Time.s_realtime).Select(k => k.Key));
            foreach (KeyCode k in s_keysHeld.Keys.ToList().Where(k => !held.Contains(k)))
            {
                s_keysHeld.Remove(k);
            }
            Input.s_held = held;
            Input.s_down = new HashSet<KeyCode>(held.Where(k => !s_keysLastFrame.Contains(k)));
            Input.s_up = new HashSet<KeyCode>(s_keysLastFrame.Where(k => !held.Contains(k)));
            s_keysLastFrame.Clear();
            s_keysLastFrame.UnionWith(held);
            Input.s_inputString = s_typedText;
            s_typedText = string.Empty;
        }

        private static void ForEachBehaviour(Action<MonoBehaviour> action)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToList())
            {
                if (mb && mb.m_started && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    action(mb);
                }
            }
        }

        // ---- objects -------------------------------------------------------------------------------

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            return s_objects.Where(g => !g.m_destroyed).ToList();
        }

        internal static void Register(GameObject go)
        {
            if (s_assetDepth > 0)
            {
                go.m_isAsset = true;
            }
            else
            {
                s_objects.Add(go);
            }
        }

        /// <summary>Objects created inside an asset scope are assets (prefabs): not in the scene, never awoken.</summary>
        internal static void BeginAsset()
        {
            s_assetDepth++;
        }

        internal static void EndAsset()
        {
            s_assetDepth--;
        }

        internal static Component CreateComponent(Type type)
        {
            return (Component)Activator.CreateInstance(type, true);
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || c.gameObject.m_isAsset)
            {
                return;
            }
            s_behaviours.Add(mb);
            if (s_batchDepth > 0)
            {
                s_pending.Add(mb);
            }
            else if (mb.gameObject.activeInHierarchy)
            {
                Awaken(mb);
            }
        }

        private static void BeginBatch()
        {
            s_batchDepth++;
        }

        private static void EndBatch()
        {
            if (--s_batchDepth > 0)
            {
                return;
            }
            List<Component> pending = s_pending.ToList();
            s_pending.Clear();
            foreach (MonoBehaviour mb in pending.OfType<MonoBehaviour>())
            {
                if (mb && mb.gameObject.activeInHierarchy)
                {
                    Awaken(mb);
                }
            }
        }

        private static void Awaken(MonoBehaviour mb)
        {
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Message(mb, "Awake", null);
            }
            if (mb && mb.enabled && !mb.m_enableCalled && mb.gameObject.activeInHierarchy)
            {
                mb.m_enableCalled = true;
                Message(mb, "OnEnable", null);
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (mb.m_enableCalled)
            {
                mb.m_enableCalled = false;
                Message(mb, "OnDisable", null);
            }
        }

        internal static void HierarchyActivityChanged(GameObject go, bool active)
        {
            foreach (GameObject g in Hierarchy(go).ToList())
            {
                foreach (MonoBehaviour mb in g.m_components.OfType<MonoBehaviour>().ToList())
                {
                    if (active && g.activeInHierarchy && !g.m_isAsset)
                    {
                        Awaken(mb);
                    }
                    else if (!active)
                    {
                        Disable(mb);
                        StopCoroutines(mb, null, null);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || !mb.m_awoken || !mb.gameObject.activeInHierarchy)
            {
                return;
            }
            if (mb.enabled)
            {
                Awaken(mb);
            }
            else
            {
                Disable(mb);
            }
        }

        internal static IEnumerable<GameObject> Hierarchy(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.m_children.ToList())
            {
                foreach (GameObject g in Hierarchy(child.gameObject))
                {
                    yield return g;
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float time)
        {
            s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, time));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<GameObject> all = Hierarchy(go).ToList();
                foreach (MonoBehaviour mb in all.SelectMany(g => g.m_components).OfType<MonoBehaviour>().ToList())
                {
                    Disable(mb);
                }
                foreach (MonoBehaviour mb in all.SelectMany(g => g.m_components).OfType<MonoBehaviour>().ToList())
                {
                    if (mb.m_awoken)
                    {
                        Message(mb, "OnDestroy", null);
                    }
                }
                go.transform.SetParent(null, false);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.m_components)
                    {
                        Forget(c);
                    }
                    g.m_destroyed = true;
                    s_objects.Remove(g);
                }
                return;
            }
            Component comp = obj as Component;
            if (comp != null)
            {
                MonoBehaviour mb = comp as MonoBehaviour;
                if (mb != null)
                {
                    Disable(mb);
                    if (mb.m_awoken)
                    {
                        Message(mb, "OnDestroy", null);
                    }
                }
                comp.gameObject.m_components.Remove(comp);
                Forget(comp);
                return;
            }
            obj.m_destroyed = true;
        }

        private static void Forget(Component c)
        {
            c.m_destroyed = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                s_behaviours.Remove(mb);
                StopCoroutines(mb, null, null);
                CancelInvoke(mb, null);
            }
        }

        internal static Type FindType(string name)
        {
            Type type;
            if (!s_types.TryGetValue(name, out type))
            {
                // Assemblies load when first used: the plug-ins' may not be loaded yet when a scene names one of their types.
                // (a reference that the runtime does not ship, e.g. one of a NuGet package's, is passed over)
                foreach (AssemblyName reference in AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetReferencedAssemblies()).ToList())
                {
                    try
                    {
                        Assembly.Load(reference);
                    }
                    catch (System.IO.FileNotFoundException)
                    {
                    }
                }
                type = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                    .FirstOrDefault(t => t.Name == name || t.FullName == name);
                s_types[name] = type;
            }
            return type;
        }

        // ---- Instantiate ---------------------------------------------------------------------------

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            BeginBatch();
            try
            {
                GameObject root = CloneHierarchy(sourceGo, null, map);
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                {
                    if (pair.Key is Component && !(pair.Key is Transform))
                    {
                        CopyFields(pair.Key, pair.Value, map);
                    }
                }
                root.name = sourceGo.name + "(Clone)";
                if (position.HasValue)
                {
                    root.transform.position = position.Value;
                    root.transform.rotation = rotation.Value;
                }
            }
            finally
            {
                EndBatch();
            }
            return map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.m_activeSelf = source.m_activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.m_components.Where(c => !(c is Transform)))
            {
                Component copy = CreateComponent(c.GetType());
                copy.m_gameObject = go;
                Behaviour b = c as Behaviour;
                if (b != null)
                {
                    ((Behaviour)copy).m_enabled = b.m_enabled;
                }
                go.m_components.Add(copy);
                map[c] = copy;
                ComponentAdded(copy);
            }
            foreach (Transform child in source.transform.m_children)
            {
                CloneHierarchy(child.gameObject, go.transform, map);
            }
            return go;
        }

        private static readonly Assembly s_engine = typeof(Object).Assembly;

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engineType = t.Assembly == s_engine;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engineType ? f.IsInitOnly : !IsSerialized(f))
                    {
                        continue;
                    }
                    f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map));
                }
            }
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
            {
                return false;
            }
            return IsSerializableType(f.FieldType);
        }

        private static bool IsSerializableType(Type t)
        {
            if (t.IsArray)
            {
                return IsSerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsSerializable && !t.IsInterface && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t));
        }

        private static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            Object o = value as Object;
            if (o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), null, map), i);
                }
                return copy;
            }
            IList list = value as IList;
            if (list != null)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, null, map));
                }
                return copy;
            }
            if (value.GetType().IsValueType)
            {
                return value;
            }
            object obj = Activator.CreateInstance(value.GetType(), true);
            CopyFields(value, obj, map);
            return obj;
        }

        // ---- messages ------------------------------------------------------------------------------

        private static MethodInfo FindMethod(Type type, string name, bool withArgument)
        {
            string key = type.FullName + ":" + name + ":" + withArgument;
            MethodInfo found;
            if (!s_methods.TryGetValue(key, out found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        int count = m.GetParameters().Length;
                        if (m.Name == name && (count == 0 || (withArgument && count == 1)))
                        {
                            found = m;
                            if (count == (withArgument ? 1 : 0))
                            {
                                break;
                            }
                        }
                    }
                }
                s_methods[key] = found;
            }
            return found;
        }

        /// <summary>Calls a method by name as Unity's messages do; returns false where the object has none.</summary>
        internal static bool Message(object target, string name, object value)
        {
            MethodInfo m = FindMethod(target.GetType(), name, value != null);
            if (m == null)
            {
                return false;
            }
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { value } : null);
                IEnumerator routine = result as IEnumerator;
                if (routine != null && target is MonoBehaviour)
                {
                    StartCoroutine((MonoBehaviour)target, routine, name);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static object Call(object target, string name, object value)
        {
            MethodInfo m = FindMethod(target.GetType(), name, value != null);
            if (m == null)
            {
                throw new MissingMethodException(target.GetType().Name, name);
            }
            return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { value } : null);
        }

        internal static bool Send(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (MonoBehaviour mb in go.m_components.OfType<MonoBehaviour>().ToList())
            {
                if (mb)
                {
                    received |= Message(mb, name, value);
                }
            }
            return received;
        }

        // ---- coroutines and Invoke -----------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            Routine r = new Routine { Owner = owner, Method = method, Root = routine };
            r.Stack.Push(routine);
            s_routines.Add(r);
            Step(r);
            return r.Handle;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string method, IEnumerator routine)
        {
            foreach (Routine r in s_routines.Where(r => r.Owner == (object)owner && (method == null || r.Method == method) && (routine == null || r.Root == routine)).ToList())
            {
                s_routines.Remove(r);
                r.Handle.m_done = true;
            }
        }

        private static void ResumeRoutines(Func<Routine, bool> phase)
        {
            foreach (Routine r in s_routines.ToList())
            {
                if (!s_routines.Contains(r) || !phase(r) || r.Frame == Time.frameCount && !r.EndOfFrame && !r.AfterFixedUpdate)
                {
                    continue;
                }
                if (!r.Owner)
                {
                    s_routines.Remove(r);
                    continue;
                }
                if (Time.time < r.WaitUntil || (r.WaitFor != null && !IsDone(r.WaitFor)))
                {
                    continue;
                }
                Step(r);
            }
        }

        private static bool IsDone(object waitFor)
        {
            Coroutine c = waitFor as Coroutine;
            if (c != null)
            {
                return c.m_done;
            }
            PropertyInfo p = waitFor.GetType().GetProperty("isDone");
            return p == null || (bool)p.GetValue(waitFor, null);
        }

        private static void Step(Routine r)
        {
            r.Frame = Time.frameCount;
            r.WaitUntil = 0f;
            r.WaitFor = null;
            r.EndOfFrame = false;
            r.AfterFixedUpdate = false;
            while (r.Stack.Count > 0)
            {
                IEnumerator top = r.Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    r.Stack.Clear();
                    break;
                }
                if (!more)
                {
                    r.Stack.Pop();
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    r.Stack.Push(nested);
                    continue;
                }
                WaitForSeconds seconds = current as WaitForSeconds;
                if (seconds != null)
                {
                    r.WaitUntil = Time.time + seconds.m_seconds;
                }
                else if (current is WaitForEndOfFrame)
                {
                    r.EndOfFrame = true;
                }
                else if (current is WaitForFixedUpdate)
                {
                    r.AfterFixedUpdate = true;
                }
                else if (current is Coroutine || (current != null && current.GetType().GetProperty("isDone") != null))
                {
                    r.WaitFor = current;
                }
                return;
            }
            s_routines.Remove(r);
            r.Handle.m_done = true;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            s_invocations.Add(new Invocation { Owner = owner, Method = method, Time = Time.time + time });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_invocations.RemoveAll(i => i.Owner == (object)owner && (method == null || i.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_invocations.Any(i => i.Owner == (object)owner && i.Method == method);
        }

        private static void RunInvocations()
        {
            foreach (Invocation i in s_invocations.Where(i => i.Time <= Time.time).ToList())
            {
                if (!i.Owner)
                {
                    s_invocations.Remove(i);
                    continue;
                }
                s_invocations.Remove(i);
                Message(i.Owner, i.Method, null);
            }
        }
    }
}
