/*
 * Node that always returns the fixed status given at construction, without running any children.
 */
using UnityEngine;

namespace AI.BTree
{
    public class Decorator : Node
    {
        private Status decoratorStatus;

        /// <summary>
        /// Printed as the stored name followed by " Decorator".
        /// </summary>
        public override string Name { get => name + " Decorator"; set => name = value; }
        public Decorator(Status status)
        {
            decoratorStatus = status;
        }

        public Decorator(string name, Status status)
        {
            this.name = name;
            decoratorStatus = status;
        }
        public override Status Process()
        {
            return decoratorStatus;
        }
    }
}
