/*
 * Displays one tooltip's text and shows or hides it through its CanvasGroup; the text is looked up
 * in TooltipManager by key.
 */
using UnityEngine;
using UnityEngine.UI;
using Poultry;

public class TooltipWrapper : MonoBehaviour, IInitializable<string>
{
    [SerializeField]
    private Text tooltipText;

    [SerializeField]
    private CanvasGroup group;

    private void Awake()
    {
        if (tooltipText == null)
        {
            // Without an assigned Text, the component is taken from the first child of the first
            // child.
            tooltipText = transform.GetChild(0).GetChild(0).GetComponent<Text>();
        }

        if (group == null)
        {
            group = GetComponent<CanvasGroup>();
        }
    }

    public void UpdateContent(string newKey)
    {
        tooltipText.text = TooltipManager.Instance.GetTooltipData(newKey);

        if (string.IsNullOrEmpty(tooltipText.text))
        {
            Debug.LogError("DUDE ! La clé " + newKey + " est pas dans tooltips.json ! SORT SORT SORT !!!");
        }
    }

    public void Activate()
    {
        Switch(true);
    }

    public void Desactivate()
    {
        Switch(false);
    }

    /// <summary>
    /// Alpha, raycast blocking and interactivity change together, so a hidden tooltip neither shows
    /// nor catches pointer events.
    /// </summary>
    private void Switch(bool On)
    {
        group.alpha = On ? 1 : 0;
        group.blocksRaycasts = On;
        group.interactable = On;
    }

    public void InitScript(string key)
    {
        UpdateContent(key);
    }
}
