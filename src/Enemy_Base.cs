/*
 * Base enemy whose HP is refilled on each enable. It has empty virtual hooks for entering and
 * leaving a detection range, and damage that deactivates the object once HP reaches zero.
 */
using UnityEngine;

public class Enemy_Base : MonoBehaviour
{
    [SerializeField] private float maxHP;
    /// <summary>
    /// When set in the inspector, GetHit ignores all damage.
    /// </summary>
    [SerializeField] private bool isInvincible;
    private bool currInvincible;

    private float currHP;

    private void Start()
    {

    }

    private void OnEnable()
    {
        currHP = maxHP;
        currInvincible = false;
    }



    // Update is called once per frame
    private void Update()
    {

    }

    public virtual void DetectExit()
    {

    }

    // called only from the detection range
    public virtual void DetectEnter()
    {

    }

    public virtual void GetHit()
    {
        // A hit with no amount counts as 1 damage.
        GetHit(1f);
    }

    public virtual void GetHit(float damage)
    {
        if (!isInvincible)
        {
            currHP -= damage;
            // With maxHP 3, three default hits bring HP to 0 and deactivate the enemy; OnEnable
            // restores full HP if it is enabled again.
            if (currHP <= 0)
                EnemyDeath();
        }
    }

    public void DebugPrint()
    {
        Debug.Log("Print here");
    }

    protected virtual void EnemyDeath()
    {
        gameObject.SetActive(false);
    }
}
