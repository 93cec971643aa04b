/*
 * Damage contract that also receives the hit point of each blow.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public interface IDirectionalDamagable : IEventSystemHandler
{
    public void TakeDamage(float damageValue, Vector2 hitPoint);
}
