// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// ScriptableObject): only what the scripts call, with Unity's life cycle run by EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Each GameObject adds itself to EngineHost.s_objects when built, unless it is made as an
    /// asset. Find, FindGameObjectWithTag and FindObjectsOfType scan that list and skip objects
    /// whose hierarchy is inactive. Setting m_destroyed makes a live reference compare equal to
    /// null and convert to false.
    /// </summary>
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }

    public class Object
    {
        internal bool m_destroyed;
        string m_name = string.Empty;
        public HideFlags hideFlags;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        /// <summary>
        /// Only a GameObject can be copied here, and any other Object fails the cast with
        /// InvalidCastException, whereas Unity's Instantiate also clones a lone component or an
        /// asset.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            return Cloner.Clone((GameObject)original);
        }

        public static void Destroy(Object obj) { if (obj) EngineHost.s_pendingDestroy.Add(obj); }
        public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_keep = true;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in EngineHost.s_objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.m_components) if (type.IsInstanceOfType(c) && c) found.Add(c);
            }
            Array arr = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            return (Object[])arr;
        }
    }

    public class ScriptableObject : Object { }

    public class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_asset;
        internal bool m_keep;
        Transform m_transform;
        public int layer;
        public string tag = "Untagged";

        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_asset = asset;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (!asset) EngineHost.s_objects.Add(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (m_asset || m_destroyed || !m_activeSelf) return false;
                Transform p = m_transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            EngineHost.ActivationChanged(this, was);
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { req.m_Type0, req.m_Type1 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            if (c is MonoBehaviour mb && activeInHierarchy) EngineHost.Wake(mb);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return m_components.Where(c => c is T && !c.m_destroyed).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy && !go.m_asset) return;
            list.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.m_children.ToArray()) Collect(child.gameObject, includeInactive, list);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in m_components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_destroyed)
                    received |= EngineHost.Invoke(mb, methodName, value);
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in EngineHost.s_objects.ToArray())
            {
                if (go.name != parts[0] || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                for (int i = 1; i < parts.Length && t != null; i++) t = t.FindChild(parts[i]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        /// <summary>
        /// A tag that no object carries gives null here, even when the tag is not defined at all,
        /// unlike Unity, which throws for an undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return EngineHost.s_objects.FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && mb.m_awoken && gameObject.activeInHierarchy)
                {
                    if (value) EngineHost.Wake(mb);
                    else EngineHost.Invoke(mb, "OnDisable", null);
                }
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal bool m_done;
        internal object m_wait;
        internal int m_resumeFrame;
        internal float m_resumeTime;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { m_owner = this, m_routine = routine };
            EngineHost.s_coroutines.Add(co);
            EngineHost.Step(co);
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = EngineHost.FindMethod(GetType(), methodName, 0);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in EngineHost.s_coroutines.ToArray())
                if (co.m_owner == (object)this) EngineHost.Finish(co);
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
}
