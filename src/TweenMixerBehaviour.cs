/*
 * Runs every timeline frame for a TweenTrack. It reads the Transform bound to the track, then each
 * input clip's TransformTweenBehaviour and weight, summing the weights.
 */
using UnityEngine;
using UnityEngine.Playables;

public class TweenMixerBehaviour : PlayableBehaviour 
{
    Transform trackBinding; 

    // Called every frame that the timeline is playing.  Frame data holds information relavent to the current frame. 
    // NOTE : use playerData to retrieve the track binding. 
    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {        
        trackBinding = playerData as Transform;        
        // Frames on a track with no Transform bound return immediately.
        if (trackBinding == null) return;

        int inputCount = playable.GetInputCount();

        float totalWeight = 0f;
        

        for (int i = 0; i < inputCount; ++i)
        {
            // The cast requires every input to be a ScriptPlayable carrying a
            // TransformTweenBehaviour.
            var clip = (ScriptPlayable<TransformTweenBehaviour>)playable.GetInput(i);
            float inputWeight = playable.GetInputWeight(i); // these are the weights you can use to determine how to blend.
            TransformTweenBehaviour tween = clip.GetBehaviour();
            totalWeight += inputWeight;
        }        
    }    
}
