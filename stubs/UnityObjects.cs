// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, ScriptableObject and coroutines (Coroutine, WaitForSeconds, WaitForEndOfFrame).
// Lifecycle messages and the frame loop live in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base of every engine object; a destroyed object compares equal to null, as in Unity.</summary>
    public class Object
    {
        static int s_nextId;
        internal int m_id = NewId();
        internal bool m_destroyed;
        string m_name = "";

        internal static int NewId() { return ++s_nextId; }

        public virtual string name { get { return m_name; } set { m_name = value; } }

        public int GetInstanceID() { return m_id; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null || x.m_destroyed;
            bool yNull = (object)y == null || y.m_destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return exists != null; }
        /// <summary>By reference, so lists can still find and remove destroyed objects.</summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other) || other == null && m_destroyed; }
        public override int GetHashCode() { return m_id; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original); }

        /// <summary>Destroys the object at the end of the frame (a component alone, or a GameObject with its children).</summary>
        public static void Destroy(Object obj) { Engine.Destroy(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.root.m_dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindObjects(type)) return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in Engine.FindObjects(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
    }

    /// <summary>A scene object (or prefab asset) holding components; it always has a Transform.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_inScene;
        internal bool m_dontDestroy;
        internal bool m_dying;
        Transform m_transform;

        /// <summary>
        /// Any number is stored here; Unity only takes layers 0 to 31 and logs an error for others.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted here; Unity throws when the tag is not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            m_inScene = inScene;
            m_transform = new Transform();
            Attach(m_transform);
            if (inScene) Engine.s_gameObjects.Add(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

        internal GameObject root { get { Transform t = m_transform; while (t.m_parent != null) t = t.m_parent; return t.gameObject; } }
        /// <summary>In a scene (not an asset), not destroyed, and active with all its parents.</summary>
        internal bool live { get { return !m_destroyed && !m_dying && activeInHierarchy && root.m_inScene; } }

        public bool activeInHierarchy
        {
            get { return m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            Engine.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponent(Type type)
        {
            // Only the first type named by each RequireComponent is added here; Unity also adds
            // its second and third types.
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { req.m_Type0 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.Refresh(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
            if (c is MonoBehaviour mb && m_inScene) Engine.s_behaviours.Add(mb);
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_components)
                if (!c.m_destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>();
            Collect(this, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list)
        {
            if (!go.activeInHierarchy) return;
            list.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.m_transform.m_children) Collect(child.gameObject, list);
        }

        /// <summary>Finds an active scene object by name, or by a path "a/b/c" of names down the hierarchy.</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.s_gameObjects.ToArray())
            {
                if (!go.live || go.name != parts[0]) continue;
                if (name.StartsWith("/") && go.m_transform.m_parent != null) continue;
                GameObject found = go;
                for (int i = 1; i < parts.Length && found != null; i++)
                {
                    GameObject next = null;
                    foreach (Transform child in found.m_transform.m_children)
                        if (child.gameObject.live && child.gameObject.name == parts[i]) { next = child.gameObject; break; }
                    found = next;
                }
                if (found != null) return found;
            }
            return null;
        }
    }

    /// <summary>Something attached to a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
        public bool CompareTag(string tag) { return m_gameObject.tag == tag; }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }

        // Unity 4 shortcuts.
        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
    }

    /// <summary>A component that can be enabled and disabled.</summary>
    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                Engine.Refresh(this);
            }
        }
    }

    /// <summary>Base of the game's scripts: receives messages by name and runs coroutines.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_enabledCalled, m_started;
        internal List<Coroutine> m_coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.live)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in m_coroutines.ToArray())
                if (co.m_routine == routine) Engine.StopCoroutine(co);
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in m_coroutines.ToArray()) Engine.StopCoroutine(co);
        }

        public static void print(object message) { Debug.Log(message); }
    }

    /// <summary>A data asset.</summary>
    public class ScriptableObject : Object { }

    /// <summary>Position, scale and parent of a GameObject (rotation is kept but not applied).</summary>
    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        Vector3 m_localPosition;
        Vector3 m_localScale = new Vector3(1f, 1f, 1f);
        Quaternion m_rotation = Quaternion.Euler(0f, 0f, 0f);

        internal Transform() { }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
        public Quaternion rotation { get { return m_rotation; } set { m_rotation = value; } }

        public Vector3 lossyScale
        {
            get
            {
                if (m_parent == null) return m_localScale;
                Vector3 p = m_parent.lossyScale;
                return new Vector3(p.x * m_localScale.x, p.y * m_localScale.y, p.z * m_localScale.z);
            }
        }

        public Vector3 position
        {
            get
            {
                if (m_parent == null) return m_localPosition;
                Vector3 p = m_parent.position, s = m_parent.lossyScale;
                return new Vector3(p.x + s.x * m_localPosition.x, p.y + s.y * m_localPosition.y, p.z + s.z * m_localPosition.z);
            }
            set
            {
                if (m_parent == null) { m_localPosition = value; return; }
                Vector3 p = m_parent.position, s = m_parent.lossyScale;
                m_localPosition = new Vector3(Div(value.x - p.x, s.x), Div(value.y - p.y, s.y), Div(value.z - p.z, s.z));
            }
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        /// <summary>Re-parents keeping the world position.</summary>
        public Transform parent
        {
            get { return m_parent; }
            set
            {
                if (value == m_parent) return;
                bool wasLive = gameObject.live;
                Vector3 world = position;
                if (m_parent != null) m_parent.m_children.Remove(this);
                m_parent = value;
                if (value != null) value.m_children.Add(this);
                // Only the world position is restored; local scale stays as it was, so lossy scale
                // changes with the new parent, whereas Unity also adjusts local scale and rotation
                // to keep the world ones.
                position = world;
                if (gameObject.live != wasLive) Engine.RefreshTree(gameObject);
            }
        }

        public void Translate(Vector3 translation) { position = position + translation; }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        /// <summary>
        /// relativeTo is ignored and the move is always along world axes, whereas Unity moves along
        /// relativeTo's rotated axes when it is not null.
        /// </summary>
        public void Translate(float x, float y, float z, Transform relativeTo) { Translate(new Vector3(x, y, z)); }
    }

    /// <summary>Waits the given seconds of scaled time.</summary>
    public sealed class WaitForSeconds
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    /// <summary>Waits until the end of the frame.</summary>
    public sealed class WaitForEndOfFrame { }

    /// <summary>A running coroutine; yield it to wait for its end.</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done, m_endOfFrame;
        internal double m_waitUntil;
        internal Coroutine m_waitFor;
        internal int m_lastFrame = -1;
    }
}
