/*
 * Collects the IAction components on its own GameObject and serves them to the AI manager by name.
 * Awake caches them, SetManagerToActions gives each one the manager, and lookups by name return
 * the first match, logging an error when there is none. GetActions reads the components fresh each
 * time, so it also works in the editor before Awake has run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AI.Actions
{
    public class ActionSource : MonoBehaviour, IActionSource
    {
        private List<IAction> _actions = new List<IAction>();

        public bool DoesActionExist(string actionName)
        {
            return _actions.Exists(x => x.GetActionName().Equals(actionName));
        }

        public void SetManagerToActions(IArtificialIntelligenceManager manager)
        {
            foreach(IAction action in _actions)
            {
                action.SetManager(manager);
            }
        }

        public IAction GetAction(string actionName)
        {
            // Find returns the first action with this name, so a later component with the same
            // name is never reached. A miss logs an error and returns null.
            IAction action = _actions.Find(x => x.GetActionName().Equals(actionName));
            if (action == null)
            {
                Debug.LogError("Action of name " + actionName + " not found!");
            }
            return action;
        }

        public IAction[] GetActions()
        {
            return GetComponents<IAction>();
        }

        public bool IsActionRunnable(string actionName)
        {
            IAction action = _actions.Find(x => x.GetActionName().Equals(actionName));
            if (action == null)
            {
                Debug.LogError("Action of name " + actionName + " not found!");
                return false;
            }
            // Whether the action may run now is decided by the action's own ActionCondition.
            return action.ActionCondition();
        }

        private void Awake()
        {
            // The list is filled only here, so any lookup made before this Awake runs finds
            // nothing.
            _actions.AddRange(GetComponents<IAction>());
        }
    }
}
