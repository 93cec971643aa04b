/*
 * Checkpoint trigger that registers itself with CheckPointSystem as the respawn point whenever a
 * collider tagged Player enters it.
 */
using UnityEngine;

public class CheckPointObject : MonoBehaviour
{
    [SerializeField] private Transform respawnLocation;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            CheckPointSystem.mainCPS.RegisterLastCPO(this);
        }
    }

    public Transform GetRespawnLocation()
    {
        return respawnLocation;
    }
}
