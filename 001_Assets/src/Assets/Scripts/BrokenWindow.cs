/*
 * Places collected glass pieces into a window whenever the next panel is N4S3. Each of the four
 * tainted_glass items still in the inventory is taken out and animated to its own anchor. A
 * completion counter starting at 0 counts the placed pieces and selects the tooltip key shown.
 */
using Assets.Scripts;
using UnityEngine;

public class BrokenWindow : MonoBehaviour
{
    [SerializeField]
    Transform firstAnchor;
    [SerializeField]
    Transform secondAnchor;
    [SerializeField]
    Transform thirdAnchor;
    [SerializeField]
    Transform fourthAnchor;
    [SerializeField]
    Tooltipped tooltip;

    /// <summary>
    /// Indexed by completion, with one key for each count from 0 to 4 placed pieces.
    /// </summary>
    [SerializeField]
    string[] tooltipkeys = new string[]
    {
        "tainted_glass_completion_0_tooltip",
        "tainted_glass_completion_1_tooltip",
        "tainted_glass_completion_2_tooltip",
        "tainted_glass_completion_3_tooltip",
        "tainted_glass_completion_4_tooltip"
    };

    int completion;
    void Start()
    {
        GameManager.Instance.PanelChangeEvent.AddListener(HandlePanelChange);
        tooltip.ChangeTooltipContent(tooltipkeys[completion]);
    }

    public void HandlePanelChange(Panel previous, Panel next)
    {
        if(next == Panel.N4S3)
            SnatchGlass();
    }

    public void SnatchGlass()
    {
        string key1 = "tainted_glass_1";
        string key2 = "tainted_glass_2";
        string key3 = "tainted_glass_3";
        string key4 = "tainted_glass_4";

        // Each piece is checked separately, so any subset held is placed in one call. Starting
        // from 0 with pieces 1 and 3 held, completion rises to 2 and the tooltip ends on index 2.
        if (Inventory.Instance.CheckItemPresence(key1))
        {
            this.completion++;
            // Snatch frees the slot and reparents the item to the drag layer, so the piece stays
            // outside the inventory at its anchor.
            Inventory.Instance.Snatch(key1).MoveTo(firstAnchor.position);
            tooltip.ChangeTooltipContent(tooltipkeys[completion]);
        }
        if (Inventory.Instance.CheckItemPresence(key2))
        {
            this.completion++;
            Inventory.Instance.Snatch(key2).MoveTo(secondAnchor.position);
            tooltip.ChangeTooltipContent(tooltipkeys[completion]);
        }
        if (Inventory.Instance.CheckItemPresence(key3))
        {
            this.completion++;
            Inventory.Instance.Snatch(key3).MoveTo(thirdAnchor.position);
            tooltip.ChangeTooltipContent(tooltipkeys[completion]);
        }
        if (Inventory.Instance.CheckItemPresence(key4))
        {
            this.completion++;
            Inventory.Instance.Snatch(key4).MoveTo(fourthAnchor.position);
            tooltip.ChangeTooltipContent(tooltipkeys[completion]);
        }
    }
}
