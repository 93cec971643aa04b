/*
 * Asset holding the nodes of one conversation. The first node is the root, and a node's children
 * are found by the keys that DialogueNode.GetChildren returns, which are the child nodes' names.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Caldafen.Dialogue
{
    public class Dialogue : ScriptableObject
    {
        [SerializeField] List<DialogueNode> nodes = new List<DialogueNode>();

        public DialogueNode GetRootNode()
        {
            return nodes[0];
        }

        public IEnumerable<DialogueNode> GetAllChildren(DialogueNode parentNode)
        {
            foreach (string childID in parentNode.GetChildren())
            {
                DialogueNode child = nodes.Find(node => node.name == childID);
                if (child != null)
                {
                    yield return child;
                }
            }
        }
    }
}
