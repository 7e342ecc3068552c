// Stand-in for what Unity's player does around the scripts: the frame loop (Start, Update, Invoke,
// coroutines), the lifecycle messages found by reflection, activation, destruction, cloning and the
// serializer's defaults. Host side only (not Unity's API): EngineHost, the example's and tests' handle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Host side (not Unity's): the frame loop and what the host does in place of a screen and a person.
    /// </summary>
    public static class EngineHost
    {
        internal sealed class PendingInvoke
        {
            public MonoBehaviour Owner;
            public string Method;
            public double Due;
            public int Frame;
        }

        const double Epsilon = 1e-5;
        const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static float frameStep = 1f / 30;

        /// <summary>Time.deltaTime of every frame; only values above zero are taken.</summary>
        public static float FrameStep
        {
            get => frameStep;
            set { if (value > 0) frameStep = value; }
        }

        /// <summary>Live GameObjects in creation order.</summary>
        public static IEnumerable<GameObject> AllObjects => objects.Where(o => !o.destroyed).ToArray();

        /// <summary>Names of the loaded scenes, in load order.</summary>
        public static IReadOnlyList<string> LoadedScenes => SceneManager.loaded.ToArray();

        /// <summary>
        /// One frame: time advances, Start for components not started yet, Update, due Invokes, then
        /// coroutines.
        /// </summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.now += frameStep;
            List<MonoBehaviour> behaviours = Behaviours();
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.started && Runs(b)) Send(b, "Update");
            }
            foreach (PendingInvoke call in invokes.ToArray())
            {
                if (Time.frameCount <= call.Frame || Time.now + Epsilon < call.Due || !invokes.Remove(call)) continue;
                MethodInfo m = FindMethod(call.Owner.GetType(), call.Method, Type.EmptyTypes);
                if (m == null) Debug.LogError("Trying to Invoke method: " + call.Owner.GetType().Name + "." + call.Method + " couldn't be called.");
                else Call(call.Owner, m, null);
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && Time.frameCount > co.frame && Time.now + Epsilon >= co.resumeAt) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>Runs frames until the given simulated time has passed.</summary>
        public static void Run(float seconds)
        {
            double end = Time.now + seconds;
            while (Time.now + Epsilon < end) Frame();
        }

        /// <summary>
        /// Destroys every object and forgets the loaded scenes (not the registered builders); clears
        /// PlayerPrefs, Time and the network reachability. The Random state is kept.
        /// </summary>
        public static void Reset()
        {
            // OnDisable/OnDestroy may create objects (e.g. a handler); those are destroyed too.
            for (int pass = 0; pass < 10 && objects.Count > 0; pass++)
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (!go.destroyed && go.transform.parentT == null) DestroyObject(go);
                }
            }
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            SceneManager.loaded.Clear();
            SceneManager.building = null;
            PlayerPrefs.DeleteAll();
            Time.frameCount = 0;
            Time.now = 0;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        /// <summary>Sends OnApplicationFocus(focus) to the components of every active object.</summary>
        public static void Focus(bool focus)
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.destroyed && b.gameObject.activeInHierarchy) Send(b, "OnApplicationFocus", focus);
            }
        }

        /// <summary>The active object with that name (the most recently created one), or null.</summary>
        public static GameObject Find(string name)
        {
            for (int i = objects.Count - 1; i >= 0; i--)
            {
                if (objects[i].name == name && objects[i].activeInHierarchy) return objects[i];
            }
            return null;
        }

        /// <summary>
        /// A click on the named active object: nothing if its Graphic is no raycast target or a Canvas
        /// above it is disabled; otherwise its enabled Button's onClick and its IPointerClickHandlers
        /// run (on the nearest object up the hierarchy that has any). True if something received it.
        /// </summary>
        public static bool Click(string name)
        {
            GameObject target = Find(name);
            if (target == null) return false;
            Graphic graphic = target.GetComponent<Graphic>();
            if (graphic != null && !graphic.raycastTarget) return false;
            for (Transform t = target.transform; t != null; t = t.parentT)
            {
                Canvas canvas = t.GetComponent<Canvas>();
                if (canvas != null && !canvas.enabled) return false;
            }
            for (Transform t = target.transform; t != null; t = t.parentT)
            {
                Button button = t.GetComponent<Button>();
                // Only enabled is checked here, while a click in Unity does nothing to a Button
                // that is not interactable.
                bool pressed = button != null && button.enabled;
                IPointerClickHandler[] handlers = t.gameObject.GetComponents<IPointerClickHandler>()
                    .Where(h => !(h is Behaviour b) || b.enabled).ToArray();
                if (!pressed && handlers.Length == 0) continue;
                if (pressed) Guard(() => button.onClick.Invoke());
                foreach (IPointerClickHandler h in handlers) Guard(() => h.OnPointerClick(new PointerEventData()));
                return true;
            }
            return false;
        }

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogError(e); }
        }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        static bool Runs(Behaviour b) => !b.destroyed && b.enabledSelf && b.awoken && b.gameObject.activeInHierarchy;

        // Lifecycle messages, found by name at any access level, the most derived declaration first.
        static MethodInfo FindMethod(Type type, string name, Type[] args)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethod(name, AllInstance, null, args, null);
            }
            return methods[(type, name)] = m;
        }

        static void Call(Component c, MethodInfo m, object[] args)
        {
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        internal static void Send(Component c, string message, params object[] args)
        {
            if (!(c is MonoBehaviour)) return;
            MethodInfo m = FindMethod(c.GetType(), message, args.Length == 0 ? Type.EmptyTypes : args.Select(a => a.GetType()).ToArray());
            if (m != null) Call(c, m, args.Length == 0 ? null : args);
        }

        internal static void Disable(Component c)
        {
            if (!c.enableCalled) return;
            c.enableCalled = false;
            Send(c, "OnDisable");
        }

        // Awake once, then OnEnable if enabled; for a component on an object active in the hierarchy.
        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabledSelf && !c.enableCalled && !c.destroyed && c.gameObject.activeInHierarchy)
            {
                c.enableCalled = true;
                Send(c, "OnEnable");
            }
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!c.destroyed && go.activeInHierarchy) Wake(c);
            }
            foreach (Transform child in go.transform.children.ToArray()) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Disable(c);
                if (c is MonoBehaviour mb) StopCoroutines(mb);
            }
            foreach (Transform child in go.transform.children.ToArray()) Deactivate(child.gameObject);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (now && !was) Activate(go);
            else if (was && !now) Deactivate(go);
        }

        internal static void SetScene(GameObject go, string scene)
        {
            go.SceneName = scene;
            foreach (Transform child in go.transform.children) SetScene(child.gameObject, scene);
        }

        static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, tree);
        }

        internal static void DestroyObject(GameObject go)
        {
            if (go.activeInHierarchy) Deactivate(go);
            var tree = new List<GameObject>();
            Collect(go, tree);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c.awoken && !c.destroyed) Send(c, "OnDestroy");
                }
            }
            go.transform.parentT?.children.Remove(go.transform);
            go.transform.parentT = null;
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component c in g.components) Forget(c);
            }
            objects.RemoveAll(g => g.destroyed);
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (!(c is MonoBehaviour mb)) return;
            StopCoroutines(mb);
            invokes.RemoveAll(i => ReferenceEquals(i.Owner, mb));
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
            {
                if (ReferenceEquals(co.owner, owner)) co.done = true;
            }
        }

        // Runs the routine up to its next yield (null or WaitForSeconds).
        static void Step(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e)
            {
                Debug.LogError(e);
                co.done = true;
                return;
            }
            if (co.done) return;
            if (!more)
            {
                co.done = true;
                return;
            }
            co.frame = Time.frameCount;
            // Any other yielded value, such as a nested coroutine, WaitUntil or WaitForEndOfFrame,
            // resumes on the next frame here, whereas Unity waits on it.
            co.resumeAt = co.routine.Current is WaitForSeconds wait ? Time.now + wait.seconds : 0;
        }

        // Like Unity's serializer: null serialized strings, arrays and lists get an empty value; references
        // to UnityEngine.Object stay null.
        internal static void FillSerialized(object target)
        {
            for (Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(AllInstance))
                {
                    // Public fields marked [NonSerialized] are filled here too, though Unity's
                    // serializer skips them.
                    if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    if (f.GetValue(target) != null) continue;
                    object value = EmptyValue(f.FieldType);
                    if (value != null) f.SetValue(target, value);
                }
            }
        }

        static object EmptyValue(Type type)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            // Fields of a [Serializable] class type stay null here, while Unity's serializer gives
            // them a new instance.
            return IsList(type) ? Activator.CreateInstance(type) : null;
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { active = source.activeSelf };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.CopyFrom(source.transform);
            if (parent != null)
            {
                go.transform.parentT = parent;
                parent.children.Add(go.transform);
            }
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), nonPublic: true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        // Every instance field through the class hierarchy (the engine's own bookkeeping excepted).
        internal static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                // Every field is copied, private and [NonSerialized] ones too, whereas Unity's
                // Instantiate copies only serialized fields and leaves the others at their initial
                // values.
                foreach (FieldInfo f in t.GetFields(AllInstance)) f.SetValue(copy, Remap(f.GetValue(source), map));
            }
            if (source is Behaviour b) ((Behaviour)copy).enabledSelf = b.enabledSelf;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(Remap(array.GetValue(i), map), i);
                    return newArray;
                case IList list when IsList(value.GetType()):
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(Remap(item, map));
                    return newList;
                default:
                    // Any other object, such as an instance of a [Serializable] class, is shared
                    // with the clone here, where Unity's Instantiate gives the clone its own copy.
                    return value;
            }
        }
    }
}
