/*
 * Shows a tooltip after the pointer rests on this element for apparitionTime seconds and hides it
 * on exit. Start spawns the tooltip as a child from the "Tooltip Wrapper" resource and checks the
 * key; Update runs the hover timer from flags that the pointer handlers set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Poultry;

public class Tooltipped : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private TooltipWrapper tooltip;

    [SerializeField]
    private float apparitionTime;
    private float apparitionTimer;

    [SerializeField]
    private string key;
    bool keyValid = true;

    bool hovered;
    bool displayed;

    private void Awake()
    {
        if (tooltip != null)
        {
            tooltip.Desactivate();
        }
    }

    void Start()
    {
        // This replaces any tooltip assigned in the inspector, which Awake has already hidden.
        tooltip = Spawn<TooltipWrapper, string>.UniqueAsChildPrefab(
            key,
            Resources.Load<GameObject>("Tooltip Wrapper"),
            transform);

        keyValid = TooltipManager.Instance.HasKey(key);
        if (keyValid)
        {
            tooltip?.UpdateContent(key);
        }
    }

    void Update()
    {
        // Are we hovering the thing right now ?
        if (hovered)
        {
            // Should we show the tooltip
            if (apparitionTimer >= apparitionTime)
            {
                // With an invalid key nothing is shown, and a message is logged every frame while
                // hovering past the delay.
                if (keyValid)
                {
                    // Should we display the new tooltip
                    if (!displayed)
                    {
                        tooltip?.Activate();
                        displayed = true;
                    }
                }
                else
                {
                    Debug.Log("key not valid");
                }
            }
            else
            {
                // With apparitionTime 0.5 at 60 fps, the tooltip appears after about 30 hovered
                // frames.
                apparitionTimer += Time.deltaTime;
            }
        }
        else
        {
            // Should we put away the tooltip
            if (displayed)
            {
                tooltip?.Desactivate();
                displayed = false;
                apparitionTimer = 0.0f;
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        hovered = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        hovered = false;
    }

    public void ChangeTooltipContent(string newkey)
    {
        // An invalid key keeps the old text and blocks later activation, but a tooltip that is
        // already displayed stays up until the pointer leaves.
        keyValid = TooltipManager.Instance.HasKey(newkey);
        if (keyValid)
        {
            tooltip?.UpdateContent(newkey);
        }
    }
}
