namespace AI.BTree
{
    /// <summary>
    /// The result of a node or action tick.
    /// </summary>
    public enum Status
    {
        SUCCESS,
        RUNNING,
        FAILURE,
    }
}
