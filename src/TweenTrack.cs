/*
 * Declares a timeline track that binds to a Transform and accepts TransformTweenClip clips.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[TrackClipType(typeof(TransformTweenClip))]
[TrackBindingType(typeof(Transform))]
public class TweenTrack : TrackAsset 
{
    // called every time the graph is built, and returns a playable that represents the track. Create a mixer with one less input than num clips (needed for blending) 
    // since we are customizing, we no longer need to use the base class's (TrackAsset) CreateTrackMixer option.
    public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
    {        
        // Builds its mixer as a TweenMixerBehaviour playable with the input count that Timeline
        // supplies for the track.
        return ScriptPlayable<TweenMixerBehaviour>.Create(graph, inputCount);        
    }    
}
