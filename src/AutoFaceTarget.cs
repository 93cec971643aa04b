/*
 * Turns this object to face a detected target after a delay. Update polls the detector. On first
 * detection it stores the target, records which side the target is on and schedules a flip. Each
 * time the target crosses sides it restarts the delay for the new side. When detection ends it
 * cancels any pending flip and forgets the target.
 */
using FormaArcanum;
using System.Collections;
using UnityEngine;

public class AutoFaceTarget : MonoBehaviour
{
    [SerializeField] private PelronorDetector _playerDetector;
    [Range(0f,5f)] public float changeDirectionDelay = 1f;
    private GameObject _target;
    private bool _followingTarget;
    private bool _faceRight;

    private void SetTarget(GameObject target)
    {
        _target = target;
        _followingTarget = true;
        _faceRight = TargetIsOnTheRight();
        StartCoroutine(FaceDirectionDelayed(_faceRight));
    }

    private void UnsetTarget()
    {
        StopAllCoroutines();
        _target = null;
        _followingTarget = false;
    }

    /// <summary>
    /// Every side change stops and restarts this coroutine, so a side is applied only if it holds
    /// for the whole changeDirectionDelay.
    /// </summary>
    private IEnumerator FaceDirectionDelayed(bool faceRight)
    {
        yield return new WaitForSeconds(changeDirectionDelay);
        FaceProperDirection(faceRight);
    }

    private void FaceProperDirection(bool faceRight)
    {
        // Keeps the scale's magnitude and sets only its sign: x = -2 with faceRight true becomes
        // 2.
        float horizontalScale = Mathf.Abs(transform.localScale.x) * (faceRight ? 1f : -1f);
        transform.localScale = new Vector3(horizontalScale, transform.localScale.y, transform.localScale.z);
    }

    private bool TargetIsOnTheRight() { return GameHelper.IsFacingRight(transform.position, _target.transform.position); }

    private void Update()
    {
        // Detection is polled every frame, so SetTarget runs once per detection and UnsetTarget
        // once per loss.
        if (_playerDetector.Detected && !_followingTarget) SetTarget(_playerDetector.Target);
        if (!_playerDetector.Detected && _followingTarget) UnsetTarget();

        if (!_followingTarget) return;

        if(_faceRight && !TargetIsOnTheRight())
        {
            _faceRight = false;
            StopAllCoroutines();
            StartCoroutine(FaceDirectionDelayed(_faceRight));
        }
        else if (!_faceRight && TargetIsOnTheRight())
        {
            _faceRight = true;
            StopAllCoroutines();
            StartCoroutine(FaceDirectionDelayed(_faceRight));
        }
    }
}
