/*
 * Player attack hitbox. On touching a collider tagged Enemy, it sends directional damage, with the
 * point on that collider nearest this hitbox, to every IDirectionalDamagable on the object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Entity.Damage;

public class Pelronor_AttackHitbox : PelronorAttack
{
    protected override void OnTriggerEnter2D(Collider2D col)
    {
        if (col.CompareTag("Enemy"))
        {
            ExecuteEvents.Execute<IDirectionalDamagable>(col.gameObject, null, (x, y) => x.TakeDamage(damageValue, col.ClosestPoint(transform.position)));

            if (col.GetComponent<Enemy_HurtBox>() != null)
            {
                // Enemies with an Enemy_HurtBox are also hit through TriggerHit, in addition to
                // the interface route above.
                col.GetComponent<Enemy_HurtBox>().TriggerHit(damageValue);
            }
        }
    }
}
