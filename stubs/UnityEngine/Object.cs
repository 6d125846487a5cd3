// Stand-in for the Unity engine: objects, components and their lifecycle, written for this project's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // A ScriptableObject or other plain Object fails the cast to GameObject here, whereas
            // Unity's Instantiate clones any Object.
            GameObject source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var copies = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, parent, copies);
            copy.name = source.name + "(Clone)";
            foreach (var pair in copies.Where(p => p.Key is Component))
            {
                foreach (FieldInfo field in Engine.SerializedFields(pair.Key.GetType()))
                {
                    object value = field.GetValue(pair.Key);
                    field.SetValue(pair.Value, value is Object o && copies.ContainsKey(o) ? copies[o] : value);
                }
            }
            Engine.Wake(copy);
            return (T)copies[original];
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(source.name);
            copy.activeSelf = source.activeSelf;
            copies[source] = copy;
            if (source.transform is RectTransform)
            {
                copy.Add(typeof(RectTransform), false);
            }
            copies[source.transform] = copy.transform;
            copy.transform.SetParent(parent, false);
            foreach (Component component in source.components.Skip(1))
            {
                copies[component] = copy.Add(component.GetType(), false);
            }
            foreach (Transform child in source.transform.children)
            {
                Copy(child.gameObject, copy.transform, copies);
            }
            return copy;
        }

        public static void Destroy(Object obj)
        {
            Engine.toDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        /// <summary>
        /// Any object gets the flag here, whereas Unity applies DontDestroyOnLoad only to root
        /// GameObjects or their components and warns for others.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((target as Component)?.gameObject ?? (GameObject)target).keptOnLoad = true;
        }

        static bool IsNull(Object o)
        {
            return o is null || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a, b) || (IsNull(a) && IsNull(b));
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns the bare name, whereas Unity's ToString appends the type in parentheses.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }

    public class ScriptableObject : Object
    {
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        internal bool asset;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Add(typeof(Transform), false);
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        [Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
        public bool active
        {
            get => activeInHierarchy;
            set => SetActive(value);
        }

        /// <summary>
        /// Making an object inactive calls no OnDisable here, whereas Unity calls OnDisable on its
        /// enabled behaviours.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy)
            {
                Engine.Wake(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = Add(type, true);
            Engine.Wake(component);
            return component;
        }

        internal Component Add(Type type, bool required)
        {
            if (required)
            {
                foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true))
                {
                    if (GetComponent(require.type) == null)
                    {
                        AddComponent(require.type);
                    }
                }
            }
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            if (component is Transform t && components.Count > 0)
            {
                // a RectTransform takes the place of the plain Transform, as in Unity
                Transform old = transform;
                t.localPosition = old.localPosition;
                t.parent = old.parent;
                t.children.AddRange(old.children);
                t.children.ForEach(child => child.parent = t);
                if (t.parent != null)
                {
                    t.parent.children[t.parent.children.IndexOf(old)] = t;
                }
                components[0] = t;
                return t;
            }
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            if (activeInHierarchy)
            {
                found.AddRange(components.Where(c => !c.destroyed).OfType<T>());
                foreach (Transform child in transform.children)
                {
                    found.AddRange(child.gameObject.GetComponentsInChildren<T>());
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Returns whether any method was found and stays silent otherwise; Unity's SendMessage
        /// returns void and by default logs an error when nothing receives the message.
        /// </summary>
        public bool SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (Component component in components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.Name == methodName && m.GetParameters().Length == (value == null ? 0 : 1))
                    .OrderBy(m => value == null || m.GetParameters()[0].ParameterType == value.GetType() ? 0 : 1)
                    .FirstOrDefault(m => value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)
                        || (value is IConvertible && !(value is string) && m.GetParameters()[0].ParameterType.IsPrimitive));
                if (method != null)
                {
                    object[] args = value == null ? null : new[] { Convert.ChangeType(value, method.GetParameters()[0].ParameterType) };
                    method.Invoke(component, args);
                    received = true;
                }
            }
            return received;
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            // Setting false calls no OnDisable here, unlike Unity, which calls it when an enabled
            // behaviour on an active object is disabled.
            set
            {
                bool was = isEnabled;
                isEnabled = value;
                if (!was && value && awoken && gameObject.activeInHierarchy)
                {
                    Engine.Call(this, "OnEnable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }

        public void StopAllCoroutines()
        {
            Engine.coroutines.Where(c => c.owner == this).ToList().ForEach(StopCoroutine);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int resumeFrame;
        internal float resumeTime;

        internal void Advance()
        {
            try
            {
                done = done || !routine.MoveNext();
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogError(e);
            }
            resumeFrame = Time.frameCount + 1;
            resumeTime = Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0f);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;

        public Transform parent { get; internal set; }
        public int childCount => children.Count;

        /// <summary>
        /// Only sums parent positions; Unity's world position also applies each parent's rotation
        /// and scale.
        /// </summary>
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void Translate(float x, float y, float z)
        {
            localPosition += new Vector3(x, y, z);
        }

        public void Translate(Vector3 translation)
        {
            localPosition += translation;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header argument is dropped, while Unity keeps it in a public header field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }
}
