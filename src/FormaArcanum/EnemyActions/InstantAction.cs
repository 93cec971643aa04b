/*
 * Action that raises onExecuteAction once when started and reports success on every tick, so it
 * finishes on its first tick.
 */
using UnityEngine;
using UnityEngine.Events;

namespace FormaArcanum.EnemyActions
{
    public class InstantAction : EnemyAction
    {
        [SerializeField]
        private UnityEvent onExecuteAction;
        
        protected override void StartActionFunc()
        {
            onExecuteAction.Invoke();
        }

        protected override void StopActionFunc()
        {
            // Do nothing
        }

        protected override ActionStatus GetActionStatus()
        {
            return ActionStatus.SUCCESS;
        }
    }
}
