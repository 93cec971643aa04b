/*
 * Action that shields the enemy while the detected player stays within triggerDistance. Its run
 * condition uses the same distance check. Each tick succeeds once the player moves out of range or
 * is no longer detected. Starting sets interception to 1 through the parent's IDamageInterceptor,
 * and stopping sets it to 0 instead of calling DisableDamageIntercept.
 */
using AI;
using UnityEngine;
using UnityEngine.Events;

namespace FormaArcanum.EnemyActions
{
    public class Turtle : EnemyAction
    {
        [SerializeField] private PelronorDetector playerDetector;

        public float triggerDistance;
        
        [SerializeField] private UnityEvent onStartTurtling;
        [SerializeField] private UnityEvent onStopTurtling;
        
        private IDamageInterceptor _damageInterceptor;
        
        protected override void StartActionFunc()
        {
            onStartTurtling.Invoke();
            _damageInterceptor.EnableDamageIntercept(1);
        }
        
        protected override void StopActionFunc()
        {
            onStopTurtling.Invoke();
            _damageInterceptor.EnableDamageIntercept(0);
        }
        
        protected override ActionStatus GetActionStatus()
        {
            if (!playerDetector.Detected)
            {
                return ActionStatus.SUCCESS;
            }
            if (!IsPlayerTooClose())
            {
                return ActionStatus.SUCCESS;
            }
            return ActionStatus.RUNNING;
        }
        
            
        protected override bool ActionConditionFunc()
        {
            return IsPlayerTooClose();
        }
        
        private bool IsPlayerTooClose()
        {
            if (!playerDetector.Detected)
            {
                return false;
            }
            // Distance is measured in 2D from this object's own position, and a distance exactly
            // equal to triggerDistance counts as too close.
            return Vector2.Distance(transform.position, playerDetector.Target.transform.position) <= triggerDistance;
        }

        /**
         * Monobehavior stuffs
         */
        
        protected override void Awake()
        {
            base.Awake();
            _damageInterceptor = GetComponentInParent<IDamageInterceptor>();
        }
    }
}
