/*
 * Per-clip tween settings: start and end transforms, which channels to tween, and a curve.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;

[Serializable]
public class TransformTweenBehaviour : PlayableBehaviour
{
    public Transform startLocation;
    public Transform endLocation;
    public bool shouldTweenPosition;
    public bool shouldTweenRotation;
    public AnimationCurve curve;
}
