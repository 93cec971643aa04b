/*
 * Variant of the charge that also turns the enemy to face its target before dashing, and raises
 * ChargeMoment just as the force is applied. The rest of the timing matches the base: direction is
 * chosen once, then delayBefore, the dash, a wait until horizontal speed stops, delayAfter, and
 * finally _actionDone is set.
 */
using System.Collections;
using AI;
using UnityEngine;
using UnityEngine.Events;

namespace FormaArcanum.EnemyActions
{
    public class ChargeAtPlayer_LockFacing : ChargeAtPlayer
    {
        [SerializeField] private Transform mainTransform;
        [SerializeField] private UnityEvent ChargeMoment;

        protected override IEnumerator ChargingCoroutine()
        {
            // Get direction
            float currentPosition = transform.position.x;
            float playerPosition = _AIManager.GetTarget().transform.position.x;
            float direction = Mathf.Sign(playerPosition - currentPosition);
            
            // Turn the enemy to face the player
            if (direction < 0)
            {
                // A negative x scale mirrors mainTransform to face left; the facing stays fixed
                // for the whole charge because direction is never recomputed.
                mainTransform.localScale = new Vector3(-1, 1, 1);
            }
            else
            {
                mainTransform.localScale = new Vector3(1, 1, 1);
            }
            
            // Wait
            yield return new WaitForSeconds(delayBefore);
            
            ChargeMoment.Invoke();

            // Dash!
            _RB2D.AddForce(direction * Vector2.right * chargePower * 30);
            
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
