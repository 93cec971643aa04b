/*
 * Deals damageValue to any Enemy-tagged collider that enters this trigger, by sending a damage
 * message to the root object of that collider's hierarchy together with the collider point closest
 * to this attack.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
namespace Entity.Damage
{
    public class PelronorAttack : MonoBehaviour
    {
        public float damageValue;
        protected virtual void OnTriggerEnter2D(Collider2D col)
        {
            if (col.CompareTag("Enemy"))
            {
                // Only the root GameObject receives the message, so the enemy's damage handler
                // must sit on its top-level object and not on the child collider.
                ExecuteEvents.Execute<IDirectionalDamagable>(
                    target: col.transform.root.gameObject, eventData: null,
                    functor: (x, y) =>
                    {
                        x.TakeDamage(damageValue, col.ClosestPoint(transform.position));
                    });
            }
        }
    }

}
