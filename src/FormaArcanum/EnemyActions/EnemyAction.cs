/*
 * Base class that turns a MonoBehaviour into a behaviour tree action. Subclasses supply
 * GetActionStatus, and ActionTick maps that protected status enum onto the tree's Status.
 * StartAction and StopAction switch the component's enabled flag around the subclass hooks, so
 * Update-driven timers in subclasses only run between start and stop. Awake disables the component
 * until the first start.
 */
using System;
using AI;
using AI.BTree;
using UnityEngine;
using Action = System.Action;

namespace FormaArcanum.EnemyActions
{
    public abstract class EnemyAction : MonoBehaviour, IBTreeAction
    {
        public string actionName = "";
        protected GameObject _target;
        /// <summary>
        /// Assigned through SetManager; subclasses that call GetTarget or SetTarget need it
        /// assigned before they start.
        /// </summary>
        protected IArtificialIntelligenceManager _AIManager;

        protected enum ActionStatus
        {
            SUCCESS,
            RUNNING,
            FAILURE,
        }
        
        /**
         * Interface stuffs
         */
        protected abstract ActionStatus GetActionStatus();

        public void SetManager(IArtificialIntelligenceManager manager)
        {
            _AIManager = manager;
        }

        public void StartAction()
        {
            enabled = true;
            StartActionFunc();
        }

        public void StopAction()
        {
            enabled = false;
            StopActionFunc();
        }

        /// <summary>
        /// Run whenever a tick is called
        /// </summary>
        public Status ActionTick()
        {
            switch (GetActionStatus())
            {
                case ActionStatus.SUCCESS:
                    return Status.SUCCESS;
                
                case ActionStatus.FAILURE:
                    return Status.FAILURE;
                
                default:
                    // Any other value, which here can only be RUNNING, maps to Status.RUNNING.
                    return Status.RUNNING;
            }
        }

        public bool ActionCondition()
        {
            return ActionConditionFunc();
        }

        public string GetActionName()
        {
            return actionName;
        }

        protected virtual void StartActionFunc()
        {
            // Do nothing
        }
        
        protected virtual void StopActionFunc()
        {
            // Do nothing
        }

        /// <summary>
        /// By default every action may run; Turtle overrides this with a distance check.
        /// </summary>
        protected virtual bool ActionConditionFunc()
        {
            return true;
        }

        /**
         * Monobehavior stuffs
         */

        protected virtual void Awake()
        {
            enabled = false;
        }
    }
}
