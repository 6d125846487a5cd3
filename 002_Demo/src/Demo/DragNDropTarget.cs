/*
 * Receives UI drops of DragNDroppable objects and raises DragNDropEvent with the old and new
 * targets. It then claims the dropped object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Poultry
{
    public class DragNDropTarget : MonoBehaviour, IDropHandler
    {
        public delegate void DragNDropHandler(DragNDroppable dropped, DragNDropTarget source, DragNDropTarget destination);
        public event DragNDropHandler DragNDropEvent;

        private void Start()
        {
            // Items that start under this target count as already placed here. Their first drag
            // can then report this target as the source.
            DragNDroppable[] children = GetComponentsInChildren<DragNDroppable>();
            foreach(var child in children)
            {
                child.CurrentTarget = this;
            }
        }

        public void OnDrop(PointerEventData eventData)
        {
            if(eventData is null || eventData.pointerDrag == null)
                return;

            DragNDroppable moving = eventData.pointerDrag.GetComponent<DragNDroppable>();

            if(moving != null)
            {
                // Raised before the reassignment, so handlers can read the previous target. It is
                // null if the item was never placed.
                DragNDropEvent?.Invoke(moving, moving.CurrentTarget, this);

                moving.CurrentTarget = this;
            }
        }
    }
}
