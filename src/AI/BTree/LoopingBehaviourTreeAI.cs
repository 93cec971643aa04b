/*
 * Wraps a tree as the processor an AIManager calls every frame, and remembers the last status of
 * the root.
 */
using UnityEngine;

/// <summary>
/// An artificial intelligence that works on the behaviour tree model. Looping
/// meaning that once the tree processing reaches a state of sucess or failure,
/// it is going to rerun the tree.
/// </summary>
namespace AI.BTree
{
    public class LoopingBehaviourTreeAI : IArtificialIntelligenceProcessor
    {
        private BehaviourTree _tree;
        private Status _treeStatus;

        public LoopingBehaviourTreeAI(BehaviourTree tree)
        {
            _tree = tree;
        }

        public void RunAI()
        {
            _treeStatus = Status.RUNNING;
        }

        public void Process()
        {
            // After a SUCCESS or FAILURE the status is reset before the next pass. Because every
            // composite resets its own index when it finishes, the tree then starts again from its
            // first leaf.
            if (_treeStatus != Status.RUNNING)
            {
                RunAI();
            }
            _treeStatus = _tree.Process();
        }

        public string PrintTree()
        {
            return _tree.PrintTree();
        }
    }
}
