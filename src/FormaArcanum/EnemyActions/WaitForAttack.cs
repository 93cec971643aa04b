/*
 * Action that opens a frontal damage intercept and waits for a hit. A hit reported by the parent
 * interceptor sets _playerAttacked, which gives success. If waitTime passes first, the tick
 * returns failure. The flag and the timer reset on each start, and the registered handler is
 * removed in OnDestroy.
 */
using System;
using UnityEngine;

namespace FormaArcanum.EnemyActions
{
    public class WaitForAttack : EnemyAction
    {
        [Range(0.1f, 10)]
        public float waitTime = 1;

        private float _waitCount;
        private bool _playerAttacked;
        protected IDirectionalDamageInterceptor _damageInterceptor;
        
        protected override void StartActionFunc()
        {
            _waitCount = 0;
            _playerAttacked = false;
            _damageInterceptor.EnableDamageIntercept(1, Direction.Front);
        }

        protected override void StopActionFunc()
        {
            _damageInterceptor.DisableDamageIntercept();
        }

        protected override ActionStatus GetActionStatus()
        {
            // The hit check comes first, so a hit on the same frame the timer runs out still
            // counts as success.
            if (_playerAttacked)
            {
                return ActionStatus.SUCCESS;
            }
            // Uses >= unlike AttackThenStandby, so reaching exactly waitTime seconds already
            // fails.
            if (_waitCount >= waitTime)
            {
                return ActionStatus.FAILURE;
            }
            return ActionStatus.RUNNING;
        }

        protected void InterceptDamage()
        {
            _playerAttacked = true;
        }
        
        /**
         * Monobehavior stuffs
         */
        
        protected override void Awake()
        {
            base.Awake();
            _damageInterceptor = GetComponentInParent<IDirectionalDamageInterceptor>();
            _damageInterceptor.RegisterActionToDamageInterceptEvent(InterceptDamage);
        }

        private void OnDestroy()
        {
            _damageInterceptor.UnregisterActionToDamageInterceptEvent(InterceptDamage);
        }

        void Update()
        {
            _waitCount += Time.deltaTime;
        }
    }
}
