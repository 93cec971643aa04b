/*
 * Shows a cue while the player is inside this trigger and no dialogue is running. On a submit
 * press it moves the dialogue box to the cue and starts this NPC's Ink story.
 */
using UnityEngine;

public class DialogueNPCTrigger : MonoBehaviour
{
    [Header("Visual Cue")]
    [SerializeField] private GameObject visualCue;

    [Header("Ink JSON")]
    [SerializeField] private TextAsset inkJSON;

    private bool playerInRange;

    private void Awake()
    {
        playerInRange = false;
        visualCue.SetActive(false);
    }

    private void Update()
    {
        if (playerInRange && !DialogueManager.Instance.dialogueIsPlaying)
        {
            visualCue.SetActive(true);
            // This read consumes the press, so DialogueManager's Update cannot also treat it as an
            // advance in the same frame.
            if(DialogueManager.Instance.GetSubmitPressed())
            {
                DialogueManager.Instance.SetDialoguePosition(visualCue.transform.position);
                DialogueManager.Instance.EnterDialogue(inkJSON);
            }
        } else
        {
            visualCue.SetActive(false);
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        // Only colliders tagged Player change the range flag.
        if(collider.gameObject.tag.Equals("Player"))
        {
            playerInRange = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.gameObject.tag.Equals("Player"))
        {
            playerInRange = false;
        }
    }
}
