/*
 * Contract for objects that take plain damage amounts with no direction, usable as an event-system
 * handler.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public interface IDamagable : IEventSystemHandler
{
    void TakeDamage(float damageValue);
}
