using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts
{
    /// <summary>
    /// Persistent singleton holding the current State and Panel and broadcasting their changes.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        [Serializable]
        public struct LinkedPanel
        {
            public Panel panel;
            public CanvasGroup canvasGroup;
        }

        public static GameManager Instance { get; private set; }

        public State CurrentState { get; private set; }
        public Panel CurrentPanel { get; private set; }

        [SerializeField]
        private List<LinkedPanel> panels;

        /// <summary>
        /// Returns the first matching entry's group, or null when the panel has no entry in panels.
        /// </summary>
        public CanvasGroup PanelCanvasGroup(Panel panel)
        {
            for(int i = 0; i < panels.Count; i++)
            {
                if(panels[i].panel == panel)
                {
                    return panels[i].canvasGroup;
                }
            }
            return null;
        }

        private void Awake()
        {
            // Only the duplicate component is destroyed, not its GameObject.
            if (Instance != null)
            {
                Debug.LogWarning(this.name + " has a GameManager component, but there is already one on " + Instance.name);
                Destroy(this);
                return;
            }

            Instance = this;
            CurrentState = State.Start;
            CurrentPanel = Panel.Start;
            // Survives scene loads, so CurrentState and CurrentPanel persist across scenes.
            DontDestroyOnLoad(gameObject);
        }

        public PanelChangeEvent PanelChangeEvent = new PanelChangeEvent();
        public StateChangeEvent StateChangeEvent = new StateChangeEvent();

        /// <summary>
        /// Proxy function for convenience, since unityEvents can't call functions with Enum param
        /// </summary>
        /// <param name="toState"> The Id of the state to change to </param>
        public void ChangeState(int toState)
        {
            // The int is the enum's underlying value, e.g. 2 becomes State.RuinRepaired.
            ChangeState((State)toState);
        }
        /// <summary>
        /// Changes the current state to given one, if possible
        /// </summary>
        /// <param name="toState"> The Id of the state to change to </param>
        public bool ChangeState(State toState)
        {
            Debug.Log("Changing State from " + CurrentState + " to " + toState);

            // Check that the state change is authorized
            if (toState != CurrentState)
            {
                // Invoked before CurrentState is updated, so listeners reading CurrentState still
                // see the old value.
                StateChangeEvent.Invoke(CurrentState, toState);
                CurrentState = toState;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Tells whether it's possible or not to change state to the given one. Unused for now.
        /// </summary>
        /// <param name="toState">The state to change to</param>
        private bool CanChangeToState(State toState)
        {
            return true;
        }

        /// <summary>
        /// Proxy function for convenience, since unityEvents can't call functions with Enum param
        /// </summary>
        /// <param name="toPanel"> The Id of the panel to change to </param>
        public void ChangePanel(int toPanel)
        {
            // E.g. 3 becomes Panel.N2S2.
            ChangePanel((Panel)toPanel);
        }
        /// <summary>
        /// Changes the current panel to given one, if possible
        /// </summary>
        /// <param name="toPanel"> The Id of the panel to change to </param>
        public bool ChangePanel(Panel toPanel)
        {
            Debug.Log(toPanel);
            Debug.Log(CurrentPanel);
            // Check that the panel change is authorized
            if (toPanel != CurrentPanel)
            {
                // Listeners receive (old, new) and CurrentPanel is still the old panel during the
                // call.
                PanelChangeEvent.Invoke(CurrentPanel, toPanel);
                Debug.Log("YAS");
                CurrentPanel = toPanel;

                return true;
            }
            return false;
        }
        /// <summary>
        /// Tells whether it's possible or not to change panel to the given one. Unused for now.
        /// </summary>
        /// <param name="toPanel">The panel to change to</param>
        private bool CanChangeToPanel(Panel toPanel)
        {
            return true;
        }

        public void changeToCredits()
        {
            // Build index 1 in the scene list.
            SceneManager.LoadScene(1);
        }
    }
}
