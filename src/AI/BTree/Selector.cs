/*
 * Composite that tries its children in order until one succeeds, keeping its position between
 * frames.
 */
namespace AI.BTree
{
    public class Selector : CompositeNode
    {
        public Selector()
        {

        }

        public Selector(string name)
        {
            this.name = name;
        }
        public override Status Process()
        {
            // Only one child is processed per call. A failure moves on to the next child but still
            // reports RUNNING, so the fallback runs on the next frame.
            Status status = children[currChild].Process();

            if (status == Status.RUNNING)
                return Status.RUNNING;
            else if (status == Status.SUCCESS)
            {
                currChild = 0;
                return Status.SUCCESS;
            }
            else
            {
                // Example with two children: the first fails, so the index becomes 1 and RUNNING
                // is returned. If the second also fails, the index reaches 2, resets to 0, and
                // FAILURE is returned.
                currChild++;
                if (currChild >= children.Count)
                {
                    currChild = 0;
                    return Status.FAILURE;
                }
                return Status.RUNNING;
            }
        }

        public override string Name
        {
            get => string.IsNullOrEmpty(name) ? "Selector" : name + " Selector";
            set => name = value;
        }
    }
}
