/*
 * Builds the thug enemy's behaviour tree and wraps it in a looping processor. A single sequence
 * under the root runs the "wait" leaf and then the "charge" leaf. Each leaf forwards to the
 * manager's GetAction by name, and GetActionList names the same two actions.
 */
using AI;
using AI.BTree;
using UnityEngine;

namespace FormaArcanum.EnemyAI
{
    public class ThugAI : BehaviourTreeAIManager
    {
        protected override IArtificialIntelligenceProcessor GenerateProcessor()
        {
            // Create the BT
            BehaviourTree bt = new BehaviourTree();
            Sequence rootChild = new Sequence();
            Leaf waitAction = new Leaf("wait", WaitAction);
            Leaf chargeAction = new Leaf("charge", ChargeAction);
            
            bt.AddChild(rootChild);
            rootChild.AddChildren(
                waitAction,
                chargeAction
            );
            
            // Apply the BT to the Looping processor
            return new LoopingBehaviourTreeAI(bt);
        }

        private Status WaitAction() => GetAction("wait");

        private Status ChargeAction() => GetAction("charge");
        
        protected override string[] GetActionList()
        {
            return new string[] {
                "wait",
                "charge"
            };
        }
    }
}
