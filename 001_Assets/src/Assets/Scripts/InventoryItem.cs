/*
 * A draggable inventory entry. Dragging lifts it to the inventory's drag layer and moves it with
 * the mouse at a fixed offset. On release it is first sent back to its slot; then the raycast
 * results under the pointer decide what happens. The first ItemTarget hit receives it, or a hit
 * mergeable InventoryItem merges it when this one is mergeable too. Start replaces itemName with
 * the name ItemManager holds for itemKey, if there is one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InventoryItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [Header("Check true to randomize color in Start")]
    [SerializeField]
    private bool itemDebug;

    /// <summary>
    /// Slot number in the Inventory array. Inventory writes it, and ReturnItem, RemoveItem and Swap
    /// read it.
    /// </summary>
    public int index;

    [SerializeField]
    private Tooltipped tooltip;

    [SerializeField]
    private Image image;

    public bool mergeable;

    public string itemName = "patate";

    [SerializeField]
    public string itemKey = "";

    public RectTransform rectTransform { 
        get; 
        private set;
    }

    private Vector3 DragOffset = Vector3.zero;
    void Start()
    {
        var item = ItemManager.Instance.GetItemFromKey(itemKey);
        if (item != null)
        {
            itemName = item.name;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        Inventory.Instance.EnableItemMove(this);
        DragOffset = Input.mousePosition - rectTransform.position;

    }

    public void OnDrag(PointerEventData eventData)
    {
        rectTransform.position = Input.mousePosition - DragOffset;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        ItemTarget target = null;
        InventoryItem otherItem = null;
        // The return animation starts before the raycast, so a target that consumes the item acts
        // on one already heading back to its slot.
        Inventory.Instance.ReturnItem(this);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, results);
        foreach (RaycastResult item in results)
        {
            target = item.gameObject.GetComponent<ItemTarget>();
            otherItem = item.gameObject.GetComponent<InventoryItem>();
            if (target != null)
            {
                target.recieveItem(this);
                break;
            }
            else if (otherItem != null && otherItem.mergeable && this.mergeable)
            {
                // The item dropped onto keeps the merged name, and the dragged item is consumed.
                otherItem.Merge(this);
                break;
            }
        }
    }

    /// <summary>
    /// Appends the other item's name, so "key" merging with "ring" gives "key ring". This item then
    /// stops being mergeable, so it merges only once. It takes a random colour, and the other item
    /// is removed from the inventory.
    /// </summary>
    public void Merge(InventoryItem other)
    {
        itemName += " " + other.itemName;
        mergeable = false;
        image.color = UnityEngine.Random.ColorHSV();
        other.Consume();
    }

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();

        // Inspector debug option that gives each item a random colour at Awake.
        if (itemDebug)
        {
            image.color = UnityEngine.Random.ColorHSV();
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Consume()
    {
        Debug.Log("item consumed");
        if (Inventory.Instance.RemoveItem(this))
        {
            Debug.Log("item removed");
        }
    }

    static float moveDuration = 0.5f;

    public void MoveTo(Vector3 target)
    {
        StartCoroutine(MoveAnimation(target));
    }

    /// <summary>
    /// Same eased lerp as the inventory handle, but t grows after the lerp, so the first frame uses
    /// a fraction of 0 and does not move.
    /// </summary>
    private IEnumerator MoveAnimation(Vector3 target)
    {
        float t = 0f;

        while (t < moveDuration)
        {
            rectTransform.position = Vector3.Lerp(rectTransform.position, target, t / moveDuration);
            t += Time.deltaTime;

            yield return null;
        }

        rectTransform.position = target;

        yield return null;
    }
}
