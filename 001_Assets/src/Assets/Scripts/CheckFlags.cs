/*
 * Invokes HandleSuccess when every listed flag is set in FlagManager, and HandleFailure otherwise.
 * At start it adds the HandleSuccess method of an ItemTarget on the same object to the success
 * event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CheckFlags : MonoBehaviour
{
    [SerializeField]
    UnityEvent HandleSuccess;
    UnityEvent HandleFailure;

    [SerializeField]
    List<string> flags;

    void Start()
    {
        if (this.gameObject.GetComponent<ItemTarget>())
        {
            HandleSuccess.AddListener(this.gameObject.GetComponent<ItemTarget>().HandleSuccess);
        }
    }

    public void Check()
    {
        // Starts true, so an empty list counts as success. The loop reads every flag without
        // stopping early.
        bool flag = true;

        foreach (var item in flags)
        {
            flag &= FlagManager.Instance.CheckFlag(item);
            Debug.Log(item + " : " + flag);
        }

        if (flag) { 
            HandleSuccess?.Invoke();
        }
        else HandleFailure?.Invoke();
    }
}
