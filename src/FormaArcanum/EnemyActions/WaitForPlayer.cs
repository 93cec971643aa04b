/*
 * Action that keeps running until the player detector sees someone, then records that target on
 * the AI manager and succeeds.
 */
using UnityEngine;

namespace FormaArcanum.EnemyActions
{
    public class WaitForPlayer : EnemyAction
    {
        [SerializeField] private PelronorDetector playerDetector;
        
        protected override ActionStatus GetActionStatus()
        {
            if (playerDetector.Detected)
            {
                _AIManager.SetTarget(playerDetector.Target);
                return ActionStatus.SUCCESS;
            }
            
            return ActionStatus.RUNNING;
        }
    }
}
