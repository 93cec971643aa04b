/*
 * Leaf node that runs a supplied status-returning function each time it is processed; this is how
 * the enemy actions are hooked into a tree.
 */
using System;
using UnityEngine;

namespace AI.BTree
{
    public class Leaf : Node
    {
        public Func<Status> ProcessMethod;

        public override string Name { get => name + " Leaf"; set => name = value; }
        public Leaf(Func<Status> ProcessMethod)
        {
            this.ProcessMethod = () => ProcessMethod();
        }

        public Leaf(string name, Func<Status> ProcessMethod)
        {
            this.name = name;
            this.ProcessMethod = () => ProcessMethod();
        }

        /// <summary>
        /// Returns whatever the function returns, so a RUNNING result makes the parent composite
        /// stay on this leaf for the next frame.
        /// </summary>
        public override Status Process()
        {
            if (ProcessMethod == null)
            {
                Debug.LogError("Process not found!!");
                return Status.FAILURE;
            }
            else
                return ProcessMethod();
        }
    }
}
