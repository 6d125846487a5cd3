/*
 * Creates or attaches a MonoBehaviour and calls its InitScript at once, passing zero to three
 * arguments, so the component is set up in the same call that makes it. The four Spawn classes do
 * the same work and differ only in how many values they pass on. AsObject builds a new named
 * GameObject. AsPrefab and AsChildPrefab clone a prefab, optionally under a parent, and hand the
 * clone to AsComponent, which adds a fresh component. The Unique variants reuse a component that
 * already exists before adding one. For an active object, Unity runs Awake inside AddComponent, so
 * InitScript runs after Awake and before Start.
 */
using UnityEngine;

namespace Poultry
{
    /// <summary>
    /// Implemented by any component that Spawn&lt;T&gt; builds; its InitScript takes the place of
    /// constructor arguments, which MonoBehaviours cannot receive.
    /// </summary>
    public interface IInitializable
    {
        void InitScript();
    }

    /// <summary>
    /// Same contract with one value; A, B and C fix the types of the values each Spawn class
    /// forwards.
    /// </summary>
    public interface IInitializable<A>
    {
        void InitScript(A param_A);
    }

    public interface IInitializable<A, B>
    {
        void InitScript(A param_A, B param_B);
    }

    public interface IInitializable<A, B, C>
    {
        void InitScript(A param_A, B param_B, C param_C);
    }

    /// <summary>
    /// Factory for components that need no arguments; every method returns the component on which
    /// InitScript has just been called.
    /// </summary>
    public static class Spawn<T>
    where T : MonoBehaviour, IInitializable
    {
        public static T AsObject(string objectName)
        {
            // The new GameObject is placed at the scene root with a default transform.
            T o = new GameObject(objectName).AddComponent<T>();

            o.InitScript();

            return o;
        }

        public static T AsPrefab(GameObject prefab)
        {
            // The clone keeps every component of the prefab, yet AsComponent still adds another T,
            // so a prefab that already carries T ends up with two.
            GameObject clone = Object.Instantiate(prefab);

            return AsComponent(clone);
        }

        public static T AsChildPrefab(GameObject prefab, Transform parent)
        {
            // Instantiate with a parent keeps the prefab's local position, rotation and scale
            // relative to that parent.
            GameObject clone = Object.Instantiate(prefab, parent);

            return AsComponent(clone);
        }

        public static T UniqueAsPrefab(GameObject prefab)
        {
            // will fail if more than one (to remain) of the type is in the prefab
            GameObject clone = Object.Instantiate(prefab);
            // Unlike AsPrefab, a T already on the clone's root is reused, but a T on its children
            // is not found and a new one is added to the root.
            return UniqueAsComponent(clone);
        }

        public static T UniqueAsChildPrefab(GameObject prefab, Transform parent)
        {
            // will fail if more than one (to remain) of the type is in the prefab
            T scr = parent.GetComponentInChildren<T>();

            // The first search covers the parent itself and its active descendants; when it finds
            // a T, no prefab is cloned and that T is initialized again.
            if(scr == null)
            {
                GameObject clone = Object.Instantiate(prefab, parent);
                // The search runs again from the parent rather than from the clone, so it can
                // return a T that the clone brought with it.
                scr = parent.GetComponentInChildren<T>();

                if(scr == null)
                {
                    // The clone has no T, so one is added to the clone's root; AsComponent already
                    // calls InitScript, so returning here avoids a second call.
                    return Spawn<T>.AsComponent(clone);
                }
            }

            // Covers both an existing T and one that came with the clone; each such call repeats
            // the initialization on that instance.
            scr.InitScript();
            return scr;
        }

        public static T AsComponent(GameObject gameObject)
        {
            // Always adds a new T, even when the object already has one.
            T o = gameObject.AddComponent<T>();
            o.InitScript();

            return o;
        }

        public static T UniqueAsComponent(GameObject gameObject)
        {
            // Only the given object is searched, not its children; an existing T is initialized
            // again instead of being duplicated.
            T o = gameObject.GetComponent<T>();
            if(o == null)
            {
                o = gameObject.AddComponent<T>();
            }
            o.InitScript();

            return o;
        }
    }
    /// <summary>
    /// Mirrors Spawn&lt;T&gt; step for step, passing param_A to every InitScript call.
    /// </summary>
    public static class Spawn<T, A>
    where T : MonoBehaviour, IInitializable<A>
    {
        public static T AsObject(A param_A, string objectName)
        {
            T o = new GameObject(objectName).AddComponent<T>();

            o.InitScript(param_A);

            return o;
        }

        public static T AsPrefab(A param_A, GameObject prefab)
        {
            GameObject clone = Object.Instantiate(prefab);

            return AsComponent(param_A, clone);
        }

        public static T AsChildPrefab(A param_A, GameObject prefab, Transform parent)
        {
            GameObject clone = Object.Instantiate(prefab, parent);

            return AsComponent(param_A, clone);
        }

        public static T UniqueAsPrefab(A param_A, GameObject prefab)
        {
            // will fail if more than one (to remain) of the type is in the prefab
            GameObject clone = Object.Instantiate(prefab);
            return UniqueAsComponent(param_A, clone);
        }

        public static T UniqueAsChildPrefab(A param_A, GameObject prefab, Transform parent)
        {
            // will fail if more than one (to remain) of the type is in the prefab
            T scr = parent.GetComponentInChildren<T>();

            if(scr == null)
            {
                GameObject clone = Object.Instantiate(prefab, parent);
                scr = parent.GetComponentInChildren<T>();

                if(scr == null)
                {
                    // Passes param_A to the added component, so it gets the same value as a T
                    // found by the search.
                    return Spawn<T, A>.AsComponent(param_A, clone);
                }
            }

            scr.InitScript(param_A);
            return scr;
        }

        public static T AsComponent(A param_A, GameObject gameObject)
        {
            T o = gameObject.AddComponent<T>();
            o.InitScript(param_A);

            return o;
        }

        public static T UniqueAsComponent(A param_A, GameObject gameObject)
        {
            T o = gameObject.GetComponent<T>();
            if(o == null)
            {
                o = gameObject.AddComponent<T>();
            }
            o.InitScript(param_A);

            return o;
        }
    }
    /// <summary>
    /// Mirrors Spawn&lt;T&gt; with two values, passed in the order param_A, param_B.
    /// </summary>
    public static class Spawn<T, A, B>
    where T : MonoBehaviour, IInitializable<A, B>
    {
        public static T AsObject(A param_A, B param_B, string objectName)
        {
            T o = new GameObject(objectName).AddComponent<T>();

            o.InitScript(param_A, param_B);

            return o;
        }

        public static T AsPrefab(A param_A, B param_B, GameObject prefab)
        {
            GameObject clone = Object.Instantiate(prefab);

            return AsComponent(param_A, param_B, clone);
        }

        public static T AsChildPrefab(A param_A, B param_B, GameObject prefab, Transform parent)
        {
            GameObject clone = Object.Instantiate(prefab, parent);

            return AsComponent(param_A, param_B, clone);
        }

        public static T UniqueAsPrefab(A param_A, B param_B, GameObject prefab)
        {
            // will fail if more than one (to remain) of the type is in the prefab
            GameObject clone = Object.Instantiate(prefab);
            return UniqueAsComponent(param_A, param_B, clone);
        }

        public static T UniqueAsChildPrefab(A param_A, B param_B, GameObject prefab, Transform parent)
        {
            // will fail if more than one (to remain) of the type is in the prefab
            T scr = parent.GetComponentInChildren<T>();

            if(scr == null)
            {
                GameObject clone = Object.Instantiate(prefab, parent);
                scr = parent.GetComponentInChildren<T>();

                if(scr == null)
                {
                    return Spawn<T, A, B>.AsComponent(param_A, param_B, clone);
                }
            }

            scr.InitScript(param_A, param_B);
            return scr;
        }

        public static T AsComponent(A param_A, B param_B, GameObject gameObject)
        {
            T o = gameObject.AddComponent<T>();
            o.InitScript(param_A, param_B);

            return o;
        }

        public static T UniqueAsComponent(A param_A, B param_B, GameObject gameObject)
        {
            T o = gameObject.GetComponent<T>();
            if(o == null)
            {
                o = gameObject.AddComponent<T>();
            }
            o.InitScript(param_A, param_B);

            return o;
        }
    }
    /// <summary>
    /// Mirrors Spawn&lt;T&gt; with three values, passed in the order param_A, param_B, param_C.
    /// </summary>
    public static class Spawn<T, A, B, C>
    where T : MonoBehaviour, IInitializable<A, B, C>
    {
        public static T AsObject(A param_A, B param_B, C param_C, string objectName)
        {
            T o = new GameObject(objectName).AddComponent<T>();

            o.InitScript(param_A, param_B, param_C);

            return o;
        }

        public static T AsPrefab(A param_A, B param_B, C param_C, GameObject prefab)
        {
            GameObject clone = Object.Instantiate(prefab);

            return AsComponent(param_A, param_B, param_C, clone);
        }

        public static T AsChildPrefab(A param_A, B param_B, C param_C, GameObject prefab, Transform parent)
        {
            GameObject clone = Object.Instantiate(prefab, parent);

            return AsComponent(param_A, param_B, param_C, clone);
        }

        public static T UniqueAsPrefab(A param_A, B param_B, C param_C, GameObject prefab)
        {
            // will fail if more than one (to remain) of the type is in the prefab
            GameObject clone = Object.Instantiate(prefab);
            return UniqueAsComponent(param_A, param_B, param_C, clone);
        }

        public static T UniqueAsChildPrefab(A param_A, B param_B, C param_C, GameObject prefab, Transform parent)
        {
            // will fail if more than one (to remain) of the type is in the prefab
            T scr = parent.GetComponentInChildren<T>();

            if(scr == null)
            {
                GameObject clone = Object.Instantiate(prefab, parent);
                scr = parent.GetComponentInChildren<T>();

                if(scr == null)
                {
                    return Spawn<T, A, B, C>.AsComponent(param_A, param_B, param_C, clone);
                }
            }

            scr.InitScript(param_A, param_B, param_C);
            return scr;
        }

        public static T AsComponent(A param_A, B param_B, C param_C, GameObject gameObject)
        {
            T o = gameObject.AddComponent<T>();
            o.InitScript(param_A, param_B, param_C);

            return o;
        }

        public static T UniqueAsComponent(A param_A, B param_B, C param_C, GameObject gameObject)
        {
            T o = gameObject.GetComponent<T>();
            if(o == null)
            {
                o = gameObject.AddComponent<T>();
            }
            o.InitScript(param_A, param_B, param_C);

            return o;
        }
    }
}
