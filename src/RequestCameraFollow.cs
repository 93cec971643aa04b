/*
 * Starts the referenced FollowChara following at Start; standingCamPoint is not read here.
 */
using UnityEngine;

public class RequestCameraFollow : MonoBehaviour
{
    [SerializeField] private FollowChara followerScript;
    [SerializeField] private Transform standingCamPoint;

    private void Start()
    {
        followerScript.StartFollowing();
    }
}
