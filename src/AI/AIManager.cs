/*
 * Base enemy controller that owns an AI processor and an action source on a linked object. Awake
 * builds the processor through the subclass and caches the action source. Start then hands this
 * manager to every action, and Update advances the processor once per frame. The current target is
 * only stored here, for actions to read and set.
 */
using UnityEngine;

namespace AI
{
    public abstract class AIManager : MonoBehaviour, IArtificialIntelligenceManager
    {
        [SerializeField]
        protected GameObject actionsObject;
        private IArtificialIntelligenceProcessor processor;
        protected IActionSource _actionSource;
        protected GameObject target;


        protected abstract IArtificialIntelligenceProcessor GenerateProcessor();
        public void RunAI()
        {
            // Resets the processor's run state; for the looping tree processor this marks the tree
            // as RUNNING.
            processor.RunAI();
        }

        public GameObject GetTarget()
        {
            return target;
        }

        public void SetTarget(GameObject target)
        {
            this.target = target;
        }

        protected virtual void Awake()
        {
            processor = GenerateProcessor();
            _actionSource = actionsObject.GetComponent<IActionSource>();
        }

        /// <summary>
        /// Runs in the editor when values change and only logs errors; it does not stop play.
        /// </summary>
        protected virtual void OnValidate()
        {
            if (actionsObject == null)
            {
                Debug.LogError("Actions object on " + name + " is null!");
                return;
            }
            if (actionsObject.GetComponent<IActionSource>() == null)
            {
                Debug.LogError("Actions object on " + name + " does not contain IActionSource Script!");
            }
        }
        protected virtual void Start()
        {
            // Done in Start rather than Awake so that ActionSource's own Awake has already filled
            // its action list.
            _actionSource.SetManagerToActions(this);
        }
        protected virtual void Update()
        {
            processor.Process();
        }
    }
}
