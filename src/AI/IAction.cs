namespace AI
{
    /// <summary>
    /// An interface for an AI processor
    /// </summary>
    public interface IArtificialIntelligenceProcessor
    {
        /// <summary>
        /// Lets the AI behaviour run. Initiate the AI.
        /// </summary>
        void RunAI();

        /// <summary>
        /// Called once every frame the AI has a root.
        /// </summary>
        void Process();
    }
    
    /// <summary>
    /// An interface for all actions that can be called by the AI processor.
    /// </summary>
    public interface IAction
    {
        /// <summary>
        /// Assign the artificial intelligence manager.
        /// </summary>
        void SetManager(IArtificialIntelligenceManager manager);

        /// <summary>
        /// Get the name of the action. Useful for debugging.
        /// </summary>
        /// <returns>The name of the action.</returns>
        string GetActionName();

        /// <summary>
        /// Start the action.
        /// </summary>
        void StartAction();

        /// <summary>
        /// Stops the current action.
        /// </summary>
        void StopAction();

        /// <summary>
        /// Determine whether the action can be ran.
        /// </summary>
        /// <returns>True if it is callable, false otherwise.</returns>
        bool ActionCondition();
    }

    /// <summary>
    /// An interface for the AI processor to retrieve and handle IActions.
    /// </summary>
    public interface IActionSource
    {
        /// <summary>
        /// Check whether the specific action actually exists.
        /// </summary>
        /// <param name="actionName">The name of the action.</param>
        /// <returns>True if the actino is defined, false otherwise.</returns>
        bool DoesActionExist(string actionName);

        /// <summary>
        /// Obtain the action instance based on its name.
        /// </summary>
        /// <param name="actionName">The name of the action.</param>
        IAction GetAction(string actionName);

        /// <summary>
        /// Get all actions.
        /// </summary>
        /// <returns>An array of all the actions.</returns>
        IAction[] GetActions();

        /// <summary>
        /// Determine if an action can be called.
        /// </summary>
        /// <param name="actionName">The name of the action.</param>
        /// <returns>True if it can, false otherwise.</returns>
        bool IsActionRunnable(string actionName);

        /// <summary>
        /// Sets the AI manager to all actions.
        /// </summary>
        void SetManagerToActions(IArtificialIntelligenceManager manager);
    }
}
