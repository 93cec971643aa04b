/*
 * Damage receiver that can cut incoming directional damage by a set fraction when the hit lands in
 * a chosen zone around its sprite. EnableDamageIntercept stores the fraction, clamped to 0..1, and
 * the zone, which defaults to All. DisableDamageIntercept zeroes the fraction and turns the cut
 * off. TakeDamage scales the amount and raises onDamageIntercepted before passing the result on to
 * the base handler. The zone test compares the hit point with the centre of the sprite bounds,
 * mirroring x by facing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class Temp_DirectionalEntityDamageDetectorInterceptable : EntityDirectionalDamageDetect, IDirectionalDamageInterceptor
{
    protected float _interceptPercentage;
    protected bool _isActive;
    protected Direction interceptedDirection;
    SpriteRenderer _sr;
    event System.Action onDamageIntercepted;

    protected void DamageIntercepted()
    {
        // Does nothing when no action is registered.
        onDamageIntercepted?.Invoke();
    }

    public void EnableDamageIntercept(float interceptPercentage)
    {
        _interceptPercentage = Mathf.Clamp(interceptPercentage, 0, 1);
        _isActive = true;
        // This overload always resets the zone to All.
        interceptedDirection = Direction.All;
    }

    public void EnableDamageIntercept(float interceptPercentage, Direction interceptDirection)
    {
       // The order matters: the call above resets the zone to All, and the line below then
       // overwrites it.
       EnableDamageIntercept(interceptPercentage);
       interceptedDirection = interceptDirection; 
    }

    public void DisableDamageIntercept()
    {
        _interceptPercentage = 0;
        _isActive = false;
    }

    public void RegisterActionToDamageInterceptEvent(System.Action action)
    {
        onDamageIntercepted += action;
    }

    public void UnregisterActionToDamageInterceptEvent(System.Action action)
    {
        onDamageIntercepted -= action;
    }

    public override void TakeDamage(float damageValue, Vector2 hitPoint)
    {
        float damage = damageValue;

        Debug.Log($"Damage output on {damageValue} at {hitPoint}");
        if (_isActive && IsDamageIntercepted(hitPoint))
        {
            // 20 damage with an intercept of 0.25 becomes 15. An intercept of 1 gives 0.
            damage = damageValue * (1 - _interceptPercentage);
            DamageIntercepted();
        }


        // Called even when the damage is reduced to 0, so onTakeDamage still fires.
        base.TakeDamage(damage);

    }

    protected virtual bool IsDamageIntercepted(Vector2 hitPoint)
    {
        // All returns before the sprite is read, so this zone works without a SpriteRenderer.
        if(interceptedDirection == Direction.All)
        {
            return true;
        }

        // Other zones need the SpriteRenderer that Awake fetched from this same object.
        Vector2 playerCentre = _sr.bounds.center;
        Vector2 directionFromPlayer = hitPoint - playerCentre;

        // Multiplying by the sign of the x scale makes positive x always mean in front. Facing
        // left with scale -1, a hit 2 units to the left gives -2 × -1 = 2, which counts as front.
        directionFromPlayer.x *= transform.localScale.x / Mathf.Abs(transform.localScale.x);

        // A zero y counts as up and a zero x as front. Each check matches only its own zone, so
        // their order does not matter.
        if(directionFromPlayer.y >= 0 && directionFromPlayer.x >= 0 && interceptedDirection == Direction.FrontUp)
        {
            return true;
        }

        if (directionFromPlayer.y < 0 && directionFromPlayer.x >= 0 && interceptedDirection == Direction.FrontDown)
        {
            return true;
        }

        if (directionFromPlayer.y >= 0 && directionFromPlayer.x < 0 && interceptedDirection == Direction.BackUp)
        {
            return true;
        }

        if (directionFromPlayer.y < 0 && directionFromPlayer.x < 0 && interceptedDirection == Direction.BackDown)
        {
            return true;
        }

        // Single-axis zones test one axis only: Up and Down ignore x, and Front and Back ignore y.
        if (directionFromPlayer.y >= 0 && interceptedDirection == Direction.Up)
        {
            return true;
        }

        if (directionFromPlayer.y < 0 && interceptedDirection == Direction.Down)
        {
            return true;
        }

        if (directionFromPlayer.x >= 0 && interceptedDirection == Direction.Front)
        {
            return true;
        }

        if (directionFromPlayer.x < 0 && interceptedDirection == Direction.Back)
        {
            return true;
        }
        return false;
    }


    void Awake()
    {
        _sr = GetComponent<SpriteRenderer>();
    }
}
