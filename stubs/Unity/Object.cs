// Stand-in for Unity's object model: UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour
// (coroutines, Invoke), Transform, RectTransform and the coroutine yield types. The engine's work behind
// them (lifecycle, frames) is in EngineHost.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; } = "";

        // A destroyed object compares equal to null, as in Unity.
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => base.Equals(other);

        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj)
        {
            // Only a live GameObject is destroyed here; a component passed in is left in place,
            // unlike Unity, which removes that component from its object.
            if (obj is GameObject go && go) EngineHost.DestroyObject(go);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // A component passed in is ignored here, whereas Unity keeps that component's whole
            // hierarchy across scene loads.
            if (target is GameObject go) EngineHost.SetScene(go, null);
        }

        /// <summary>
        /// Clones a component's GameObject with its children and components; references inside the clone to
        /// the original hierarchy point at the clone's counterparts.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a component can be cloned: a GameObject passed in makes the cast give null and
            // this line throw, whereas Unity clones GameObjects as well.
            GameObject source = (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = EngineHost.CloneTree(source, null, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c && !(c is Transform)) EngineHost.CopyFields(c, (Component)pair.Value, map);
            }
            if (clone.activeSelf) EngineHost.Activate(clone);
            return (T)map[original];
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return EngineHost.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            SceneName = SceneManager.building;
            EngineHost.objects.Add(this);
        }

        /// <summary>Always a RectTransform (Unity types it Transform).</summary>
        public RectTransform transform { get; }

        /// <summary>Host side: the scene this object belongs to, or null for none.</summary>
        public string SceneName { get; internal set; }

        public bool activeSelf => active;

        public bool activeInHierarchy => !destroyed && active && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool was = activeInHierarchy;
            active = value;
            EngineHost.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.m_Type0) == null) AddComponent(required.m_Type0);
            }
            var c = (Component)Activator.CreateInstance(componentType, nonPublic: true);
            c.gameObject = this;
            EngineHost.FillSerialized(c);
            components.Add(c);
            if (activeInHierarchy) EngineHost.Wake(c);
            return c;
        }

        internal Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t) return t;
            }
            return default;
        }

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        // Like Unity, only active objects are searched unless includeInactive: this one first, then its children depth first.
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!activeInHierarchy && !includeInactive) return default;
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform.children)
            {
                found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentT)
            {
                T found = t.gameObject.activeInHierarchy ? t.gameObject.GetComponent<T>() : default;
                if (found != null) return found;
            }
            return default;
        }
    }

    public class Component : Object
    {
        internal bool awoken, started, enableCalled;

        public GameObject gameObject { get; internal set; }

        public RectTransform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool enabledSelf = true;

        /// <summary>
        /// Setting the flag calls no OnEnable or OnDisable here, unlike Unity, which calls them
        /// when a behaviour on an active object changes state.
        /// </summary>
        public bool enabled { get => enabledSelf; set => enabledSelf = value; }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);

        public void StopAllCoroutines() => EngineHost.StopCoroutines(this);

        public void Invoke(string methodName, float time)
        {
            EngineHost.invokes.Add(new EngineHost.PendingInvoke { Owner = this, Method = methodName, Due = Time.now + time, Frame = Time.frameCount });
        }

        public void CancelInvoke() => EngineHost.invokes.RemoveAll(i => ReferenceEquals(i.Owner, this));

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 eulerAngles { get; set; }

        internal Transform() { }

        public Transform parent => parentT;

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform GetChild(int index) => children[index];

        public void SetAsLastSibling()
        {
            // A root object keeps its place here; in Unity it moves to the end of its scene's root
            // order.
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Add(this);
        }

        /// <summary>
        /// The angles are summed as stored and never wrapped, whereas Unity rotates a quaternion
        /// and reports eulerAngles within 0 to 360.
        /// </summary>
        public void Rotate(Vector3 eulers) => eulerAngles += eulers;

        // The position values are kept as they are (Unity would keep the world position instead).
        public void SetParent(Transform parent)
        {
            if (ReferenceEquals(parent, parentT)) return;
            bool was = gameObject.activeInHierarchy;
            parentT?.children.Remove(this);
            parentT = parent;
            if (parent != null)
            {
                parent.children.Add(this);
                EngineHost.SetScene(gameObject, parent.gameObject.SceneName);
            }
            EngineHost.ActiveChanged(gameObject, was);
        }
    }

    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }

        public Vector2 anchoredPosition { get; set; }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        internal void CopyFrom(RectTransform o)
        {
            localPosition = o.localPosition;
            localScale = o.localScale;
            eulerAngles = o.eulerAngles;
            anchoredPosition = o.anchoredPosition;
            anchorMin = o.anchorMin;
            anchorMax = o.anchorMax;
            pivot = o.pivot;
            sizeDelta = o.sizeDelta;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int frame;
        internal double resumeAt;

        internal Coroutine() { }
    }
}
