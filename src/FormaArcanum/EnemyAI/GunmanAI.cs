/*
 * Gunman enemy: one looping sequence of wait, stand, shoot, crouch and shoot again, where any
 * failure restarts the sequence from wait.
 */
using UnityEngine;
namespace FormaArcanum.EnemyAI
{
    public class GunmanAI : AI.BehaviourTreeAIManager
    {
        protected override AI.IArtificialIntelligenceProcessor GenerateProcessor()
        {
            AI.BTree.BehaviourTree tree = new AI.BTree.BehaviourTree();
            AI.BTree.Sequence sequence = new AI.BTree.Sequence();
            AI.BTree.Leaf waitAction = new AI.BTree.Leaf("wait", WaitAction);
            AI.BTree.Leaf standAction = new AI.BTree.Leaf("stand", StandAction);
            AI.BTree.Leaf shootAction = new AI.BTree.Leaf("shoot", ShootAction);
            AI.BTree.Leaf crouchAction = new AI.BTree.Leaf("crouch", CrouchAction);


            tree.AddChild(sequence);

            // The same shoot leaf object is added twice. The leaf holds no per-run state, and only
            // the sequence's index tells the third and fifth steps apart.
            sequence.AddChildren(waitAction, standAction, shootAction, crouchAction, shootAction);

            return new AI.BTree.LoopingBehaviourTreeAI(tree);
        }

        private AI.BTree.Status WaitAction()
        {
            return GetAction("wait");
        }

        private AI.BTree.Status StandAction()
        {
            return GetAction("stand");
        }

        private AI.BTree.Status ShootAction()
        {
            return GetAction("shoot");
        }

        private AI.BTree.Status CrouchAction()
        {
            return GetAction("crouch");
        }

        protected override string[] GetActionList()
        {
            // Shoot is listed once, because validation only checks that each name exists.
            return new string[] { "wait", "stand", "shoot", "crouch" };
        }
    }
}
