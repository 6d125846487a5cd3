/*
 * Whenever enabled, takes any of the four tainted glass fragments found in Inventory and shows the
 * background sprite for the number collected.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Vitrail : MonoBehaviour
{
    /// <summary>
    /// The per-fragment flags make sure each fragment is taken and counted once, so fragCount runs
    /// from 0 to 4.
    /// </summary>
    bool frag1, frag2, frag3, frag4;

    int fragCount;

    [SerializeField]
    List<Sprite> backgroundSprites;

    Image background;

    private void Awake()
    {
        background = GetComponent<Image>();
    }
    private void OnEnable()
    {
        if (!frag1 && Inventory.Instance.CheckItemPresence("tainted_glass_1"))
        {
            Inventory.Instance.Snatch("tainted_glass_1");
            frag1 = true;
            fragCount++;
        }
        if (!frag2 && Inventory.Instance.CheckItemPresence("tainted_glass_2"))
        {
            Inventory.Instance.Snatch("tainted_glass_2");
            frag2 = true;
            fragCount++;
        }
        if (!frag3 && Inventory.Instance.CheckItemPresence("tainted_glass_3"))
        {
            Inventory.Instance.Snatch("tainted_glass_3");
            frag3 = true;
            fragCount++;
        }
        if (!frag4 && Inventory.Instance.CheckItemPresence("tainted_glass_4"))
        {
            Inventory.Instance.Snatch("tainted_glass_4");
            frag4 = true;
            fragCount++;
        }

        // backgroundSprites is indexed by the count, so it needs five entries, from index 0 with
        // none placed up to 4 with all placed.
        background.sprite = backgroundSprites[fragCount];
    }
}
