/*
 * Action that waits before an attack and ends early when the detected player comes within
 * turtlingTriggerDistance. A tick fails as soon as the detector loses the player. It succeeds on
 * closeness or once attackWaitDuration has elapsed, and otherwise keeps running. The timer resets
 * on start and advances in Update only while the component is enabled.
 */
using UnityEngine;

namespace FormaArcanum.EnemyActions
{
    public class ShieldShotgunPrepareAttack : EnemyAction
    {
        [SerializeField] private PelronorDetector playerDetector;

        public float turtlingTriggerDistance;
        public float attackWaitDuration;
        
        private float _waitTimer;
        
        protected override void StartActionFunc()
        {
            _waitTimer = 0;
        }
        
        protected override void StopActionFunc()
        {
            // Do nothing
        }
        
        protected override ActionStatus GetActionStatus()
        {
            if (!playerDetector.Detected)
            {
                return ActionStatus.FAILURE;
            }
            // With attackWaitDuration 2, a tick at 2.0 seconds succeeds even if the player is far
            // away.
            if (IsPlayerTooClose() || _waitTimer >= attackWaitDuration)
            {
                return ActionStatus.SUCCESS;
            }
            return ActionStatus.RUNNING;
        }
        
        private bool IsPlayerTooClose()
        {
            if (!playerDetector.Detected)
            {
                return false;
            }
            return Vector2.Distance(transform.position, playerDetector.Target.transform.position) <= turtlingTriggerDistance;
        }
        
        private void Update()
        {
            _waitTimer += Time.deltaTime;
        }
    }
}
