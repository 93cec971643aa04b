/*
 * Counts floor contacts for CharaMove: every collider on the Floor layer adds one on entering this
 * trigger and removes one on leaving it.
 */
using UnityEngine;

public class FloorDetector : MonoBehaviour
{
    [SerializeField] private CharaMove charMove;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Floor"))
        {
            // A count rather than a flag keeps the character grounded while it crosses from one
            // floor collider to an adjoining one.
            charMove.GroundCountChange(1);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Floor"))
        {
            charMove.GroundCountChange(-1);
        }    
    }
}
