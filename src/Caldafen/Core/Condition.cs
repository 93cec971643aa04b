/*
 * Serializable dialogue condition in conjunctive form. The condition holds when every disjunction
 * holds, and a disjunction holds when any one of its predicates does. Each predicate is put to the
 * supplied evaluators in turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Caldafen.Core
{
    [Serializable]
    public class Condition
    {
        [SerializeField] Disjunction[] and;

        [Serializable]
        class Disjunction
        {
            [SerializeField] Predicate[] or;

            public bool Check(IEnumerable<IPredicateEvaluator> evaluators)
            {
                foreach (Predicate pred in or)
                {
                    if (pred.Check(evaluators))
                    {
                        return true;
                    }
                }
                // A disjunction with no predicates is false.
                return false;
            }
        }

        [Serializable]
        class Predicate
        {
            [SerializeField] string predicate;
            [SerializeField] string[] parameters;
            [SerializeField] bool negate;

            public bool Check(IEnumerable<IPredicateEvaluator> evaluators)
            {
                foreach (var evaluator in evaluators)
                {
                    bool? result = evaluator.Evaluate(predicate, parameters);
                    // A null result means the evaluator does not know the predicate, so it is
                    // skipped. A result that differs from negate is also passed over. With negate
                    // false, an evaluator answering true is passed over and one answering false
                    // fails the predicate; with negate true it is the reverse.
                    if (result == null || (result != negate))
                    {
                        continue;
                    }
                    return result == !negate;
                }
                // If no evaluator contradicts the predicate, including when none of them knows it,
                // the predicate counts as true.
                return true;
            }
        }

        public bool Check(IEnumerable<IPredicateEvaluator> evaluators)
        {
            foreach (var disjunction in and)
            {
                if (!disjunction.Check(evaluators))
                {
                    return false;
                }
            }
            // An empty conjunction is true.
            return true;
        }
    }
}
