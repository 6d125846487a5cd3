/*
 * Plays a list of inspector-set events one after another, waiting each entry's delay before the
 * next. After the last entry it waits loopCooldown and starts over, stopping once run reaches
 * zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace Poultry
{
    public class Demo : MonoBehaviour
    {
        [SerializeField] private float loopCooldown = 20;
        /// <summary>
        /// Only a positive run counts down, so -1 never reaches zero and loops forever.
        /// </summary>
        [SerializeField] private int run = -1; // negative means infinite
        [System.Serializable]
        public struct ScheduledAction
        {
            public EventTrigger.TriggerEvent action;
            public float delay;
        }
        [SerializeField] private List<ScheduledAction> actions;

        int index;
        float elapsedCooldown;
        private void Update()
        {
            if(actions == null)
                return;

            if(run == 0)
                return;

            // elapsedCooldown starts at 0, so the first event fires on the first frame. With
            // delays 1 and 2 and loopCooldown 20, entry 0 fires at once, entry 1 about 1 s later,
            // then the wrap follows 2 s after that and waits 20 s.
            if(elapsedCooldown <= 0)
            {
                NextAction();
            }
            else
            {
                elapsedCooldown -= Time.deltaTime;
            }
        }

        private void NextAction()
        {
            // The wrap uses a frame of its own and fires nothing. An empty list therefore only
            // waits loopCooldown again and again.
            if(index == actions.Count)
            {
                index = 0;
                elapsedCooldown = loopCooldown;
                if(run > 0)
                {
                    run--;
                }
            }
            else
            {
                actions[index].action.Invoke(new BaseEventData(EventSystem.current));
                elapsedCooldown = actions[index].delay;
                index++;
            }
        }
    }
}
