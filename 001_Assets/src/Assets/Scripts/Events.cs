/*
 * Serializable UnityEvent subclasses carrying an (old, new) pair of State or Panel values.
 */
using UnityEngine.Events;

namespace Assets.Scripts
{
    [System.Serializable]
    public class StateChangeEvent : UnityEvent<State, State> { }

    [System.Serializable]
    public class PanelChangeEvent : UnityEvent<Panel, Panel> { }
}
