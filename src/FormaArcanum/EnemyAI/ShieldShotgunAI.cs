/*
 * Builds the behaviour tree for a shield-and-shotgun enemy and hands it to a looping processor.
 * The root sequence runs the "wait" leaf, then a selector. That selector holds a turtle sequence
 * (a too-close check followed by the "turtle" leaf) and an attack sequence ("prepare attack", then
 * a second selector). Each leaf and conditional calls the manager's GetAction or GetConditional by
 * name. The four names returned by GetActionList are the same four that the leaves look up.
 */
using AI;
using AI.BTree;
using UnityEngine;
using UnityEngine.Events;

namespace FormaArcanum.EnemyAI
{
    public class ShieldShotgunAI : BehaviourTreeAIManager
    {
        protected override IArtificialIntelligenceProcessor GenerateProcessor()
        {
            // Create the BT
            BehaviourTree bt = new BehaviourTree();
            Sequence rootChild = new Sequence();
            Leaf waitAction = new Leaf("wait", WaitAction);
            Selector attackTree = new Selector();
            
            Sequence turtleSequence = new Sequence();
            Conditional isTooClose = new Conditional("is too close", IsTooClose);
            Leaf turtleAction = new Leaf("turtle", TurtleAction);

            Sequence attack = new Sequence();
            Leaf attackWaitAction = new Leaf("prepare attack", AttackWaitAction);
            Selector attackAction = new Selector();
            
            Leaf attackMode = new Leaf("shotgun then reload", ShotgunAction);
            
            bt.AddChild(rootChild);
            rootChild.AddChildren(
                waitAction,
                attackTree
            );
            attackTree.AddChildren(
                turtleSequence,
                attack
            );
            turtleSequence.AddChildren(isTooClose, turtleAction);
            attack.AddChildren(attackWaitAction, attackAction);
            // The same turtleSequence instance is added here and under attackTree, so both
            // selectors reach the too-close check and the turtle leaf through one node object.
            attackAction.AddChildren(turtleSequence, attackMode);
            
            // Apply the BT to the Looping processor
            return new LoopingBehaviourTreeAI(bt);
        }

        private Status WaitAction() => GetAction("wait");

        private bool IsTooClose() => GetConditional("turtle");
        
        private Status TurtleAction() => GetAction("turtle");
        
        private Status AttackWaitAction() => GetAction("prepare attack");
        
        private Status ShotgunAction() => GetAction("shotgun then reload");
        
        protected override string[] GetActionList()
        {
            return new string[] {
                "wait",
                "turtle",
                "prepare attack",
                "shotgun then reload"
            };
        }
    }
}
