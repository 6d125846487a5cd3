/*
 * Enables or disables a Graphic according to GameManager's state: the graphic is set once at
 * Start, then switched under a white fade on qualifying state changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
    public class ShowHideByState : MonoBehaviour
    {
        private Graphic graphicElement;
        [SerializeField]
        private List<State> shownStates;
        [SerializeField]
        private List<State> hiddenStates;

        void Awake()
        {
            graphicElement = GetComponent<Graphic>();

            if(graphicElement == null)
            {
                Debug.LogWarning(this.name + " has a ShowHideByState component but no Graphic (Image, Text...)");
            }
        }

        void Start()
        {
            GameManager.Instance.StateChangeEvent.AddListener(CheckState);

            // Any state not in shownStates, including one in neither list, starts hidden.
            if (shownStates.Contains(GameManager.Instance.CurrentState))
            {
                Show();
            } 
            else
            {
                Hide();
            }
        }

        /// <summary>
        /// Only a move from a hiddenStates entry to a shownStates entry reveals the graphic, and
        /// the reverse move hides it; other transitions leave it as it is. Example: with hidden
        /// {Start} and shown {CavernRepaired}, a change from Start to CavernRepaired calls Show at
        /// full white.
        /// </summary>
        void CheckState(State oldState, State newState)
        {
            if (!graphicElement.enabled && hiddenStates.Contains(oldState) && shownStates.Contains(newState))
            {
                PanelCamera.Instance.WhiteFade(Show);
            }
            if (graphicElement.enabled && shownStates.Contains(oldState) && hiddenStates.Contains(newState))
            {
                PanelCamera.Instance.WhiteFade(Hide);
            }
        }

        void Show()
        {
            graphicElement.enabled = true;
        }

        void Hide()
        {
            graphicElement.enabled = false;
        }
    }
}
