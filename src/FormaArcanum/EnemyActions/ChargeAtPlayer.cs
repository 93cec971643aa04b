/*
 * Enemy action that dashes horizontally toward the manager's current target. Start clears
 * _actionDone and launches a coroutine. The coroutine picks the direction once and waits
 * delayBefore. It then applies a force to the parent's Rigidbody2D, waits until horizontal speed
 * falls below 0.001, and waits delayAfter before marking the action done. Ticks report RUNNING
 * until that flag is set.
 */
using System;
using System.Collections;
using AI;
using UnityEngine;
using UnityEngine.Events;

namespace FormaArcanum.EnemyActions
{
    public class ChargeAtPlayer : EnemyAction
    {
        [Range(1, 20)]
        public float chargePower = 10;
        [Range(0.1f, 3)]
        public float delayBefore = 1;
        [Range(0.1f, 3)]
        public float delayAfter = 1;

        [SerializeField] private UnityEvent onStartCharge;
        [SerializeField] private UnityEvent onStopCharge;

        protected bool _actionDone;

        protected Rigidbody2D _RB2D;
        protected override void StartActionFunc()
        {
            onStartCharge.Invoke();
            _actionDone = false;
            StartCoroutine(ChargingCoroutine());
        }
        
        protected override void StopActionFunc()
        {
            onStopCharge.Invoke();
        }
        
        protected override ActionStatus GetActionStatus()
        {
            if (_actionDone)
            {
                return ActionStatus.SUCCESS;
            }
            return ActionStatus.RUNNING;
        }

        protected override void Awake()
        {
            base.Awake();
            _RB2D = transform.parent.GetComponent<Rigidbody2D>();
        }

        protected virtual IEnumerator ChargingCoroutine()
        {
            // Get direction
            float currentPosition = transform.position.x;
            float playerPosition = _AIManager.GetTarget().transform.position.x;
            // Gives -1 or 1; Mathf.Sign returns 1 for zero, so when both x positions are equal the
            // dash goes right.
            float direction = Mathf.Sign(playerPosition - currentPosition);

            // Wait
            yield return new WaitForSeconds(delayBefore);

            // Dash!
            _RB2D.AddForce(direction * Vector2.right * chargePower * 30);
            
            // The do-while yields before its first check, so speed is only read after a frame has
            // passed since the force was added; the loop ends once the absolute x velocity drops
            // below 0.001.
            do
            {
                yield return new WaitForEndOfFrame();
            } while (Mathf.Abs(_RB2D.velocity.x) >= 0.001f);
            
            // Wait
            yield return new WaitForSeconds(delayAfter);

            _actionDone = true;
        }
    }
}
