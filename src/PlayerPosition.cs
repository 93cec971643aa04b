/*
 * Publishes the last instance to start as activePosition, which checkpoint respawn and the
 * charger's aiming read.
 */
using UnityEngine;

public class PlayerPosition : MonoBehaviour
{
    public static PlayerPosition activePosition;

    private void Start()
    {
        activePosition = this;
    }
}
