namespace AI.BTree
{
    /// <summary>
    /// An interface for actions specifically made for nodes.
    /// </summary>
    public interface IBTreeAction : IAction
    {
        /// <summary>
        /// The program will run this method on the child's 'update/tick'
        /// </summary>
        /// <returns>
        /// Use Status.SUCCESS so the leaf node knows the action has been done so it can ignite the next node.
        /// <br />
        /// Use Status.RUNNING when the action hasn't reached the condition to call Status.SUCCESS
        /// <br/>
        /// Use Status.FAILURE when the BehaviourTree must be reordered.
        /// </returns>
        Status ActionTick();
    }
}
