/*
 * Moves a UI object with the pointer. The object snaps back to its start position when a drag ends
 * and no target claimed it in that frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Poultry
{
    public class DragNDroppable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        Vector3 dragDelta;
        DragNDropTarget currentTarget;
        public DragNDropTarget CurrentTarget
        {
            get => currentTarget;
            set
            {
                currentTarget = value;
                hasANewTarget = true;
            }
        }
        public Vector3 PosBeforeDrag { get; private set; }

        bool hasBeenDragged;
        bool hasANewTarget;

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Keeps the offset between the object and the pointer so the object does not jump to
            // the cursor.
            dragDelta = transform.position - new Vector3(eventData.position.x, eventData.position.y);
            PosBeforeDrag = transform.position;
        }

        public void OnDrag(PointerEventData eventData)
        {
            transform.position = new Vector3(eventData.position.x, eventData.position.y) + dragDelta;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            hasBeenDragged = true;
        }

        /// <summary>
        /// The event system calls OnDrop and OnEndDrag during its own Update, so by LateUpdate both
        /// flags from the release frame are known. A target's OnDrop sets hasANewTarget through
        /// CurrentTarget and blocks the snap-back. Clearing both flags every frame stops an
        /// assignment in one frame from affecting a later drag.
        /// </summary>
        private void LateUpdate()
        {
            if(hasBeenDragged && !hasANewTarget)
            {
                transform.position = PosBeforeDrag;
            }

            hasBeenDragged = false;
            hasANewTarget = false;
        }
    }
}
