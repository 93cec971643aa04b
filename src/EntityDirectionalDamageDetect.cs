using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class EntityDirectionalDamageDetect : EntityDamageDetector, IDirectionalDamagable
{
    public virtual void TakeDamage(float damageValue, Vector2 hitPoint)
    {
        string receviedDamaged = "Damage came from (" + hitPoint.x + ", " + hitPoint.y + ")";
        Debug.Log(receviedDamaged);
        TakeDamage(damageValue);
    }
}
