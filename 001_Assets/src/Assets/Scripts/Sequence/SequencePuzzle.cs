/*
 * Compares each toggle's on state with the same index of sequence and, on a full match, fires
 * OnSuccess and disables every toggle.
 */
using UnityEngine; 
using UnityEngine.Events;
using UnityEngine.UI;

public class SequencePuzzle : MonoBehaviour
{
    [SerializeField]
    Toggle[] Toggles;

    [SerializeField]
    bool[] sequence;

    [SerializeField]
    UnityEvent OnSuccess;

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// holder is not read; sequence must be at least as long as Toggles.
    /// </summary>
    public void Check(bool holder)
    {
        bool success = true;

        for(int i = 0; i < Toggles.Length; i++)
        {
            success &= (sequence[i] == Toggles[i].isOn);
        }

        if(success)
        {
            OnSuccess.Invoke();

            foreach (Toggle item in Toggles)
            {
                item.enabled = false;
            }
        }
    }
}
