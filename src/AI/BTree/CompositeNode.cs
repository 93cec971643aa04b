/*
 * Base for nodes that accept several children at once and append them in the given order.
 */
using System.Collections.Generic;

namespace AI.BTree
{
    public abstract class CompositeNode : Node
    {
        public void AddChildren(params Node[] nodes)
        {
            children.AddRange(nodes);
        }
    }
}
