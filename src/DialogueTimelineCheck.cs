/*
 * Check pauses the director's root playable at speed 0 and reports the animation as finished, so
 * the next dialogue line shows. A later Action tag sets the speed back to 1.
 */
using UnityEngine;
using UnityEngine.Playables;

public class DialogueTimelineCheck : MonoBehaviour
{
    [SerializeField] private PlayableDirector director;
    private bool directorExist = false;
    // Start is called before the first frame update
    void Start()
    {
        if (!director)
        {
            // Falls back to a director on the same object; directorExist records whether one was
            // found.
            director = gameObject.GetComponent<PlayableDirector>();
        }

        if (!director)
        {
            Debug.LogError("No director for this function!");
            return;
        } else
        {
            directorExist = true;
        }
    }

    public void Check()
    {
        //https://docs.unity3d.com/Manual/TimelineOptimizingPerformance.html
        director.playableGraph.GetRootPlayable(0).SetSpeed(0);
        DialogueManager.Instance.AdvanceDialogue(true);
    }
}
