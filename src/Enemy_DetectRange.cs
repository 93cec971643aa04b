/*
 * Forwards every trigger entry and exit on this range to the linked enemy's DetectEnter and
 * DetectExit, without filtering by tag or layer.
 */
using UnityEngine;

public class Enemy_DetectRange : MonoBehaviour
{
    [SerializeField] private Enemy_Base enemyBase;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        enemyBase.DetectEnter();
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        enemyBase.DetectExit();
    }
}
