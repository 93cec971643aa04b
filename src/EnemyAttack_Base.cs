/*
 * Deals its damage once per enable, to the first collider that enters its trigger, through that
 * collider's CharaStats. Re-enabling the object re-arms it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EnemyAttack_Base : MonoBehaviour
{
    [SerializeField] private float damage;
    private bool hasHit;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!hasHit)
        {
            // The entering collider must carry CharaStats.
            collision.GetComponent<CharaStats>().UpdateHP(-damage);
            hasHit = true;
        }
    }

    private void OnEnable()
    {
        hasHit = false;
    }
}
