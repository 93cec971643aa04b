/*
 * Declares a contract for evaluating a named predicate with string parameters.
 */
namespace Caldafen.Core
{
    public interface IPredicateEvaluator
    {
        /// <summary>
        /// The nullable result allows a third outcome besides true and false.
        /// </summary>
        bool? Evaluate(string predicate, string[] parameters);
    }
}
