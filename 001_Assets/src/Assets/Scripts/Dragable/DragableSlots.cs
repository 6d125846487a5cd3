/*
 * Holds at most one Dragable and reports to its listener whether that item's value matches
 * slotValue; picking the item up again frees the slot.
 */
using UnityEngine;

public class DragableSlots : MonoBehaviour
{
    public delegate void ValidityEvent(int index, bool validity);

    [SerializeField]
    public int slotValue;

    public Dragable currentItem;
    public ValidityEvent OnValidityUpdated;

    private void Start()
    {
      OnValidityUpdated?.Invoke(slotValue, false);
    }

    public void recieveDragable(Dragable item)
    {
        if(currentItem ==null) 
        {
            // Subscribing to OnRemoved lets a later drag of this item call releaseDragable; an
            // occupied slot ignores new drops.
            item.OnRemoved+=releaseDragable;
            currentItem = item;

            OnValidityUpdated?.Invoke(slotValue, slotValue == item.GetValue());

            item.MoveTo(transform.position);
        }
    }

    public void releaseDragable()
    {
        OnValidityUpdated?.Invoke(slotValue, false);
        currentItem.OnRemoved-=releaseDragable;
        currentItem = null;
    }
}
