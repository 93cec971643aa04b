/*
 * Root node of a behaviour tree. Processing delegates to the current child, and PrintTree renders
 * the node names as an indented outline.
 */
using System.Collections.Generic;
using UnityEngine;


namespace AI.BTree
{
    public class BehaviourTree : Node
    {
        public BehaviourTree()
        {
            name = "Tree";
        }

        public BehaviourTree(string name)
        {
            this.name = name;
        }
        public override Status Process()
        {
            // currChild is never advanced in this class, so only the first child runs, and at
            // least one child must be added before processing.
            return children[currChild].Process();
        }

        public string PrintTree()
        {
            return PrintTreeRecursive("", children, 0);
        }

        private string PrintTreeRecursive(string str, List<Node> children, int level)
        {
            foreach (Node child in children)
            {
                // Three spaces per depth level: the root's children get none, their children get
                // three, and grandchildren get six.
                str += new string(' ', level * 3); // add indentation
                str += child.Name + "\n"; // add name 

                if (child.GetChildCount() > 0)
                {
                    // traverse the child nodes 
                    str = PrintTreeRecursive(str, child.GetChildren(), level + 1);
                }
            }

            return str;
        }
    }
}
