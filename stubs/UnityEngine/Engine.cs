// Stand-in for the Unity engine: the player loop, scenes and the engine's static services, written for this project's scripts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// What the Unity player does around the scripts: builds scenes, wakes components and runs frames.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> alive = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static int? sceneToLoad;
        static readonly List<Component> pending = new List<Component>();
        static int building;

        /// <summary>Runs build as a scene file is loaded: nothing comes alive until it is all built.</summary>
        public static void Build(Action build)
        {
            building++;
            try
            {
                build();
            }
            finally
            {
                building--;
            }
            if (building == 0)
            {
                List<Component> built = pending.ToList();
                pending.Clear();
                built.ForEach(Wake);
            }
        }

        public static void RegisterScene(int index, Action build)
        {
            scenes[index] = build;
        }

        public static GameObject Find(string name)
        {
            return objects.FirstOrDefault(o => o.name == name);
        }

        /// <summary>Destroys every object, kept ones too, and forgets time, input and pointer: a new start.</summary>
        public static void Reset()
        {
            objects.ToList().ForEach(DestroyNow);
            alive.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            sceneToLoad = null;
            Time.time = 0;
            Time.frameCount = 0;
            Input.axes.Clear();
            Application.quitCalled = false;
            Cursor.lockState = CursorLockMode.None;
            EventSystems.EventSystem.current = new EventSystems.EventSystem();
        }

        /// <summary>One frame of deltaTime seconds.</summary>
        public static void Step(float deltaTime)
        {
            if (sceneToLoad is int index)
            {
                sceneToLoad = null;
                objects.Where(o => !o.keptOnLoad && o.transform.parent == null).ToList().ForEach(DestroyNow);
                Build(scenes[index]);
            }
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            EventSystems.EventSystem.current.Hover();
            foreach (Behaviour b in Behaviours())
            {
                if (!b.started && IsRunning(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (Behaviour b in Behaviours())
            {
                if (b.started && IsRunning(b))
                {
                    Call(b, "Update");
                }
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.done && !c.owner.destroyed && c.owner.gameObject.activeInHierarchy && Time.frameCount >= c.resumeFrame && Time.time >= c.resumeTime)
                {
                    c.Advance();
                }
            }
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            foreach (Behaviour b in Behaviours())
            {
                if (b.started && IsRunning(b))
                {
                    Call(b, "LateUpdate");
                }
            }
            List<Object> destroying = toDestroy.ToList();
            toDestroy.Clear();
            destroying.ForEach(DestroyNow);
            alive.RemoveAll(c => c.destroyed);
        }

        static List<Behaviour> Behaviours()
        {
            return alive.OfType<Behaviour>().ToList();
        }

        static bool IsRunning(Behaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        internal static void DestroyNow(Object obj)
        {
            // Destroying a Transform is skipped silently here; Unity refuses it with an error.
            if (obj is null || obj.destroyed || obj is Transform)
            {
                return;
            }
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                go.transform.children.ToList().ForEach(child => DestroyNow(child.gameObject));
                go.transform.SetParent(null);
                go.components.ForEach(c => c.destroyed = true);
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
            }
        }

        internal static void Wake(GameObject go)
        {
            foreach (Component c in go.components.ToList())
            {
                if (building > 0 || !c.awoken)
                {
                    Wake(c);
                }
                else if (c is Behaviour b && b.enabled && go.activeInHierarchy)
                {
                    Call(b, "OnEnable");
                }
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    Wake(child.gameObject);
                }
            }
        }

        internal static void Wake(Component c)
        {
            if (building > 0)
            {
                pending.Add(c);
                return;
            }
            if (c.awoken || c.destroyed || c.gameObject.asset || !c.gameObject.activeInHierarchy)
            {
                return;
            }
            c.awoken = true;
            alive.Add(c);
            foreach (FieldInfo field in SerializedFields(c.GetType()).Where(f => f.GetValue(c) == null))
            {
                Type type = field.FieldType;
                if (type.IsArray)
                {
                    field.SetValue(c, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (type == typeof(string))
                {
                    field.SetValue(c, "");
                }
                else if ((type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    || (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type)))
                {
                    field.SetValue(c, Activator.CreateInstance(type));
                }
            }
            Call(c, "Awake");
            if (c is Behaviour b && b.enabled && !c.destroyed)
            {
                Call(c, "OnEnable");
            }
        }

        /// <summary>The fields Unity's serializer keeps: public ones and [SerializeField] ones, below the engine's own classes.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (; type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic && !field.IsInitOnly) || field.IsDefined(typeof(SerializeField)))
                    {
                        yield return field;
                    }
                }
            }
        }

        internal static void Call(Component c, string message)
        {
            for (Type type = c.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method != null)
                {
                    try
                    {
                        method.Invoke(c, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogError(e.InnerException);
                    }
                    return;
                }
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// An axis never set gives 0 here. Unity throws an ArgumentException for an axis that is
        /// not set up in its Input Manager.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        /// <summary>Stand-in for the input device: the start sets an axis.</summary>
        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined,
    }

    public static class Cursor
    {
        /// <summary>
        /// Only stored here. In Unity, setting it also locks or confines the system cursor.
        /// </summary>
        public static CursorLockMode lockState { get; set; }
    }

    public static class Application
    {
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>Stand-in: whether the game has asked to quit, for the start to see.</summary>
        public static bool quitCalled { get; internal set; }

        /// <summary>
        /// Unlike Unity, this logs the call and only sets quitCalled. Nothing stops until Player's
        /// loop reads the flag.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            quitCalled = true;
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            // System.Text.Json with IncludeFields fills public fields and public properties only,
            // so private [SerializeField] fields keep their defaults. Unity's JsonUtility fills
            // those fields and ignores properties.
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return assets.TryGetValue(path, out Object asset) ? asset as T : null;
        }

        /// <summary>Stand-in for the project's Resources folders: the start registers an asset under its path. A GameObject becomes a prefab.</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go)
            {
                foreach (Transform t in go.GetComponentsInChildren<Transform>())
                {
                    t.gameObject.asset = true;
                    Engine.objects.Remove(t.gameObject);
                }
            }
            assets[path] = asset;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            // As in Unity, the load waits for the next frame. An index that was never registered
            // throws KeyNotFoundException at that Step here, where Unity logs an error.
            Engine.sceneToLoad = sceneBuildIndex;
        }
    }
}
