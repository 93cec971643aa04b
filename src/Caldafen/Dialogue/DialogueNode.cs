/*
 * Asset for one line of dialogue. It stores the text, who speaks, the string keys of the nodes
 * that may follow, an editor rectangle, optional action names for entering and leaving the node,
 * and a condition that decides whether the node is available.
 */
using System.Collections.Generic;
using UnityEngine;
using Caldafen.Core;
namespace Caldafen.Dialogue
{
    public class DialogueNode : ScriptableObject
    {
        [SerializeField] bool isPlayerSpeaking = false;
        /// <summary>
        /// Stored alongside isPlayerSpeaking, but only isPlayerSpeaking is exposed by this class.
        /// </summary>
        [SerializeField] SPEAKER speaker = SPEAKER.PLAYER;
        [SerializeField] string text;
        /// <summary>
        /// Following nodes are held as strings, not as node references.
        /// </summary>
        [SerializeField] List<string> children = new List<string>();
        /// <summary>
        /// The default rectangle is 200 by 100, placed at the origin.
        /// </summary>
        [SerializeField] Rect rect = new Rect(0, 0, 200, 100);
        [SerializeField] string onEnterAction;
        [SerializeField] string onExitAction;
        [SerializeField] Condition condition;

        public string GetText()
        {
            return text;
        }

        public List<string> GetChildren()
        {
            return children;
        }
        public Rect GetRect()
        {
            return rect;
        }

        public bool IsPlayerSpeaking()
        {
            return isPlayerSpeaking;
        }

        public string GetOnEnterAction()
        {
            return onEnterAction;
        }

        public string GetOnExitAction()
        {
            return onExitAction;
        }

        public bool CheckCondition(IEnumerable<IPredicateEvaluator> evaluators)
        {
            // Delegates to Condition.Check, so a condition with no clauses returns true.
            return condition.Check(evaluators);
        }

        enum SPEAKER
        {
            PLAYER,
            SPEAKER1,
            SPEAKER2,
            SPEAKER3,
            SPEAKER4,
            SPEAKER5
        }
    }
}
