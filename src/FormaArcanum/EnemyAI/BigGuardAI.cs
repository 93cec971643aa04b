/*
 * Big guard enemy. On each loop it waits, then either completes a parry wait followed by a parry
 * or, if that fails, kicks. The tree is a sequence of the wait leaf and a selector, whose first
 * option is the parry sequence and whose fallback is the kick.
 */
using UnityEngine;
namespace FormaArcanum.EnemyAI
{
    public class BigGuardAI : AI.BehaviourTreeAIManager
    {
        protected override AI.IArtificialIntelligenceProcessor GenerateProcessor()
        {
            AI.BTree.BehaviourTree tree = new AI.BTree.BehaviourTree();
            AI.BTree.Sequence attackSequence = new AI.BTree.Sequence();
            AI.BTree.Leaf waitAction = new AI.BTree.Leaf("wait", WaitAction);


            AI.BTree.Selector mainChoice = new AI.BTree.Selector();
            AI.BTree.Sequence parrySequence = new AI.BTree.Sequence();

            AI.BTree.Leaf parryWaitAction = new AI.BTree.Leaf("parry wait", ParryWaitAction);
            AI.BTree.Leaf parryAction = new AI.BTree.Leaf("parry", ParryAction);

            AI.BTree.Leaf kickAction = new AI.BTree.Leaf("kick", KickAction);

            tree.AddChild(attackSequence);

            attackSequence.AddChildren(waitAction, mainChoice);

            // Order matters here: the kick runs only after the parry sequence fails, for example
            // when the parry wait action returns FAILURE.
            mainChoice.AddChildren(parrySequence, kickAction);
            parrySequence.AddChildren(parryWaitAction, parryAction);

            return new AI.BTree.LoopingBehaviourTreeAI(tree);
        }

        private AI.BTree.Status WaitAction()
        {
            // Every leaf goes through GetAction, so the shared acting flag keeps only one of these
            // actions in progress at a time.
            return GetAction("wait");
        }

        private AI.BTree.Status ParryWaitAction()
        {
            return GetAction("parry wait");
        }

        private AI.BTree.Status ParryAction()
        {
            return GetAction("parry");
        }

        private AI.BTree.Status KickAction()
        {
            return GetAction("kick");
        }

        protected override string[] GetActionList()
        {
            // These names must match both the leaf GetAction calls and the action component names,
            // or editor validation logs errors.
            return new string[] { "wait", "parry wait", "parry", "kick" };
        }
    }
}
