// Stand-in for the Unity engine: UnityEvents and the event system with its pointer, written for this project's scripts.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [System.Serializable]
    public class UnityEvent
    {
        /// <summary>
        /// Holds only listeners added in code. Unity's UnityEvent also runs calls set in the
        /// inspector and has RemoveListener, and this stub has neither.
        /// </summary>
        UnityAction calls;

        public void AddListener(UnityAction call)
        {
            calls += call;
        }

        public void Invoke()
        {
            calls?.Invoke();
        }
    }

    [System.Serializable]
    public class UnityEvent<T0>
    {
        UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call)
        {
            calls += call;
        }

        public void Invoke(T0 arg0)
        {
            calls?.Invoke(arg0);
        }
    }

    [System.Serializable]
    public class UnityEvent<T0, T1>
    {
        UnityAction<T0, T1> calls;

        public void AddListener(UnityAction<T0, T1> call)
        {
            calls += call;
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            calls?.Invoke(arg0, arg1);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IDropHandler : IEventSystemHandler
    {
        void OnDrop(PointerEventData eventData);
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system passed in is dropped here; Unity's BaseEventData keeps it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public GameObject pointerDrag;
        internal GameObject pointerPress;
        internal GameObject hovered;
        internal bool pressed;
        internal bool dragging;
        internal bool eligibleForClick;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventTrigger : MonoBehaviour
    {
        [System.Serializable]
        public class TriggerEvent : Events.UnityEvent<BaseEventData>
        {
        }
    }

    /// <summary>The event system and its input module: raycasts, and the pointer that the start moves, presses and releases.</summary>
    public class EventSystem
    {
        public static EventSystem current { get; internal set; } = new EventSystem();

        readonly PointerEventData pointer = new PointerEventData(null);

        /// <summary>
        /// Unlike Unity's raycasters, this tests every enabled Graphic's box of sizeDelta around
        /// its position, with no cameras, canvases, pivots, scale or raycastTarget. Later objects
        /// in hierarchy order come first.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var drawn = new List<GameObject>();
            foreach (GameObject root in Engine.objects.Where(o => o.transform.parent == null))
            {
                Collect(root, eventData, drawn);
            }
            drawn.Reverse();
            raycastResults.AddRange(drawn.Select(o => new RaycastResult { gameObject = o }));
        }

        static void Collect(GameObject go, PointerEventData eventData, List<GameObject> drawn)
        {
            CanvasGroup group = go.GetComponent<CanvasGroup>();
            // The object being dragged is left out of its own raycast here; Unity does not exclude
            // it.
            if (!go.activeSelf || go == eventData.pointerDrag || (group != null && !group.blocksRaycasts))
            {
                return;
            }
            Graphic graphic = go.GetComponent<Graphic>();
            if (graphic != null && graphic.enabled && go.transform is RectTransform rect
                && System.Math.Abs(eventData.position.x - rect.position.x) <= rect.sizeDelta.x / 2
                && System.Math.Abs(eventData.position.y - rect.position.y) <= rect.sizeDelta.y / 2)
            {
                drawn.Add(go);
            }
            foreach (Transform child in go.transform.children)
            {
                Collect(child.gameObject, eventData, drawn);
            }
        }

        GameObject Hit()
        {
            var results = new List<RaycastResult>();
            RaycastAll(pointer, results);
            return results.FirstOrDefault().gameObject;
        }

        static GameObject Handler<T>(GameObject go)
        {
            for (Transform t = go?.transform; t != null; t = t.parent)
            {
                if (t.gameObject.components.Any(c => c is T && c is Behaviour b && b.enabled))
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        static void Execute<T>(GameObject go, System.Action<T> call)
        {
            if (go != null && go.activeInHierarchy)
            {
                foreach (T handler in go.components.Where(c => c is Behaviour b && b.enabled && !c.destroyed).OfType<T>().ToList())
                {
                    call(handler);
                }
            }
        }

        /// <summary>What is under the pointer, as the input module checks it every frame: exit from the old, enter to the new.</summary>
        internal void Hover()
        {
            GameObject hit = Hit();
            if (hit != pointer.hovered)
            {
                Execute<IPointerExitHandler>(Handler<IPointerExitHandler>(pointer.hovered), h => h.OnPointerExit(pointer));
                pointer.hovered = hit;
                Execute<IPointerEnterHandler>(Handler<IPointerEnterHandler>(hit), h => h.OnPointerEnter(pointer));
            }
        }

        /// <summary>The pointer moves: enter and exit, and begin drag and drag while pressed.</summary>
        public void MovePointer(Vector2 position)
        {
            if (pointer.pressed && pointer.pointerDrag != null && !pointer.dragging)
            {
                pointer.dragging = true;
                pointer.eligibleForClick = false;
                Execute<IBeginDragHandler>(pointer.pointerDrag, h => h.OnBeginDrag(pointer));
            }
            pointer.position = position;
            Input.mousePosition = position;
            Hover();
            if (pointer.dragging)
            {
                Execute<IDragHandler>(pointer.pointerDrag, h => h.OnDrag(pointer));
            }
        }

        public void PressPointer()
        {
            GameObject hit = Hit();
            pointer.pressed = true;
            pointer.eligibleForClick = true;
            pointer.pointerPress = Handler<IPointerClickHandler>(hit);
            pointer.pointerDrag = Handler<IDragHandler>(hit);
        }

        public void ReleasePointer()
        {
            GameObject hit = Hit();
            if (pointer.eligibleForClick && pointer.pointerPress != null && Handler<IPointerClickHandler>(hit) == pointer.pointerPress)
            {
                Execute<IPointerClickHandler>(pointer.pointerPress, h => h.OnPointerClick(pointer));
            }
            if (pointer.dragging)
            {
                Execute<IDropHandler>(Handler<IDropHandler>(hit), h => h.OnDrop(pointer));
                Execute<IEndDragHandler>(pointer.pointerDrag, h => h.OnEndDrag(pointer));
            }
            pointer.pressed = false;
            pointer.dragging = false;
            pointer.pointerPress = null;
            pointer.pointerDrag = null;
        }
    }
}
