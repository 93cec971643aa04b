/*
 * Starts a scripted conversation the first time a Player-tagged collider enters this trigger. It
 * passes the speakers and, when one is assigned, the director that the story's Action tags play.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

public class DialogueScenarioTrigger : MonoBehaviour
{
    [SerializeField] private List<Actors> actorList;

    [SerializeField] private TextAsset inkJSON; //Speach and choices

    [SerializeField] private PlayableDirector director; //If it's actioning animation

    private bool isPlayed;

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag.Equals("Player") && !isPlayed)
        {
            if (!director)
            {
                DialogueManager.Instance.EnterDialogue(inkJSON, actorList);
            } else
            {
                DialogueManager.Instance.EnterDialogue(inkJSON, actorList, director);
            }
            // isPlayed is never reset here, so re-entering the trigger does not replay the
            // conversation.
            isPlayed = true;
        }
    }
}
