/*
 * Keeps a fixed-size array of InventoryItem slots behind a single shared instance, with one UI
 * anchor per slot. AddItem places an item in the first empty slot and animates it to that slot's
 * anchor. Each item stores its own slot index, which ReturnItem, RemoveItem and Swap read, so the
 * array and each item's index must stay in step. Dragging reparents an item to the parent's
 * RectTransform, and ReturnItem brings it back. Panel changes recolour the background Image by
 * panel group, and EnterKhadiqMind replaces the contents with finalItems.
 */
using System.Collections.Generic;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;

public class Inventory : MonoBehaviour
{

    /// <summary>
    /// Number of slots. ItemAnchor needs at least this many entries, because ReturnItem indexes it
    /// by slot.
    /// </summary>
    [SerializeField]
    private int InventorySize = 8;

    private Image coloredInventory;

    private InventoryItem[] ItemSlots;

    [SerializeField]
    private Transform[] ItemAnchor;

    private RectTransform dragAnchor;
    [SerializeField]
    private RectTransform inventoryAnchor;

    [SerializeField]
    private InventoryItem itemPrefab;

    [SerializeField]
    private CanvasGroup InventoryHandle;

    private static Inventory instance;

    [SerializeField]
    List<GameObject> finalItems;

    public static Inventory Instance { 
        get {
            return instance;
        } 
    }


    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        } else { 
            DestroyImmediate(this); 
        }

        ItemSlots = new InventoryItem[InventorySize];
        // The drag layer is the parent's RectTransform, so the inventory must sit under a
        // RectTransform parent.
        dragAnchor = transform.parent.GetComponent<RectTransform>();

        // The handle is shown in Awake and hidden again in Start.
        AllowInventoryMove();
    }

    void Start()
    {
        coloredInventory = GetComponent<Image>();

        DisableInventoryMove();

        GameManager.Instance.PanelChangeEvent.AddListener(handlePanelChange);
    }

    /// <summary>
    /// Panels not listed here keep the current colour.
    /// </summary>
    private void handlePanelChange(Panel previous, Panel next)
    {
        switch (next)
        {
            case Panel.N1S1:
                ChangeColor("#1EA773");
                break;
            case Panel.N2S1:
            case Panel.N2S2:
            case Panel.N2S3:
                ChangeColor("#89C6B0");
                break;
            case Panel.N3S1:
                ChangeColor("#00FF00FF");
                break;
            case Panel.N4S1:
            case Panel.N4S2:
            case Panel.N4S3:
                ChangeColor("#F28D51");
                break;
            case Panel.NFS1:
            case Panel.NFS2:
            case Panel.NFS3:
            case Panel.NFS4:
            case Panel.NFS5:
                ChangeColor("#FFFFFF");
                break;
            default:
                break;
        }
    }

    public void ChangeColor(string hexColor) 
    {
        var col = Color.clear;
        // Accepts strings that ColorUtility parses, such as #RRGGBB or #RRGGBBAA. On failure the
        // colour is left unchanged.
        if (!ColorUtility.TryParseHtmlString(hexColor, out col))
        {
            Debug.LogError("Color " + hexColor + " couldn't be parsed, please use '#00FF00FF' for instance");
            return;
        }

        coloredInventory.color = col;
    }

    public void EnableItemMove(InventoryItem item)
    {
        item.transform.SetParent(dragAnchor);
    }

    public void ReturnItem(InventoryItem item)
    {
        item.transform.SetParent(inventoryAnchor);
        // The anchor is chosen from the item's stored index, not by searching the slots.
        item.MoveTo(ItemAnchor[item.index].position);
    }

    /// <summary>
    /// Returns false and changes nothing when every slot is taken; with size 8, a ninth item is
    /// refused.
    /// </summary>
    public bool AddItem(InventoryItem item)
    {
        bool flag = false;

        for (int i = 0; i < InventorySize; i++)
        {
            if (ItemSlots[i] == null)
            {
                ItemSlots[i] = item;
                item.index = i;

                ReturnItem(item);

                flag = true;
                break;
            }
        }

        return flag;
    }

    public bool RemoveItem(InventoryItem item)
    {
        bool flag = false;

        // The slot is cleared only when it still holds this very item. An item whose index points
        // elsewhere is neither cleared nor destroyed.
        if (ItemSlots[item.index] == item) {
            ItemSlots[item.index] = null;
            Destroy(item.gameObject);
            flag = true;
        }

        return flag;
    }

    public bool CheckItemPresence(string itemkey)
    {
        foreach (var item in ItemSlots)
        {
            if(item != null && item.itemKey == itemkey) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Takes the first item with this key out of its slot and hands it to the caller, who must
    /// place it. The item is not destroyed and keeps its old index. Returns null when no item has
    /// the key.
    /// </summary>
    public InventoryItem Snatch(string itemkey)
    {
        foreach (var item in ItemSlots)
        {
            if (item != null && item.itemKey == itemkey)
            {
                item.rectTransform.SetParent(dragAnchor);
                ItemSlots[item.index] = null;

                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Updates each moved item's index before exchanging the slots, then animates both back to
    /// their new anchors. The null checks let either slot be empty.
    /// </summary>
    public void Swap(int firstId, int secondId)
    {
        Debug.Log("swap: " + firstId + " | " + secondId);
        if (ItemSlots[firstId] != null) { ItemSlots[firstId].index = secondId; }
        if (ItemSlots[secondId] != null) { ItemSlots[secondId].index = firstId; }

        InventoryItem first = ItemSlots[firstId];
        ItemSlots[firstId] = ItemSlots[secondId];
        ItemSlots[secondId] = first;

        if (ItemSlots[firstId] != null) { ReturnItem(ItemSlots[firstId]); }
        if (ItemSlots[secondId] != null) { ReturnItem(ItemSlots[secondId]); }
    }

    public void Shuffle()
    {
        for (int i = 0; i < InventorySize; i++)
        {
            // Random.Range with ints excludes the upper bound, so the offset runs from 1 to
            // InventorySize-2 and no slot swaps with itself. With 8 slots, slot 3 pairs with slot
            // 4, 5, 6, 7, 0 or 1.
            this.Swap(i,((Random.Range(1,InventorySize - 1)) + i) % InventorySize);
        }

    }
    public void AllowInventoryMove()
    {
        this.InventoryHandle.alpha = 1f;
        this.InventoryHandle.blocksRaycasts = true;
        this.InventoryHandle.interactable = true;
    }
    public void DisableInventoryMove()
    {
        this.InventoryHandle.alpha = 0f;
        this.InventoryHandle.blocksRaycasts = false;
        this.InventoryHandle.interactable = false;
    }

    /// <summary>
    /// Empties every occupied slot, destroying its item, then activates each finalItems object and
    /// adds its InventoryItem. Items beyond the slot count are not added.
    /// </summary>
    public void EnterKhadiqMind()
    {
        for (int i = 0; i < InventorySize; i++)
        {
            if (ItemSlots[i] != null) { RemoveItem(ItemSlots[i]); }
        }

        foreach (var item in finalItems)
        {
            item.SetActive(true);
            AddItem(item.GetComponent<InventoryItem>());
        }
    }
}
