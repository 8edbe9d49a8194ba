// The host's entry into the engine stand-in (not Unity API): runs frames, pauses and resumes, starts a new
// scene, and holds the values a player would know. The example and the tests call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// RunFrame drives one frame in a fixed order: queued Start calls for enabled, active scripts,
    /// Update, coroutine steps whose wait is met, LateUpdate, OnPostRender on objects with an
    /// enabled Camera, then the destroys queued so far, and last the frame counter and clock.
    /// Messages are found by reflection and called through Invoke, which starts any returned
    /// IEnumerator as a coroutine. Cloner builds a source-to-copy map of objects and components
    /// first, so copied fields can point into the clone, before waking its scripts.
    /// </summary>
    public static class EngineHost
    {
        public static RuntimePlatform Platform = RuntimePlatform.Android;
        public static string DataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-persistent");
        public static SystemLanguage Language = SystemLanguage.English;
        public static int ScreenWidth = 1280, ScreenHeight = 720;
        public static bool QuitRequested;
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>In-process answers for WWW requests whose address starts with a key: (url, form fields) to text, or null for an error.</summary>
        public static readonly Dictionary<string, Func<string, Dictionary<string, string>, string>> WebHandlers = new Dictionary<string, Func<string, Dictionary<string, string>, string>>();

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_pendingStart = new List<MonoBehaviour>();
        internal static readonly List<Object> s_pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static int s_frame;
        static bool s_inFrame;
        internal static float s_time;

        public static void RunFrame()
        {
            s_inFrame = true;
            foreach (MonoBehaviour mb in s_pendingStart.ToArray())
            {
                if (!mb) { s_pendingStart.Remove(mb); continue; }
                if (!mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                s_pendingStart.Remove(mb);
                mb.m_started = true;
                Invoke(mb, "Start", null);
            }
            Broadcast("Update");
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done) continue;
                bool ready = co.m_wait is Coroutine inner ? inner.m_done
                    : co.m_wait is WaitForSeconds ? s_time >= co.m_resumeTime
                    : s_frame >= co.m_resumeFrame;
                if (ready) Step(co);
            }
            Broadcast("LateUpdate");
            foreach (GameObject go in s_objects.ToArray())
            {
                Camera cam = go.GetComponent<Camera>();
                if (cam != null && cam.enabled && go.activeInHierarchy)
                    foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                        if (mb.enabled && mb.m_awoken) Invoke(mb, "OnPostRender", null);
            }
            Object[] destroyed = s_pendingDestroy.ToArray();
            // What OnDestroy destroys in turn waits for the next frame.
            s_pendingDestroy.Clear();
            foreach (Object o in destroyed) DestroyNow(o);
            s_frame++;
            // The clock advances by Time.deltaTime once per RunFrame, not by elapsed real time as
            // in Unity, so WaitForSeconds depends on how many frames are run.
            s_time += Time.deltaTime;
            s_inFrame = false;
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) RunFrame();
        }

        public static void Pause(bool pause)
        {
            foreach (MonoBehaviour mb in Live().ToArray()) Invoke(mb, "OnApplicationPause", pause);
        }

        /// <summary>Starts a new scene: every object not kept by DontDestroyOnLoad is destroyed.</summary>
        public static void NewScene()
        {
            foreach (GameObject go in s_objects.ToArray())
                if (go && go.transform.parent == null && !go.m_keep) DestroyNow(go);
            s_pendingDestroy.Clear();
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            foreach (GameObject go in s_objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed) yield return mb;
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Live().ToArray())
                if (mb.m_started && mb.enabled && mb.gameObject.activeInHierarchy) Invoke(mb, message, null);
        }

        internal static MethodInfo FindMethod(Type type, string name, int maxParams)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= maxParams) return m;
            return null;
        }

        /// <summary>Calls a message on a script; an exception is logged and the frame goes on.</summary>
        internal static bool Invoke(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 1);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        internal static void Step(Coroutine co)
        {
            bool more;
            try { more = co.m_routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (co.m_done) return;
            if (!more) { Finish(co); return; }
            co.m_wait = co.m_routine.Current;
            // Between frames, a routine waits for the next one; inside a frame, for the one after it.
            co.m_resumeFrame = s_inFrame ? s_frame + 1 : s_frame;
            if (co.m_wait is WaitForSeconds w) co.m_resumeTime = s_time + w.m_seconds;
        }

        internal static void Finish(Coroutine co)
        {
            co.m_done = true;
            s_coroutines.Remove(co);
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Invoke(mb, "Awake", null);
            }
            if (mb.enabled && mb)
            {
                Invoke(mb, "OnEnable", null);
                if (!mb.m_started && !s_pendingStart.Contains(mb)) s_pendingStart.Add(mb);
            }
        }

        /// <summary>Runs Awake/OnEnable or OnDisable for the scripts under an object whose activeInHierarchy changed.</summary>
        internal static void ActivationChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now) return;
            foreach (Component c in go.GetComponentsInChildren<Component>(true))
            {
                if (!(c is MonoBehaviour mb) || !(now ? c.gameObject.activeInHierarchy : WasActive(c.gameObject, go))) continue;
                if (now) Wake(mb);
                else
                {
                    if (mb.m_awoken && mb.enabled) Invoke(mb, "OnDisable", null);
                    mb.StopAllCoroutines();
                }
            }
        }

        static bool WasActive(GameObject g, GameObject top)
        {
            for (; g != top; g = g.transform.m_parent.gameObject) if (!g.m_activeSelf) return false;
            return true;
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.m_children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.m_components.ToArray()) if (!(c is Transform)) DestroyNow(c);
                if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
                go.transform.m_parent = null;
                go.transform.m_destroyed = true;
                go.m_destroyed = true;
                s_objects.Remove(go);
                return;
            }
            if (obj is Component comp)
            {
                if (comp is Transform) { DestroyNow(comp.gameObject); return; }
                if (comp is MonoBehaviour mb && mb.m_awoken)
                {
                    if (mb.enabled && mb.gameObject.activeInHierarchy) Invoke(mb, "OnDisable", null);
                    mb.StopAllCoroutines();
                    Invoke(mb, "OnDestroy", null);
                }
                comp.gameObject.m_components.Remove(comp);
            }
            obj.m_destroyed = true;
        }
    }

    /// <summary>Instantiate: copies a hierarchy and its scripts' serialized fields, references inside it remapped.</summary>
    static class Cloner
    {
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<object, object>();
            GameObject root = Copy(original, null, map);
            foreach (var pair in map)
                if (pair.Key is Component src) CopyFields(src, (Component)pair.Value, map);
            foreach (Component c in root.GetComponentsInChildren<Component>(true))
                if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy) EngineHost.Wake(mb);
            return root;
        }

        static GameObject Copy(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(parent == null ? src.name + "(Clone)" : src.name, false)
            {
                layer = src.layer, tag = src.tag, m_activeSelf = src.m_activeSelf
            };
            map[src] = go;
            map[src.transform] = go.transform;
            if (parent != null)
            {
                go.transform.m_parent = parent;
                parent.m_children.Add(go.transform);
            }
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_gameObject = go;
                go.m_components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.m_children) Copy(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly;
                    if (serialized && Serializable(f.FieldType)) f.SetValue(dst, Map(f.GetValue(src), map));
                }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Namespace == "UnityEngine") || (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType);
        }

        static object Map(object value, Dictionary<object, object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : value;
            if (value is Array arr)
            {
                Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Map(arr.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Map(item, map));
                return copy;
            }
            // A [Serializable] class instance comes back as the same reference, so the clone
            // shares it with the original, whereas Unity's Instantiate gives the clone its own
            // copy.
            return value;
        }
    }
}
