/*
 * Drop target for the inventory handle. Receiving it calls changeToCredits on the GameManager.
 */
using Assets.Scripts;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InventoryTarget : MonoBehaviour
{
    public void RecieveInventory()
    {
        GameManager.Instance.changeToCredits();
    }

    
}
