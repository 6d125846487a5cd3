/*
 * Drags a UI element with the pointer and, on release, hands it to the first DragableSlots found
 * under the pointer. Beginning a drag fires OnRemoved, so a slot that holds the item can let it
 * go.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Dragable : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public delegate void RemoveEvent();

    static float moveDuration = 0.5f;

    [SerializeField]
    int value;

    Vector3 Offset = Vector3.zero;

    public RemoveEvent OnRemoved;

    /// <summary>
    /// When false, all three drag handlers do nothing.
    /// </summary>
    public bool enable = true;

    public int GetValue()
    {
        return value;
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
      if(enable) 
      {
        // Storing the pointer offset keeps the element from jumping onto the cursor when the drag
        // starts.
        Offset = Input.mousePosition - transform.position;
        OnRemoved?.Invoke();
      }
    }

    public void OnDrag(PointerEventData eventData)
    {
      if(enable) 
      {
        transform.position = Input.mousePosition - Offset;
      }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
      if(enable) 
      {
        DragableSlots slot = null;

        transform.position = Input.mousePosition - Offset;

        List<RaycastResult> hitresult = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, hitresult);

        foreach (RaycastResult result in hitresult)
        {
            slot = result.gameObject.GetComponent<DragableSlots>();

            if (slot != null)
            {
                // Only the first slot in the raycast results gets the item; if no slot is hit, the
                // element stays where it was dropped.
                slot.recieveDragable(this);
                return;
            }
        }
      }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void MoveTo(Vector3 target)
    {
        StartCoroutine(MoveAnimation(target));
    }

    /// <summary>
    /// Lerps from the current position each frame, so the motion eases out, then snaps to target
    /// once moveDuration has elapsed.
    /// </summary>
    IEnumerator MoveAnimation(Vector3 target)
    {
        float t = 0.0f;

        while(t<moveDuration)
        {
            transform.position = Vector3.Lerp(transform.position, target, t/moveDuration);
            t+= Time.deltaTime;
            yield return null;
        }

        transform.position = target;
        yield return null;
    }
}
