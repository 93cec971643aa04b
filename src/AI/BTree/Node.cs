/*
 * Common base for tree nodes. It holds the child list, the raw name and the index of the child
 * being processed, which composites advance between frames.
 */
using System.Collections.Generic;

namespace AI.BTree
{
    public abstract class Node
    {
        protected List<Node> children = new List<Node>();
        protected string name;
        protected int currChild = 0;
        public abstract Status Process();
        /// <summary>
        /// Subclasses override Name to build on the name field; the base auto-property has its own
        /// storage, separate from that field.
        /// </summary>
        public virtual string Name { get; set; }
        public Node()
        {

        }
        public Node(string name)
        {
            this.name = name;
        }

        public int GetChildCount() { return children.Count; }

        /// <summary>
        /// Returns the live list, so any changes a caller makes alter the tree.
        /// </summary>
        public List<Node> GetChildren() { return children; }
        public void AddChild(Node node)
        {
            children.Add(node);
        }
    }
}
