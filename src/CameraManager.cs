/*
 * Keeps the camera parented to a follow target and, every LateUpdate, eases its local position
 * toward zero so that it glides onto the target.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public static CameraManager singleton;
    private Transform target;

    private float camSpeed;

    private void Awake()
    {
        singleton = this;
    }

    // Update is called once per frame
    private void LateUpdate()
    {
        // Each frame this closes the fraction camSpeed of the remaining offset. At 0.1 a 10-unit
        // offset becomes 9, then 8.1, and so on. At 0 the camera does not move.
        transform.localPosition = Vector3.Lerp(transform.localPosition, Vector3.zero, camSpeed);
    }


    public void FollowPoint(Transform newTarget, float followSpeed)
    {
        target = newTarget;
        // Reparenting keeps the world position, so the old offset becomes a local offset that
        // LateUpdate then removes.
        transform.parent = target;
        camSpeed = followSpeed;
    }

    public void FollowPoint(Transform newTarget)
    {
        target = newTarget;
        transform.parent = target;
    }

    public void SetSpeed(float newValue)
    {
        // Only this path clamps to 0..1; the two-argument FollowPoint stores followSpeed as given.
        camSpeed = Mathf.Clamp01(Mathf.Abs(newValue));
    }
}
