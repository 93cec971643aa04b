/*
 * Fires its inspector event when given an action name that exactly matches the configured one;
 * every other name is ignored.
 */
using UnityEngine;
using UnityEngine.Events;
namespace Caldafen.Dialogue
{
    public class DialogueTrigger : MonoBehaviour
    {
        [SerializeField] string action;
        [SerializeField] UnityEvent onTrigger;

        public void Trigger(string actionToTrigger)
        {
            if (actionToTrigger.Equals(action))
            {
                onTrigger.Invoke();
            }
        }

    }
}
