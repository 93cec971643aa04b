/*
 * Enemy action that guards with a directional shield while waiting for the player detector to see
 * someone. Start sets the block to front-up, and ToggleGuard swaps between front-up and front-down
 * only while guarding. Each tick checks the detector. On detection it stores the detected target
 * on the AI manager before reporting success, so later actions can read it through GetTarget.
 */
using UnityEngine;
using UnityEngine.Events;

namespace FormaArcanum.EnemyActions
{
    public class BigShieldWaiting : EnemyAction
    {
        [SerializeField] private PelronorDetector playerDetector;
        
        [SerializeField]
        private UnityEvent onGuard;

        private IDirectionalDamageInterceptor _damageInterceptor;
        private bool _guarding;
        private bool _bottomGuardToggle;

        public void ToggleGuard()
        {
            if (_guarding)
            {
                SetDirectionToBlock(!_bottomGuardToggle);
            }
        }

        protected override void StartActionFunc()
        {
            SetDirectionToBlock(false);
            _guarding = true;
        }

        protected override void StopActionFunc()
        {
            // The guard is dropped only here, so it stays up through success until this action is
            // stopped.
            _damageInterceptor.DisableDamageIntercept();
            _guarding = false;
        }

        protected override ActionStatus GetActionStatus()
        {
            if (playerDetector.Detected)
            {
                // The target is set before success is returned, because actions such as
                // ChargeAtPlayer read it from the manager through GetTarget.
                _AIManager.SetTarget(playerDetector.Target);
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
    }
}
