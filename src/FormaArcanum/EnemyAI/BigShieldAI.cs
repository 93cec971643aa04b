/*
 * Big shield enemy: a looping sequence of a standby action followed by an attack-then-wait action,
 * each looked up by name from the action source.
 */
using UnityEngine;
namespace FormaArcanum.EnemyAI
{
    public class BigShieldAI : AI.BehaviourTreeAIManager
    {
        protected override AI.IArtificialIntelligenceProcessor GenerateProcessor()
        {
            AI.BTree.BehaviourTree tree = new AI.BTree.BehaviourTree();
            AI.BTree.Sequence attackSequence = new AI.BTree.Sequence();
            AI.BTree.Leaf standbyAction = new AI.BTree.Leaf("standby", StandbyAction);
            AI.BTree.Leaf attackAction = new AI.BTree.Leaf("attack then wait", AttackAction);


            tree.AddChild(attackSequence);
            // If standby fails, the sequence resets and the attack is skipped for that pass.
            attackSequence.AddChildren(standbyAction, attackAction);

            return new AI.BTree.LoopingBehaviourTreeAI(tree);
        }

        private AI.BTree.Status StandbyAction()
        {
            return GetAction("standby");
        }

        private AI.BTree.Status AttackAction()
        {
            return GetAction("attack then wait");
        }

        protected override string[] GetActionList()
        {
            // Must list the same names that the leaves pass to GetAction for validation to cover
            // them.
            return new string[] { "standby", "attack then wait" };
        }
    }
}
