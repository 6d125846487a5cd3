/*
 * Clicking adds the linked item to the first free inventory slot and destroys this pickup object.
 * With a full inventory the pickup stays where it is.
 */
using UnityEngine;

public class PickableItem : MonoBehaviour
{
    [SerializeField]
    InventoryItem item;

    public void OnClick()
    {
        if (Inventory.Instance.AddItem(item)){
            DestroyImmediate(this.gameObject);
            return;
        }

        Debug.Log("inventory full");
    }   
}
