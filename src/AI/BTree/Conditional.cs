/*
 * Leaf node that turns a boolean check into a status: SUCCESS when the check returns true, and
 * FAILURE when it returns false or when no check is set.
 */
using System;
using UnityEngine;

namespace AI.BTree
{
    public class Conditional : Node
    {
        public Func<bool> ConditionMethod;

        /// <summary>
        /// Appends the node type for tree printouts; for example, the name "seen" prints as "seen
        /// Conditional".
        /// </summary>
        public override string Name { get => name + " Conditional"; set => name = value; }
        public Conditional(Func<bool> ConditionMethod)
        {
            this.ConditionMethod = ConditionMethod;
        }

        public Conditional(string name, Func<bool> ConditionMethod)
        {
            this.name = name;
            this.ConditionMethod = ConditionMethod;
        }

        public override Status Process()
        {
            // A null delegate logs an error and fails the node instead of throwing.
            if (ConditionMethod == null)
            {
                Debug.LogError("Method null !!");
                return Status.FAILURE;
            }
            else
            {
                if (ConditionMethod.Invoke())
                    return Status.SUCCESS;
                else
                    return Status.FAILURE;
            }
        }
    }
}
