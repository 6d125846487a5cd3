/*
 * Lets the player drag a target RectTransform by this handle with the mouse. On release it
 * raycasts under the pointer and calls RecieveInventory on the first InventoryTarget hit. Whatever
 * was hit, it then animates the anchor back to the position recorded in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class InventoryHandle : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private Vector3 InitPos;

    [SerializeField]
    private RectTransform targetAnchor;
    static float moveDuration = 0.5f;

    Vector3 Offset = Vector3.zero;
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Keeps the grab point under the cursor, so the panel does not jump to centre itself on
        // the mouse.
        Offset = Input.mousePosition - targetAnchor.position;

    }

    public void OnDrag(PointerEventData eventData)
    {
        targetAnchor.position = Input.mousePosition - Offset;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        InventoryTarget target = null;

        targetAnchor.position = Input.mousePosition - Offset;
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, results);
        foreach (RaycastResult item in results)
        {
            target = item.gameObject.GetComponent<InventoryTarget>();
            if (target != null)
            {
                target.RecieveInventory();
                break;
            }
        }

        MoveTo(InitPos);
    }

    void Start()
    {
        InitPos = targetAnchor.position;
    }

    void Update()
    {

    }

    void MoveTo(Vector3 targetPosition)
    {
        StartCoroutine(MoveAnimation(targetPosition));
    }

    private IEnumerator MoveAnimation(Vector3 targetPosition)
    {
        float t = 0f;

        // Each frame lerps from the current position by the growing fraction t/moveDuration, so
        // the motion eases out. The assignment after the loop snaps to the exact target.
        while (t < moveDuration)
        {
            t += Time.deltaTime;
            targetAnchor.position = Vector3.Lerp(targetAnchor.position, targetPosition, t / moveDuration);

            yield return null;
        }

        targetAnchor.position = targetPosition;

        yield return null;
    }
}
