// Stand-in for the Unity player loop: the frame loop, lifecycle messages sent by name, coroutines,
// Destroy, Instantiate and scene loads. Only host/ and tests/ call its public members.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Drives the stand-in engine: the host builds scenes and calls Step once per frame.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Object> s_pendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string, Type), MethodInfo> s_methods = new Dictionary<(Type, string, Type), MethodInfo>();
        static int s_pendingScene = -1;

        public static int frameCount;
        /// <summary>The build index of the scene loaded last (-1 before the first).</summary>
        public static int sceneIndex = -1;
        /// <summary>Builds the scene with the given build index (set by the host).</summary>
        public static Action<int> sceneBuilder;
        /// <summary>Called for each component of a prefab that Resources.Load makes, so the host can fill its references.</summary>
        public static Action<Component> prepare;
        /// <summary>Where the stand-in "renders" (scene loads, label texts).</summary>
        public static System.IO.TextWriter output = Console.Out;
        public static bool quitRequested;
        /// <summary>Exceptions thrown by messages and coroutines since the last Reset (logged and passed over, as the engine does).</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();

        public static void Print(string line) { output.WriteLine(line); }

        /// <summary>Destroys every object without messages and resets time, input and scene state.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_gameObjects)
            {
                go.m_destroyed = true;
                foreach (Component c in go.m_components) c.m_destroyed = true;
            }
            s_gameObjects.Clear();
            exceptions.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_pendingDestroy.Clear();
            s_pendingScene = -1;
            Resources.s_cache.Clear();
            Input.Reset();
            Time.Reset();
            frameCount = 0;
            sceneIndex = -1;
            quitRequested = false;
        }

        /// <summary>One frame, in Unity's order.</summary>
        public static void Step()
        {
            Input.BeginFrame();
            Time.Advance();
            for (bool more = true; more;)
            {
                more = false;
                foreach (MonoBehaviour mb in s_behaviours.ToArray())
                    if (!mb.m_started && Running(mb)) { mb.m_started = true; more = true; Send(mb, "Start", null); }
            }
            Physics2D.StepTriggers();
            // Update, LateUpdate and OnGUI each go out once per frame. This stub never sends
            // FixedUpdate, while Unity may call OnGUI several times in one frame, once for each
            // GUI event.
            SendAll("Update");
            foreach (Coroutine co in s_coroutines.ToArray())
                if (!co.m_done && !co.m_endOfFrame && co.m_waitFor == null && co.m_lastFrame != frameCount
                    && Time.s_time + 1e-6 >= co.m_waitUntil)
                    Resume(co);
            SendAll("LateUpdate");
            SendAll("OnGUI");
            foreach (Coroutine co in s_coroutines.ToArray())
                if (!co.m_done && co.m_endOfFrame) { co.m_endOfFrame = false; Resume(co); }
            while (s_pendingDestroy.Count > 0)
            {
                Object[] list = s_pendingDestroy.ToArray();
                s_pendingDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
            if (s_pendingScene >= 0)
            {
                int index = s_pendingScene;
                s_pendingScene = -1;
                foreach (GameObject go in s_gameObjects.ToArray())
                    if (!go.m_destroyed && go.transform.parent == null && !go.m_dontDestroy) DestroyNow(go);
                sceneIndex = index;
                sceneBuilder?.Invoke(index);
            }
            frameCount++;
        }

        internal static void LoadScene(int index) { s_pendingScene = index; }

        static bool Running(MonoBehaviour mb) { return !mb.m_destroyed && mb.m_enabled && mb.gameObject.live; }

        static void SendAll(string message)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (mb.m_started && Running(mb)) Send(mb, message, null);
        }

        internal static void SendApplicationQuit()
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (!mb.m_destroyed) Send(mb, "OnApplicationQuit", null);
        }

        /// <summary>Sends one message to each enabled MonoBehaviour of go.</summary>
        internal static void SendMessageTo(GameObject go, string message, object arg)
        {
            foreach (Component c in go.m_components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_destroyed && mb.m_enabled && mb.m_awoken) Send(mb, message, arg);
        }

        /// <summary>Calls the method of that name (any access, most derived first) whose parameters fit; none: skipped.</summary>
        static void Send(MonoBehaviour mb, string message, object arg)
        {
            Type type = mb.GetType(), argType = arg?.GetType();
            if (!s_methods.TryGetValue((type, message, argType), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != message || m.IsGenericMethodDefinition) continue;
                        ParameterInfo[] ps = m.GetParameters();
                        if (argType == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(argType)) { method = m; break; }
                    }
                s_methods[(type, message, argType)] = method;
            }
            if (method == null) return;
            try { method.Invoke(mb, arg == null ? null : new[] { arg }); }
            catch (TargetInvocationException e) { LogException(e.InnerException, type.Name + "." + message); }
        }

        static void LogException(Exception e, string where)
        {
            exceptions.Add(e);
            Console.Error.WriteLine("[exception] " + where + ": " + e);
        }

        /// <summary>Brings a component's Awake/OnEnable/OnDisable state in line with its object's activation and enabled flag.</summary>
        internal static void Refresh(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.m_destroyed) return;
            bool live = mb.gameObject.live;
            if (live && !mb.m_awoken)
            {
                mb.m_awoken = true;
                Send(mb, "Awake", null);
                live = mb.gameObject.live && !mb.m_destroyed;
            }
            bool on = live && mb.m_enabled;
            if (on && !mb.m_enabledCalled) { mb.m_enabledCalled = true; Send(mb, "OnEnable", null); }
            else if (!on && mb.m_enabledCalled) { mb.m_enabledCalled = false; Send(mb, "OnDisable", null); }
            if (!mb.gameObject.live)
                foreach (Coroutine co in mb.m_coroutines.ToArray()) StopCoroutine(co);
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray()) Refresh(c);
            foreach (Transform child in go.transform.m_children.ToArray()) RefreshTree(child.gameObject);
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject go in s_gameObjects.ToArray())
            {
                if (!go.live) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.m_components.ToArray())
                    if (!c.m_destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---- Destroy ----

        internal static void Destroy(Object obj)
        {
            // A Transform is passed over silently here. Unity also refuses to destroy a Transform,
            // but it logs an error.
            if ((object)obj == null || obj.m_destroyed || obj is Transform) return;
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null && !go.root.m_inScene) return; // assets are not destroyed
            if (!s_pendingDestroy.Contains(obj)) s_pendingDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            if (obj is Component c)
            {
                c.m_destroyed = true;
                if (c is MonoBehaviour mb)
                {
                    if (mb.m_enabledCalled) { mb.m_enabledCalled = false; Send(mb, "OnDisable", null); }
                    foreach (Coroutine co in mb.m_coroutines.ToArray()) StopCoroutine(co);
                    if (mb.m_awoken) Send(mb, "OnDestroy", null);
                    s_behaviours.Remove(mb);
                }
                c.gameObject.m_components.Remove(c);
                return;
            }
            if (!(obj is GameObject go)) { obj.m_destroyed = true; return; }
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree) g.m_dying = true;
            foreach (GameObject g in tree) RefreshTree(g);
            foreach (GameObject g in tree)
                foreach (Component comp in g.m_components.ToArray())
                    if (comp is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed) Send(mb, "OnDestroy", null);
            foreach (GameObject g in tree)
            {
                g.m_destroyed = true;
                foreach (Component comp in g.m_components)
                {
                    comp.m_destroyed = true;
                    if (comp is MonoBehaviour mb) s_behaviours.Remove(mb);
                }
                s_gameObjects.Remove(g);
            }
            if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
        }

        static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.m_children) CollectTree(child.gameObject, tree);
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original)
        {
            if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // Any other Object gets a member-by-member copy with no deep copy, so its arrays,
                // lists and referenced objects are shared with the original. Unity's Instantiate
                // makes a serialized copy instead.
                Object copy = (Object)s_memberwiseClone.Invoke(original, null);
                copy.m_id = Object.NewId();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            clone.transform.localPosition = source.transform.position;
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, pair.Value, from.GetType(), map, 0);
            RefreshTree(clone);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, true);
            go.m_activeSelf = source.m_activeSelf;
            go.layer = source.layer;
            go.tag = source.tag;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.rotation = source.transform.rotation;
            foreach (Component c in source.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.m_children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.m_parent = go.transform;
                go.transform.m_children.Add(childCopy.transform);
            }
            return go;
        }

        static readonly MethodInfo s_memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>Copies the fields of one component (or serializable object) to its copy: engine objects remapped,
        /// arrays, lists and [Serializable] classes copied; other objects (dictionaries, queues, delegates) left fresh.</summary>
        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
        {
            // Every instance field is copied, private unserialized ones included. Unity's
            // Instantiate copies only serialized fields and leaves the others at their initial
            // values.
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                if (t != typeof(MonoBehaviour))
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(from);
                    if (TryCopy(value, map, depth, out object copy)) f.SetValue(to, copy);
                }
        }

        static bool TryCopy(object value, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = value;
            if (value == null || value is string || value.GetType().IsValueType) return true;
            if (value is Object o) { if (map.TryGetValue(o, out Object mapped)) copy = mapped; return true; }
            if (depth >= 10) return false;
            if (value is Array array)
            {
                Array a = (Array)array.Clone();
                for (int i = 0; i < a.Length; i++) if (TryCopy(a.GetValue(i), map, depth + 1, out object e)) a.SetValue(e, i);
                copy = a;
                return true;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) { TryCopy(item, map, depth + 1, out object e); list.Add(e); }
                copy = list;
                return true;
            }
            // A [Serializable] class outside the global namespace is not deep-copied. A field
            // holding one keeps the new component's initial value, and an array or list element
            // still refers to the original's object. Unity copies serializable classes from any
            // namespace.
            if (type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && type.Namespace == null)
            {
                copy = s_memberwiseClone.Invoke(value, null);
                CopyFields(value, copy, type, map, depth + 1);
                return true;
            }
            return false;
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            // Nothing checks that the owner's GameObject is active, so the routine runs here to
            // its first yield. Unity refuses to start a coroutine on an inactive object and logs
            // an error.
            Coroutine co = new Coroutine { m_owner = owner, m_routine = routine };
            co.m_stack.Push(routine);
            owner.m_coroutines.Add(co);
            s_coroutines.Add(co);
            Resume(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co.m_done) return;
            co.m_done = true;
            co.m_owner.m_coroutines.Remove(co);
            s_coroutines.Remove(co);
            foreach (Coroutine waiter in s_coroutines.ToArray())
                if (waiter.m_waitFor == co) { waiter.m_waitFor = null; Resume(waiter); }
        }

        /// <summary>Runs a coroutine to its next yield.</summary>
        static void Resume(Coroutine co)
        {
            co.m_lastFrame = frameCount;
            co.m_waitUntil = 0;
            while (!co.m_done)
            {
                IEnumerator top = co.m_stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    LogException(e, co.m_owner.GetType().Name + " coroutine");
                    StopCoroutine(co);
                    return;
                }
                if (co.m_done) return; // stopped from inside
                if (!moved)
                {
                    co.m_stack.Pop();
                    if (co.m_stack.Count == 0) StopCoroutine(co);
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { co.m_stack.Push(nested); continue; }
                if (current is WaitForSeconds wait) co.m_waitUntil = Time.s_time + wait.m_Seconds;
                else if (current is WaitForEndOfFrame) co.m_endOfFrame = true;
                else if (current is Coroutine other && !other.m_done) co.m_waitFor = other;
                else if (current is Coroutine) continue;
                return;
            }
        }
    }
}
