/*
 * Directional receiver that logs where the hit came from, then passes only the amount to the plain
 * TakeDamage.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class EntityDirectionalDamageDetect : EntityDamageDetector, IDirectionalDamagable
{
    public virtual void TakeDamage(float damageValue, Vector2 hitPoint)
    {
        Debug.Log("Damage came from (" + hitPoint.x + ", " + hitPoint.y + ")");
        TakeDamage(damageValue);
    }
}
