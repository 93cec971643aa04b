/*
 * Decides whether a hit on this enemy is blocked or passed to the enemy as damage. The hit point
 * becomes an offset in the enemy's own facing frame. That offset is split into front/back and
 * up/down halves and compared with interceptedDirection. Hits that arrive while _isActive is false
 * are dropped without effect.
 */
using UnityEngine;

public class DirectionalDamageVar1 : Temp_DirectionalEntityDamageDetectorInterceptable
{
    [SerializeField] private Enemy_Base enemyBase;


    public override void TakeDamage(float damageValue, Vector2 hitPoint)
    {
        if(_isActive)
        {
            if(IsDamageIntercepted(hitPoint)) 
            {
                DamageIntercepted();
                Debug.Log("Damage intercepted");
            }
            else
            {
                Debug.Log("Damage output on " + damageValue + " at " + hitPoint);
                enemyBase.GetHit(damageValue);
            }
        }
    }
    protected override bool IsDamageIntercepted(Vector2 hitPoint)
    {
        if (interceptedDirection == Direction.All)
        {
            return true;
        }

        // The offset is measured from this object's position, but the facing is taken from
        // enemyBase's scale.
        Vector2 direction = hitPoint - new Vector2(transform.position.x, transform.position.y);

        // Multiplying by the sign of the enemy's scale x makes positive x mean in front: with
        // scale x -1, a hit at offset x -0.5 becomes 0.5, which is the front.
        direction.x *= enemyBase.transform.localScale.x / Mathf.Abs(enemyBase.transform.localScale.x);
        // Offsets of exactly zero count as front and up.
        if (direction.y >= 0 && direction.x >= 0 && interceptedDirection == Direction.FrontUp)
        {
            return true;
        }
        else if (direction.y < 0 && direction.x >= 0 && interceptedDirection == Direction.FrontDown)
        {
            return true;
        }
        else if (direction.y >= 0 && direction.x < 0 && interceptedDirection == Direction.BackUp)
        {
            return true;
        }
        else if (direction.y < 0 && direction.x < 0 && interceptedDirection == Direction.BackDown)
        {
            return true;
        }
        else if (direction.y >= 0 && interceptedDirection == Direction.Up)
        {
            return true;
        }
        else if (direction.y < 0 && interceptedDirection == Direction.Down)
        {
            return true;
        }
        else if (direction.x >= 0 && interceptedDirection == Direction.Front)
        {
            return true;
        }
        else if (direction.x < 0 && interceptedDirection == Direction.Back)
        {
            return true;
        }
        return false;
    }
}
