using UnityEngine;

namespace AI
{
    /// <summary>
    /// An interface to get and set information to the AI processor.
    /// </summary>
    public interface IArtificialIntelligenceManager
    {
        /// <summary>
        /// Set a target.
        /// </summary>
        /// <param name="target">The target, typically a Gameobject</param>
        void SetTarget(GameObject target);

        /// <summary>
        /// Get the target.
        /// </summary>
        /// <returns>The target.</returns>
        GameObject GetTarget();
    }
}
