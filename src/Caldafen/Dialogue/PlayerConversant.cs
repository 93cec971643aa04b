/*
 * Player side of a conversation. StartDialogue begins at the dialogue's root node; Next moves on to
 * the player's choices when the current node has any, else to the next NPC node, and quits when
 * there is none. Only nodes whose condition passes against the IPredicateEvaluator components on
 * this object are offered. Entering and leaving a node fires its action names through the NPC's
 * DialogueTrigger components.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Caldafen.Core;

namespace Caldafen.Dialogue
{
    public class PlayerConversant : MonoBehaviour
    {
        [SerializeField] string playerName;
        Dialogue currentDialogue;
        DialogueNode currentNode;
        AIConversant currentConversant;
        bool isChoosing;

        public void StartDialogue(AIConversant newConversant, Dialogue newDialogue)
        {
            currentConversant = newConversant;
            currentDialogue = newDialogue;
            currentNode = currentDialogue.GetRootNode();
            isChoosing = false;
            TriggerAction(currentNode.GetOnEnterAction());
        }

        public bool IsActive()
        {
            return currentDialogue != null;
        }

        public bool IsChoosing()
        {
            return isChoosing;
        }

        public string GetText()
        {
            return currentNode.GetText();
        }

        public string GetCurrentConversantName()
        {
            return isChoosing ? playerName : currentConversant.GetName();
        }

        public IEnumerable<DialogueNode> GetChoices()
        {
            return FilterOnCondition(currentDialogue.GetAllChildren(currentNode)).Where(node => node.IsPlayerSpeaking());
        }

        public void SelectChoice(DialogueNode chosenNode)
        {
            currentNode = chosenNode;
            TriggerAction(currentNode.GetOnEnterAction());
            isChoosing = false;
            Next();
        }

        public void Next()
        {
            if (GetChoices().Any())
            {
                isChoosing = true;
                TriggerAction(currentNode.GetOnExitAction());
                return;
            }

            DialogueNode next = FilterOnCondition(currentDialogue.GetAllChildren(currentNode)).FirstOrDefault(node => !node.IsPlayerSpeaking());
            TriggerAction(currentNode.GetOnExitAction());
            if (next == null)
            {
                Quit();
                return;
            }
            currentNode = next;
            TriggerAction(currentNode.GetOnEnterAction());
        }

        public void Quit()
        {
            currentDialogue = null;
            currentNode = null;
            currentConversant = null;
            isChoosing = false;
        }

        IEnumerable<DialogueNode> FilterOnCondition(IEnumerable<DialogueNode> nodes)
        {
            IPredicateEvaluator[] evaluators = GetComponents<IPredicateEvaluator>();
            return nodes.Where(node => node.CheckCondition(evaluators));
        }

        void TriggerAction(string action)
        {
            if (string.IsNullOrEmpty(action))
            {
                return;
            }
            foreach (DialogueTrigger trigger in currentConversant.GetComponents<DialogueTrigger>())
            {
                trigger.Trigger(action);
            }
        }
    }
}
