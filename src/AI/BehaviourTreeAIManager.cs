/*
 * Adapts AIManager to behaviour trees. Subclasses build a tree whose leaves call GetAction by
 * name, and this class drives the named action through start, per-frame ticks and stop. A single
 * _isActing flag is shared by every leaf, so only one action is in progress at a time. Editor
 * validation checks that every name a subclass lists exists among the IAction components on the
 * actions object.
 */
using AI.BTree;
using UnityEngine;

namespace AI
{
    public abstract class BehaviourTreeAIManager : AIManager
    {
        public bool allowValidate;

        private bool _isActing; //Helps with doing nothing until action is done.

        protected abstract string[] GetActionList();

        [ContextMenu("Display Tree Hierarchy")]
        public void DisplayTree()
        {
            // Builds a fresh tree only for printing and leaves the live processor untouched; the
            // cast requires the subclass to return a LoopingBehaviourTreeAI.
            Debug.Log(((LoopingBehaviourTreeAI)GenerateProcessor()).PrintTree());
        }

        [ContextMenu("Validate AI Manager")]
        public void ValidateAIManager()
        {
            OnValidate();
        }

        protected Status GetAction(string actionName)
        {
            return ExecuteAction((IBTreeAction)_actionSource.GetAction(actionName));
        }

        protected bool GetConditional(string actionName)
        {
            return _actionSource.IsActionRunnable(actionName);
        }

        /// <summary>
        /// The first call starts the action and reports RUNNING, and later calls tick it until it
        /// stops returning RUNNING. At that point the action is stopped and the flag is cleared so
        /// the next leaf can start. For example, an action whose tick returns RUNNING twice and
        /// then SUCCESS produces RUNNING on the starting frame, RUNNING twice more, and then
        /// SUCCESS.
        /// </summary>
        private Status ExecuteAction(IBTreeAction action)
        {
            if (!_isActing)
            {
                _isActing = true;
                action.StartAction();
                return Status.RUNNING;
            }
            else
            {
                Status actionStatus = action.ActionTick();
                if (actionStatus != Status.RUNNING)
                {
                    _isActing = false;
                    action.StopAction();
                    return actionStatus;
                }
                return actionStatus;
            }
        }

        protected override void OnValidate()
        {
            // Off unless enabled in the inspector, because Unity calls OnValidate on every
            // inspector change.
            if (!allowValidate)
            {
                return;
            }
            Debug.Log("AI Manager of " + name + " validation start.");
            base.OnValidate();
            if (actionsObject == null)
            {
                return;
            }
            // Reads the components directly instead of the cached list, because ActionSource fills
            // that list only in Awake and validation runs in the editor.
            IAction[] actions = actionsObject.GetComponent<IActionSource>().GetActions();
            // Names are compared exactly and case-sensitively, and a missing name only logs an
            // error.
            foreach (string actionName in GetActionList())
            {
                bool isFound = false;
                foreach (IAction action in actions)
                {
                    if (actionName == action.GetActionName())
                    {
                        isFound = true;
                        break;
                    }
                }
                if (!isFound)
                {
                    Debug.LogError("Action " + actionName + " does not exist in AI Manager of "+name+"!");
                }
            }
            Debug.Log("AI Manager of " + name + " validation finished.");
        }
    }
}
