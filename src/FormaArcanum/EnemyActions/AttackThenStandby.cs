/*
 * Enemy action that fires onAttack on start, then holds a directional guard until waitTime seconds
 * have passed. While guarding, ToggleGuard flips the blocked direction between front-up and
 * front-down, and each intercepted hit raises onGuard. The guard stays up after success until
 * StopAction disables it. The timer only advances while the component is enabled, since
 * EnemyAction turns enabled on and off around start and stop.
 */
using UnityEngine;
using UnityEngine.Events;

namespace FormaArcanum.EnemyActions
{
    public class AttackThenStandby : EnemyAction
    {
        [Range(0.1f, 10)]
        public float waitTime = 1;

        [SerializeField]
        private UnityEvent onAttack;
        
        [SerializeField]
        private UnityEvent onGuard;

        private float _waitCount;
        private IDirectionalDamageInterceptor _damageInterceptor;
        private bool _guarding;
        private bool _bottomGuardToggle;

        public void ToggleGuard()
        {
            if (_guarding)
            {
                // Inverts the current side, so front-up becomes front-down; when not guarding the
                // call does nothing, so a stray toggle before StartAction has no effect.
                SetDirectionToBlock(!_bottomGuardToggle);
            }
        }

        protected override void StartActionFunc()
        {
            onAttack.Invoke();
            _waitCount = 0;
            SetDirectionToBlock(false);
            _guarding = true;
        }

        protected override void StopActionFunc()
        {
            _damageInterceptor.DisableDamageIntercept();
            _guarding = false;
        }

        protected override ActionStatus GetActionStatus()
        {
            // The test is strictly greater: with waitTime 1 the action is still RUNNING at exactly
            // 1 second.
            if (_waitCount > waitTime)
            {
                return ActionStatus.SUCCESS;
            }
            return ActionStatus.RUNNING;
        }

        private void SetDirectionToBlock(bool guardBottom)
        {
            _bottomGuardToggle = guardBottom;
            
            if (!_bottomGuardToggle)
            {
                _damageInterceptor.EnableDamageIntercept(1, Direction.FrontUp);
            }
            else
            {
                _damageInterceptor.EnableDamageIntercept(1, Direction.FrontDown);
            }
        }
        
        private void InterceptDamage()
        {
            onGuard.Invoke();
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
