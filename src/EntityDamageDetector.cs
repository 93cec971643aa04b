/*
 * Damage receiver reached through IDamagable. It logs the amount and fires onTakeDamage, which
 * passes no value to its listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class EntityDamageDetector : MonoBehaviour, IDamagable
{
    public UnityEvent onTakeDamage;

    public virtual void TakeDamage(float damageValue)
    {
        Debug.Log("Took " + damageValue + " damage!");
        onTakeDamage.Invoke();
    }
}
