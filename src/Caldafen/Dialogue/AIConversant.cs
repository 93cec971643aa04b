/*
 * NPC side of a conversation. On Interact it hands its dialogue and itself to the linked player
 * conversant, and does nothing if either of them is unassigned.
 */
using UnityEngine;

namespace Caldafen.Dialogue
{
    public class AIConversant : MonoBehaviour
    {
        [SerializeField] Dialogue npcDialogue;
        [SerializeField] PlayerConversant playerConversant;
        [SerializeField] string conversantName;
        public void Interact()
        {
            if (!npcDialogue)
            {
                return;
            }
            if (playerConversant)
            {
                playerConversant.StartDialogue(this, npcDialogue);
            }

        }

        public string GetName()
        {
            // The speaker name comes from the inspector field, not from the GameObject's name.
            return conversantName;
        }
    }
}
