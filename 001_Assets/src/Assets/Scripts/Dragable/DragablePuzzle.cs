/*
 * Tracks which slots hold their matching item and fires OnSuccess once all of them do, then
 * disables the components of the placed items.
 */
using UnityEngine;
using UnityEngine.Events;

public class DragablePuzzle : MonoBehaviour
{
    [SerializeField]
    DragableSlots[] Slots;

    bool[] SlotsValidity;

    [SerializeField]
    UnityEvent OnSuccess;

    private void Awake()
    {
        SlotsValidity = new bool[Slots.Length];

        for(int i = 0; i < Slots.Length; i++)
        {
            // Each slot's expected value becomes its array index, so the Dragable with value 2 is
            // correct only in Slots[2].
            Slots[i].slotValue = i;
            SlotsValidity[i] = false;

            Slots[i].OnValidityUpdated+= UpdateValidity;
        }
    }

    public void UpdateValidity(int index, bool value)
    {
        SlotsValidity[index] = value;

        bool succes = true;

        for(int i = 0; i < Slots.Length; i++)
        {
            succes &= SlotsValidity[i];
        }

        if(succes)
        {
            OnSuccess?.Invoke();
            Debug.Log("succes");

            for (int i = 0; i < Slots.Length; i++)
            {
                Slots[i].currentItem.enabled = false;
            }
        }
    }
}
