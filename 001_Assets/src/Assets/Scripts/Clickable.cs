/*
 * Checks a click against flag and state requirements, then performs one configured action:
 * changing GameManager's state or panel, setting or clearing a FlagManager flag, or playing an
 * AudioManager sound. Only the fields that match onClick are read.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Assets.Scripts
{
    public class Clickable : MonoBehaviour
    {
        public enum ClickAction
        {
            ChangeState,
            ChangePanel,
            SetFlag,
            PlaySound,
        }

        public enum FlagAction
        {
            Validate,
            Unvalidate,
        }

        public ClickAction onClick;

        public State state;
        public Panel panel;

        public string soundKey;
        public string flagKey;
        public FlagAction flagAction;

        public List<string> neededFlags;
        public List<State> neededStates;

        /// <summary>
        /// An empty neededFlags or neededStates imposes no requirement, since Any over an empty
        /// list is false and the state test is skipped when the count is zero. Example:
        /// neededStates {CavernRepaired, Temple1} with current state Start fails every comparison,
        /// so the click is ignored.
        /// </summary>
        public void OnClick()
        {
            if (!gameObject.active)
                return;
            Debug.Log("WHAT " + gameObject.name);

            // need all flags and one of the states
            if (neededFlags.Any((string flag) => { return (!FlagManager.Instance.CheckFlag(flag)); }) ||
                (neededStates.Count > 0 && neededStates.All((State neededState) => { return (neededState != GameManager.Instance.CurrentState); })))
            {
                return;
            }

            switch (onClick)
            {
                case ClickAction.ChangeState:
                    GameManager.Instance?.ChangeState(state);
                    break;
                case ClickAction.ChangePanel:
                    GameManager.Instance?.ChangePanel(panel);
                    break;
                case ClickAction.SetFlag:
                    // Validate sets the flag to true and Unvalidate sets it to false.
                    FlagManager.Instance?.SetFlag(flagKey, flagAction == FlagAction.Validate);
                    break;
                case ClickAction.PlaySound:
                    AudioManager.Instance?.Play(soundKey);
                    break;
            }
        }
    }
}
