/*
 * Drop target for inventory items. It accepts only items whose key appears in interactibleItems,
 * then invokes CallDirect and, if consume is set, removes the item from the inventory. At Start it
 * adds the accepted keys from ItemManager's entry for targetKey to that list and takes that
 * entry's name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ItemTarget : MonoBehaviour
{
    [SerializeField]
    private UnityEvent CallDirect;

    public string targetName = "friteuse";

    InventoryItem checkedItem;

    [SerializeField]
    private List<string> interactibleItems;

    [SerializeField]
    private string targetKey = "";

    [SerializeField]
    private bool consume;

    void Start()
    {
        var target = ItemManager.Instance.GetTargetFromKey(targetKey);
        if (target != null)
        {
            foreach (var item in target.interactableItems)
            {
                interactibleItems.Add(item);
            }
            targetName = target.name;
        }
    }

    public void recieveItem(InventoryItem item)
    {
        // Items with any other key are ignored without a log.
        if (interactibleItems.Contains(item.itemKey)) 
        {
            if (CallDirect != null)
            {
                // The callback runs before the item is consumed.
                CallDirect.Invoke();
                if (consume)
                {
                    Debug.Log(this.targetName + " mange " + item.itemName);
                    item.Consume();
                }
            } else
            {
                Debug.LogWarning("no callback binded");
            }
        }
    }

    public void HandleSuccess()
    {
        
    }
    

    public void HandleFailure()
    {
        
    }

}
