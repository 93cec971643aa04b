/*
 * Composite that runs its children in order and succeeds only when all of them succeed, keeping
 * its position between frames.
 */
namespace AI.BTree
{
    public class Sequence : CompositeNode
    {

        public Sequence() { }

        public Sequence(string name)
        {
            this.name = name;
        }
        public override Status Process()
        {
            // Only one child is processed per call. A success advances the index but still reports
            // RUNNING, so the next child starts on the next frame.
            Status status = children[currChild].Process();

            if (status == Status.RUNNING)
                return Status.RUNNING;
            else if (status == Status.FAILURE)
            {
                currChild = 0;
                return Status.FAILURE;
            }
            else
            {
                // Example with two children: the first succeeds, so the index becomes 1 and
                // RUNNING is returned. The second succeeds, the index reaches 2, resets to 0, and
                // SUCCESS is returned.
                currChild++;
                if (currChild >= children.Count)
                {
                    currChild = 0;
                    return Status.SUCCESS;
                }
                return Status.RUNNING;
            }
        }

        public override string Name
        {
            get => string.IsNullOrEmpty(name) ? "Sequence" : name + " Sequence";
            set => name = value;
        }
    }
}
