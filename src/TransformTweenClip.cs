/*
 * Clip of a TweenTrack. It holds the tween settings as a template, which CreatePlayable copies into
 * the ScriptPlayable that TweenMixerBehaviour reads as its input.
 */
using UnityEngine;
using UnityEngine.Playables;

public class TransformTweenClip : PlayableAsset
{
    public TransformTweenBehaviour template = new TransformTweenBehaviour();

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        return ScriptPlayable<TransformTweenBehaviour>.Create(graph, template);
    }
}
