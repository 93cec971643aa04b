/*
 * Blocks CharaMove's forward acceleration while this trigger overlaps anything on the Floor layer.
 */
using UnityEngine;

public class WallDetector : MonoBehaviour
{
    [SerializeField] CharaMove charMove;

    /// <summary>
    /// A separate count from CharaMove's ground counter, so walls and floors are tracked apart.
    /// </summary>
    private int groundCount = 0;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Floor"))
        {
            // Counting overlaps means forward movement comes back only after the last overlapping
            // collider has left.
            groundCount++;
            if (groundCount > 0)
                charMove.SetCanForward(false);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Floor"))
        {
            groundCount--;
            // At 0 or below, forward movement is allowed again.
            if (groundCount <= 0)
                charMove.SetCanForward(true);
        }
    }
}
