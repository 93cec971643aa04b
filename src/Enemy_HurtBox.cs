/*
 * Forwards hits to the assigned enemy, with or without a damage value.
 */
using UnityEngine;

public class Enemy_HurtBox : MonoBehaviour
{
    [SerializeField] private Enemy_Base targetEnemy;

    public void TriggerHit()
    {
        targetEnemy.GetHit();
    }

    public void TriggerHit(float damage)
    {
        Debug.Log("Enemy Hurtbox activated");
        targetEnemy.GetHit(damage);
    }
}
