// Stand-in for the Unity engine: the frame loop that the host (the example or a test) drives, with the
// messages found by name, coroutines, timed destroys, cloning and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal double resumeAt;
        internal int resumeFrame;
        internal Coroutine waitingFor;
        internal bool done;
    }

    /// <summary>
    /// The host's side of the engine: builds a scene, then runs it frame by frame. Each frame: Start for
    /// new behaviours, Update, coroutines, animators, LateUpdate, then timed destroys.
    /// </summary>
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object target, double at)> timedDestroys = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static bool loading;
        static double clock;
        static int frame;

        /// <summary>Exceptions thrown by the scripts, logged and counted as Unity does, so a frame goes on.</summary>
        public static int Errors { get; private set; }

        /// <summary>
        /// Clears the world and builds a new scene. Awake and OnEnable run once the whole scene is built, so
        /// the fields that the build sets are in place, as a loaded scene's are.
        /// </summary>
        public static void LoadScene(Action build)
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent is null)
                    Destroy(go, 0f);
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            timedDestroys.Clear();
            Input.Reset();
            Time.timeSinceLevelLoad = 0f;
            Errors = 0;
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy)
                    Wake(mb);
        }

        public static void Step()
        {
            // Every frame lasts exactly 1/60 of a second here, however much time really passes,
            // whereas Unity measures each frame's real length.
            const float deltaTime = 1f / 60f;
            frame++;
            clock += deltaTime;
            Time.deltaTime = deltaTime;
            Time.timeSinceLevelLoad += deltaTime;
            Input.BeginFrame();
            var snapshot = components.OfType<Behaviour>().ToArray();
            foreach (Behaviour b in snapshot)
                if (b is MonoBehaviour mb && !mb.started && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            foreach (Behaviour b in snapshot)
                if (b is MonoBehaviour mb && mb.started && mb.isActiveAndEnabled)
                    Send(mb, "Update");
            RunCoroutines();
            foreach (Behaviour b in snapshot)
                if (b is Animator animator && animator.isActiveAndEnabled)
                    Guard(animator, () => animator.Advance(deltaTime));
            foreach (Behaviour b in snapshot)
                if (b is MonoBehaviour mb && mb.started && mb.isActiveAndEnabled)
                    Send(mb, "LateUpdate");
            foreach (var timed in timedDestroys.ToArray())
                if (timed.at <= clock + 1e-6)
                {
                    timedDestroys.Remove(timed);
                    Destroy(timed.target, 0f);
                }
            Input.EndFrame();
        }

        /// <summary>Every object of the scene, active or not, for the host to look up.</summary>
        public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
                Step();
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void Added(Component c)
        {
            components.Add(c);
            if (!loading && c is MonoBehaviour mb && c.gameObject.activeInHierarchy)
                Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed)
                return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.isActiveAndEnabled)
                Send(mb, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (loading)
                return;
            foreach (Component c in Tree(go))
            {
                if (!(c is MonoBehaviour mb) || !ActiveBelow(mb.gameObject, go))
                    continue;
                if (active)
                    Wake(mb);
                else
                {
                    coroutines.RemoveAll(r => r.owner == mb);
                    if (mb.awoken && mb.enabled)
                        Send(mb, "OnDisable");
                }
            }
        }

        /// <summary>True when every object from this one up to the switched root is itself active.</summary>
        static bool ActiveBelow(GameObject go, GameObject root)
        {
            for (GameObject g = go; g != root; g = g.transform.parent.gameObject)
                if (!g.activeSelf)
                    return false;
            return true;
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (loading || !(b is MonoBehaviour mb) || !mb.awoken || !mb.gameObject.activeInHierarchy)
                return;
            Send(mb, enabled ? "OnEnable" : "OnDisable");
        }

        static IEnumerable<Component> Tree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                yield return c;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (Component c in Tree(child.gameObject))
                    yield return c;
        }

        internal static void Destroy(Object target, float delay)
        {
            if (target is null || target.destroyed)
                return;
            if (delay > 0f)
            {
                timedDestroys.Add((target, clock + delay));
                return;
            }
            // A zero delay destroys the object at once here, sending OnDisable and OnDestroy right
            // away, whereas Unity waits until the current update loop has ended.
            if (target is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                    Destroy(child.gameObject, 0f);
                foreach (Component c in go.components.ToArray())
                    if (!(c is Transform))
                        DestroyComponent(c);
                go.transform.SetParent(null, true);
                go.destroyed = go.transform.destroyed = true;
                components.Remove(go.transform);
                objects.Remove(go);
            }
            else if (target is Component c)
                DestroyComponent(c);
            else
                target.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                coroutines.RemoveAll(r => r.owner == mb);
                if (mb.awoken)
                {
                    if (mb.isActiveAndEnabled)
                        Send(mb, "OnDisable");
                    Send(mb, "OnDestroy");
                }
            }
            c.destroyed = true;
            components.Remove(c);
            c.gameObject.components.Remove(c);
        }

        internal static T[] FindAll<T>() where T : Object
        {
            return components.Where(c => c is T && !c.destroyed && c.gameObject.activeInHierarchy).Cast<T>().ToArray();
        }

        /// <summary>
        /// The name is compared whole here, so a name with a slash only finds an object named with
        /// that slash, whereas Unity reads it as a path through the hierarchy.
        /// </summary>
        internal static GameObject FindGameObject(string name)
        {
            return objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        /// <summary>
        /// Clones a game object with its children and components. Fields that point into the cloned
        /// hierarchy are pointed at the clones; lists and arrays are copied.
        /// </summary>
        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool wasLoading = loading;
            loading = true;
            GameObject clone;
            try
            {
                clone = CloneTree(source, map);
                foreach (Object copy in map.Values)
                    if (copy is Component c && !(c is Transform))
                        Remap(c, map);
                clone.name = source.name + "(Clone)";
                clone.transform.SetParent(parent, false);
            }
            finally { loading = wasLoading; }
            if (!loading && clone.activeInHierarchy)
                foreach (Component c in Tree(clone))
                    if (c is MonoBehaviour mb && mb.gameObject.activeInHierarchy)
                        Wake(mb);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            map[source] = go;
            map[source.transform] = go.transform;
            go.layer = source.layer;
            go.SetActive(source.activeSelf);
            go.transform.CopyLocal(source.transform);
            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;
                var copy = (Component)c.ShallowCopy();
                if (copy is MonoBehaviour mb)
                    mb.awoken = mb.started = false;
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    if (value is Object o && map.TryGetValue(o, out Object mapped))
                        f.SetValue(c, mapped);
                    else if (value is Array array)
                        f.SetValue(c, RemapList((IList)array.Clone(), map));
                    else if (value is IList list && value.GetType().IsGenericType)
                        f.SetValue(c, RemapList((IList)Activator.CreateInstance(value.GetType(), list), map));
                }
        }

        static IList RemapList(IList list, Dictionary<Object, Object> map)
        {
            for (int i = 0; i < list.Count; i++)
                if (list[i] is Object o && map.TryGetValue(o, out Object mapped))
                    list[i] = mapped;
            return list;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            // An inactive owner gets back a coroutine that is already done and never runs, and no
            // error is logged here, whereas Unity logs an error and does not start it.
            if (owner.gameObject.activeInHierarchy)
            {
                coroutines.Add(co);
                Advance(co);
            }
            else
                co.done = true;
            return co;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || !coroutines.Contains(co) || frame < co.resumeFrame || clock + 1e-6 < co.resumeAt)
                    continue;
                if (co.waitingFor != null && !co.waitingFor.done)
                    continue;
                Advance(co);
            }
            coroutines.RemoveAll(co => co.done);
        }

        /// <summary>Runs a coroutine to its next yield and reads what it waits for.</summary>
        static void Advance(Coroutine co)
        {
            co.waitingFor = null;
            co.resumeAt = 0;
            co.resumeFrame = frame + 1;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more = false;
                if (!Guard(co.owner, () => more = top.MoveNext()))
                {
                    co.done = true;
                    return;
                }
                if (!coroutines.Contains(co))
                    return;
                if (!more)
                {
                    co.stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                if (yielded is WaitForSeconds wait)
                    co.resumeAt = clock + wait.seconds;
                else if (yielded is Coroutine other)
                    co.waitingFor = other;
                return;
            }
            co.done = true;
        }

        static void Send(MonoBehaviour mb, string message)
        {
            MethodInfo method = Message(mb.GetType(), message);
            if (method != null)
                Guard(mb, () => method.Invoke(mb, null));
        }

        internal static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            messages[(type, name)] = found;
            return found;
        }

        static bool Guard(Object context, Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null)
                    e = e.InnerException;
                Errors++;
                Console.Error.WriteLine("Exception in " + context?.GetType().Name + " on " + context?.name + ": " + e);
                return false;
            }
        }
    }
}
