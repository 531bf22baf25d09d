// Stand-in for the Unity engine, not Unity itself: objects, components and transforms, with only the
// members that the game, its example and its tests call. Host.cs runs their lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;

        public virtual string name { get; set; }

        /// <summary>False for null and for a destroyed object, as in Unity.</summary>
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.m_destroyed; }
        public static bool operator ==(Object a, Object b) { return a ? ReferenceEquals(a, b) : !b; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static GameObject Instantiate(GameObject original, Transform parent) { return Host.Copy(original, parent); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            Host.s_objects.Add(this);
        }

        public Transform transform { get; }
        public int layer { get; set; }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy { get { return m_activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            Host.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        private Component AddComponent(Type type)
        {
            // Only m_Type0 of each RequireComponent is honoured in this stub; Unity also adds the
            // second and third required types.
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!m_components.Any(required.m_Type0.IsInstanceOfType)) AddComponent(required.m_Type0);
            Component component = Attach((Component)Activator.CreateInstance(type));
            if (component is MonoBehaviour behaviour) Host.Sync(behaviour);
            return component;
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            m_components.Add(component);
            return component;
        }

        public T GetComponent<T>() { return m_components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return m_components.OfType<T>().ToArray(); }
        public T[] GetComponentsInChildren<T>() { return Host.Tree(this).SelectMany(o => o.GetComponents<T>()).ToArray(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; if (this is MonoBehaviour behaviour) Host.Sync(behaviour); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awake, m_onEnabled, m_started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { Host.s_coroutines.Remove(routine); }
        public void StopAllCoroutines() { Host.s_coroutines.RemoveAll(c => ReferenceEquals(c.owner, this)); }
        public void Invoke(string methodName, float time) { Host.s_invokes.Add(new Invocation { owner = this, method = methodName, due = Time.time + time }); }
        public void CancelInvoke() { Host.s_invokes.RemoveAll(i => ReferenceEquals(i.owner, this)); }
        public void CancelInvoke(string methodName) { Host.s_invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName); }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
    }

    internal sealed class Invocation
    {
        internal MonoBehaviour owner;
        internal string method;
        internal float due;
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// This stub only calls new T() and runs no Awake or OnEnable, unlike Unity, which calls
        /// both on the new instance and does not need the new() constraint.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    public class TextAsset : Object { }

    public class Transform : Component
    {
        private Transform m_parent;
        private readonly List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        /// <summary>There is no rotation here: forward is a direction of its own, (0, 0, 1) until set.</summary>
        public Vector3 forward { get; set; } = Vector3.forward;

        public Transform parent
        {
            get { return m_parent; }
            // Here localPosition is left as it was, so the world position moves with the new
            // parent; Unity's parent setter keeps the world position and changes the local one
            // instead.
            set
            {
                if (m_parent != null) m_parent.m_children.Remove(this);
                m_parent = value;
                if (value != null) value.m_children.Add(this);
            }
        }

        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index) { return m_children[index]; }
        public Vector3 lossyScale { get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); } }
        public Vector3 position { get { return parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition); } }
    }
}
