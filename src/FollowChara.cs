/*
 * Drives a separate CamTarget object, which CameraManager parents the camera to. camColliders
 * holds the colliders currently overlapping this object's trigger. While following, each
 * LateUpdate puts the target on this object, unless the object has left all of those colliders;
 * then the target is pinned to the nearest point of the last one it left. StartFollowing creates
 * the target once and hands it to CameraManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class FollowChara : MonoBehaviour
{
    private Transform target;

    /// <summary>
    /// Passed to CameraManager.SetSpeed as the fraction of the remaining offset closed each frame.
    /// </summary>
    [SerializeField] [Range(0.01f, 1f)] private float followSpeed;
    [SerializeField] private bool isFollowing;
    [SerializeField] private string[] colliderNames;

    private Vector3 camVelocity = Vector3.zero;
    private List<Collider2D> camColliders = new List<Collider2D>();
    private Collider2D lastExited;

    public void StartFollowing()
    {
        isFollowing = true;

        // Created only on the first call and reused afterwards; StopFollowing leaves it where it
        // is.
        if (target == null)
        {
            Debug.Log("Callled on " + Time.time);
            GameObject newTarget = new GameObject("CamTarget");

            target = newTarget.transform;
        }

        if (CameraManager.singleton != null)
        {
            CameraManager.singleton.FollowPoint(target);
            CameraManager.singleton.SetSpeed(followSpeed);
        }    
        else
        Debug.LogWarning("CameraManager is missing - field camera system will not be working");
    }

    public void StopFollowing()
    {
        isFollowing = false;
    }

    public void FollowingToggle()
    {
        if (isFollowing)
            StopFollowing();
        else
            StartFollowing();
    }


    private void LateUpdate()
    {
        if (target != null && isFollowing)
        {
            // lastExited starts null, so the target follows freely until the first collider is
            // left.
            if (camColliders.Count > 0 || lastExited == null)
            {
                target.position = transform.position;
            }
            else
            {
                // If the player walks past the right edge of the last area at x = 10, the target
                // stays at x = 10. It keeps this object's z.
                Vector3 closestPointToLastCollider = lastExited.ClosestPoint(transform.position);
                target.position = new Vector3(closestPointToLastCollider.x, closestPointToLastCollider.y, transform.position.z);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The Contains check keeps each collider in the list only once.
        if (!camColliders.Contains(collision))
        {
            camColliders.Add(collision);
        
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (camColliders.Contains(collision))
        {
            camColliders.Remove(collision);
            // Only colliders that were tracked become lastExited.
            lastExited = collision;
        }
    }
}
