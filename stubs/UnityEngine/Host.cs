// Stand-in for the Unity engine: the host's own part, not Unity API. It holds the one scene and does
// what Unity's player loop does for it: Awake, OnEnable, Start, Update and OnDisable, coroutines,
// Invoke timers, audio clocks; and it sets serialized fields by name, as a scene file does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Host
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> s_invokes = new List<Invocation>();
        private static int s_frame;

        /// <summary>
        /// Plays one frame: Start, Update, the Invokes that are due, one step of each coroutine
        /// started before this frame, then the audio sources' clocks.
        /// </summary>
        public static void PlayFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            s_frame++;
            foreach (MonoBehaviour behaviour in Running())
            {
                if (behaviour.m_started || !behaviour.m_onEnabled) continue;
                behaviour.m_started = true;
                if (Call(behaviour, "Start") is IEnumerator routine) behaviour.StartCoroutine(routine);
            }
            foreach (MonoBehaviour behaviour in Running())
                if (behaviour.m_started && behaviour.m_onEnabled) Call(behaviour, "Update");
            foreach (Invocation invocation in s_invokes.ToArray())
                if (invocation.due <= Time.time && invocation.owner.gameObject.activeInHierarchy && s_invokes.Remove(invocation))
                    Call(invocation.owner, invocation.method);
            foreach (Coroutine coroutine in s_coroutines.ToArray())
                if (coroutine.frame < s_frame && s_coroutines.Contains(coroutine) && !coroutine.routine.MoveNext())
                    s_coroutines.Remove(coroutine);
            foreach (GameObject gameObject in s_objects.Where(o => o.activeInHierarchy).ToArray())
                foreach (AudioSource source in gameObject.GetComponents<AudioSource>())
                    if (source.enabled) source.Advance(deltaTime);
        }

        /// <summary>Empties the scene: every object is deactivated, then destroyed; time goes back to 0.</summary>
        public static void ClearScene()
        {
            foreach (GameObject root in s_objects.Where(o => o.transform.parent == null).ToArray())
                root.SetActive(false);
            foreach (GameObject gameObject in s_objects)
            {
                gameObject.m_destroyed = true;
                foreach (Component component in gameObject.m_components) component.m_destroyed = true;
            }
            s_objects.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            Time.time = 0f;
            Time.deltaTime = 0f;
        }

        /// <summary>Sets a serialized field by name, private ones and those of base classes too.</summary>
        public static void SetField(object target, string field, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, Members);
                if (info == null) continue;
                info.SetValue(target, value);
                return;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        private static MonoBehaviour[] Running()
        {
            return s_objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>()).ToArray();
        }

        /// <summary>Calls a lifecycle method or an Invoke target by name, private ones too; overrides win.</summary>
        internal static object Call(MonoBehaviour behaviour, string method)
        {
            for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo info = type.GetMethod(method, Members, null, Type.EmptyTypes, null);
                if (info == null) continue;
                try { return info.Invoke(behaviour, null); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
            return null;
        }

        /// <summary>Awake once the object is first active, then OnEnable or OnDisable as its state changes.</summary>
        internal static void Sync(MonoBehaviour behaviour)
        {
            if (behaviour.m_destroyed) return;
            if (!behaviour.m_awake && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.m_awake = true;
                Call(behaviour, "Awake");
            }
            bool on = behaviour.m_awake && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
            if (on == behaviour.m_onEnabled) return;
            behaviour.m_onEnabled = on;
            Call(behaviour, on ? "OnEnable" : "OnDisable");
        }

        internal static void Refresh(GameObject gameObject)
        {
            foreach (GameObject member in Tree(gameObject).ToArray())
                foreach (MonoBehaviour behaviour in member.GetComponents<MonoBehaviour>())
                {
                    Sync(behaviour);
                    if (!member.activeInHierarchy) behaviour.StopAllCoroutines();
                }
        }

        internal static IEnumerable<GameObject> Tree(GameObject gameObject)
        {
            yield return gameObject;
            for (int i = 0; i < gameObject.transform.childCount; i++)
                foreach (GameObject descendant in Tree(gameObject.transform.GetChild(i).gameObject))
                    yield return descendant;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine, frame = s_frame };
            s_coroutines.Add(coroutine);
            if (!routine.MoveNext()) s_coroutines.Remove(coroutine);
            return coroutine;
        }

        /// <summary>
        /// Instantiate: copies the hierarchy with its components and their serialized fields, with
        /// references into the hierarchy pointed at the copies. The copy keeps the original's activeSelf.
        /// </summary>
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, parent, copies);
            foreach (KeyValuePair<Object, Object> pair in copies)
                if (pair.Key is Component component && !(component is Transform))
                    CopyFields(component, (Component)pair.Value, copies);
            copy.SetActive(original.activeSelf);
            return copy;
        }

        private static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(original.name) { layer = original.layer };
            // The root stays asleep until every field is copied; below it activeSelf is copied as is.
            copy.m_activeSelf = copies.Count > 0 && original.activeSelf;
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.forward = original.transform.forward;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (Component component in original.m_components)
                if (!(component is Transform))
                    copies[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
            for (int i = 0; i < original.transform.childCount; i++)
                CopyTree(original.transform.GetChild(i).gameObject, copy.transform, copies);
            return copy;
        }

        private static void CopyFields(Component original, Component copy, Dictionary<Object, Object> copies)
        {
            if (original is Behaviour behaviour) ((Behaviour)copy).m_enabled = behaviour.m_enabled;
            for (Type type = original.GetType(); type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(Members))
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                        field.SetValue(copy, Remap(field.GetValue(original), copies));
        }

        private static object Remap(object value, Dictionary<Object, Object> copies)
        {
            Object copy;
            if (value is Object reference && copies.TryGetValue(reference, out copy)) return copy;
            if (!(value is Object[] array)) return value;
            Object[] result = (Object[])array.Clone();
            for (int i = 0; i < result.Length; i++)
                if (!ReferenceEquals(result[i], null) && copies.TryGetValue(result[i], out copy)) result[i] = copy;
            return result;
        }
    }
}
