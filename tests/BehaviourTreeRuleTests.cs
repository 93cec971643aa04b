/*
 * Pins the behaviour-tree rules by driving nodes directly: Scripted leaves log their id and return
 * canned statuses, and each test compares both the statuses returned and the order the leaves ran
 * in. The composite tests show that a Sequence or Selector runs one child per call, and when it
 * advances or resets. LoopingBehaviourTreeAI and PrintTree are checked on small trees. The last
 * tests drive one action through a BehaviourTreeAIManager subclass whose leaf calls GetAction,
 * with BuildAI wiring a counting action into a fresh scene so its start, tick and stop counts can
 * be read back.
 */
using System;
using System.Linq;
using System.Text;
using AI;
using AI.Actions;
using AI.BTree;
using UnityEngine;
using Xunit;
using static AI.BTree.Status;

public class BehaviourTreeRuleTests
{
    /// <summary>A leaf that writes its id to the log and answers its script in turn, repeating the last answer.</summary>
    static Leaf Scripted(string id, StringBuilder log, params Status[] script)
    {
        // Each leaf captures its own call counter, and Math.Min pins the index at the last entry,
        // so a script of RUNNING, SUCCESS answers RUNNING, SUCCESS, SUCCESS and so on.
        int call = 0;
        return new Leaf(id, () => { log.Append(id); return script[Math.Min(call++, script.Length - 1)]; });
    }

    /// <summary>
    /// Calls Process on the same node the given number of times, in order, so any state a composite
    /// keeps between calls carries across the array.
    /// </summary>
    static Status[] Run(Node node, int times) => Enumerable.Range(0, times).Select(_ => node.Process()).ToArray();

    [Fact]
    public void Sequence_RunsOneChildPerCall_SuccessAdvancesAsRunning_FailureAndLastSuccessReset()
    {
        StringBuilder log = new StringBuilder();
        Sequence sequence = new Sequence();
        // Trace: a's RUNNING keeps the sequence on a; a's SUCCESS and b's SUCCESS advance it while
        // it still answers RUNNING; c is the last child, so its SUCCESS gives SUCCESS and a reset;
        // a repeats SUCCESS, b's FAILURE resets at once, and the seventh call starts at a again.
        sequence.AddChildren(Scripted("a", log, RUNNING, SUCCESS), Scripted("b", log, SUCCESS, FAILURE), Scripted("c", log, SUCCESS));

        Assert.Equal(new[] { RUNNING, RUNNING, RUNNING, SUCCESS, RUNNING, FAILURE, RUNNING }, Run(sequence, 7));
        Assert.Equal("aabcaba", log.ToString());
    }

    [Fact]
    public void Selector_RunsOneChildPerCall_FailureAdvancesAsRunning_SuccessAndLastFailureReset()
    {
        StringBuilder log = new StringBuilder();
        Selector selector = new Selector();
        // Mirror of the sequence trace: FAILURE advances, c failing as the last child gives
        // FAILURE and a reset, and b's SUCCESS on the sixth call gives SUCCESS and sends the
        // seventh call back to a.
        selector.AddChildren(Scripted("a", log, RUNNING, FAILURE), Scripted("b", log, FAILURE, SUCCESS), Scripted("c", log, FAILURE));

        Assert.Equal(new[] { RUNNING, RUNNING, RUNNING, FAILURE, RUNNING, SUCCESS, RUNNING }, Run(selector, 7));
        Assert.Equal("aabcaba", log.ToString());
    }

    [Fact]
    public void Conditional_Decorator_Leaf_MapTheirDelegateOrFixedStatus_NullDelegatesFailWithAnError()
    {
        Assert.Equal(SUCCESS, new Conditional(() => true).Process());
        Assert.Equal(FAILURE, new Conditional(() => false).Process());
        // Preset to RUNNING so that the later FAILURE check proves the lambda really assigned it.
        Status status = RUNNING;
        // Carriage returns are stripped so the expected text can end in a bare newline whatever
        // line ending the log writes.
        Assert.Equal("Error: Method null !!\n", Log.Capture(() => status = new Conditional(null).Process()).Replace("\r", ""));
        Assert.Equal(FAILURE, status);

        StringBuilder log = new StringBuilder();
        Decorator decorator = new Decorator(RUNNING);
        decorator.AddChild(Scripted("x", log, FAILURE));
        Assert.Equal(RUNNING, decorator.Process());
        Assert.Equal("", log.ToString()); // its children never run

        Assert.Equal(RUNNING, Scripted("x", log, RUNNING).Process());
        Leaf leaf = Scripted("x", log, SUCCESS);
        // Clearing ProcessMethod after construction shows that the missing method is detected when
        // Process runs.
        leaf.ProcessMethod = null;
        status = RUNNING;
        Assert.Equal("Error: Process not found!!\n", Log.Capture(() => status = leaf.Process()).Replace("\r", ""));
        Assert.Equal(FAILURE, status);
    }

    [Fact]
    public void LoopingAI_RerunsTheTreeAfterItFinishes_TreeRunsOnlyItsFirstChild()
    {
        StringBuilder log = new StringBuilder();
        Sequence sequence = new Sequence();
        // b succeeds once and then fails, so the loop is seen restarting both after the sequence
        // succeeds and after it fails.
        sequence.AddChildren(Scripted("a", log, SUCCESS), Scripted("b", log, SUCCESS, FAILURE));
        BehaviourTree tree = new BehaviourTree();
        tree.AddChild(sequence);
        // z never appears in the log, which shows that the tree processes only its first child.
        tree.AddChild(Scripted("z", log, SUCCESS));
        LoopingBehaviourTreeAI ai = new LoopingBehaviourTreeAI(tree);

        for (int i = 0; i < 6; i++) ai.Process();
        // One leaf per call: a, b (the sequence succeeds), a, b (it fails), a, b.
        Assert.Equal("ababab", log.ToString());
    }

    [Fact]
    public void PrintTree_IndentsThreeSpacesPerLevel_WithTypeSuffixes()
    {
        Sequence named = new Sequence("y");
        Sequence unnamed = new Sequence();
        unnamed.AddChild(new Leaf("z", () => SUCCESS));
        named.AddChildren(new Leaf("x", () => SUCCESS), unnamed, new Conditional("c", () => true));
        Selector selector = new Selector("s");
        selector.AddChild(new Decorator("d", FAILURE));
        BehaviourTree tree = new BehaviourTree();
        tree.AddChild(named);
        tree.AddChild(selector);
        tree.AddChild(new Selector());

        // Each node prints its name, a space and its type, or only the type when it has no name;
        // each level of nesting adds three spaces, and the tree prints no line of its own, only
        // its children at the outer level.
        string expected = "y Sequence\n   x Leaf\n   Sequence\n      z Leaf\n   c Conditional\ns Selector\n   d Decorator\nSelector\n";
        Assert.Equal(expected, tree.PrintTree());
        // The looping AI prints exactly the text of the tree it wraps.
        Assert.Equal(expected, new LoopingBehaviourTreeAI(tree).PrintTree());
    }

    // ---- BehaviourTreeAIManager: an action driven through the AI's leaf ----

    public class ProbeAI : BehaviourTreeAIManager
    {
        public string[] actionList = { "act" };
        private Leaf leaf;

        protected override IArtificialIntelligenceProcessor GenerateProcessor()
        {
            BehaviourTree tree = new BehaviourTree();
            // The leaf asks the manager for the action named act each time it runs, so Step
            // exercises GetAction without going through the looping processor.
            tree.AddChild(leaf = new Leaf("act", () => GetAction("act")));
            return new LoopingBehaviourTreeAI(tree);
        }

        protected override string[] GetActionList() => actionList;

        public Status Step() => leaf.Process();
    }

    public class CountingAction : MonoBehaviour, IBTreeAction
    {
        /// <summary>
        /// ticks is read in order, one entry per ActionTick, so a test must supply at least as many
        /// entries as the ticks it causes.
        /// </summary>
        public Status[] ticks;
        public int starts, tickCount, stops;
        public void SetManager(IArtificialIntelligenceManager manager) { }
        public string GetActionName() => "act";
        public void StartAction() => starts++;
        public void StopAction() => stops++;
        public bool ActionCondition() => true;
        public Status ActionTick() => ticks[tickCount++];
    }

    static (ProbeAI, CountingAction) BuildAI(params Status[] ticks)
    {
        // Each build starts from Engine.Reset and creates its objects inside Engine.Load; the two
        // locals are filled by that callback and read after Load returns.
        Engine.Reset();
        ProbeAI ai = null;
        CountingAction action = null;
        Engine.Load(() =>
        {
            GameObject actions = new GameObject("actions");
            actions.AddComponent<ActionSource>();
            action = actions.AddComponent<CountingAction>();
            action.ticks = ticks;
            ai = new GameObject("ai").AddComponent<ProbeAI>();
            // Points the AI's actionsObject field at the object holding the action; the validation
            // test shows that a null here is reported.
            GameScene.Set(ai, "actionsObject", actions);
        });
        return (ai, action);
    }

    [Fact]
    public void Manager_FirstCallStarts_LaterCallsTick_NonRunningTickStopsAndIsReturned()
    {
        (ProbeAI ai, CountingAction action) = BuildAI(RUNNING, FAILURE);

        // The first call only starts the action: no tick is taken yet.
        Assert.Equal(RUNNING, ai.Step());
        Assert.Equal((1, 0, 0), (action.starts, action.tickCount, action.stops));
        Assert.Equal(RUNNING, ai.Step());
        Assert.Equal((1, 1, 0), (action.starts, action.tickCount, action.stops));
        // The second tick reads FAILURE from ticks[1]; a result other than RUNNING stops the
        // action and is passed back.
        Assert.Equal(FAILURE, ai.Step());
        Assert.Equal((1, 2, 1), (action.starts, action.tickCount, action.stops));
        Assert.Equal(RUNNING, ai.Step()); // the next call starts it afresh
        Assert.Equal((2, 2, 1), (action.starts, action.tickCount, action.stops));
    }

    [Fact]
    public void Manager_Validate_ReportsEachMissingName_OnlyWhenAllowed()
    {
        (ProbeAI ai, _) = BuildAI();
        ai.actionList = new[] { "act", "missing" };

        // allowValidate has not been set yet, so validation logs nothing although missing is
        // absent.
        Assert.Equal("", Log.Capture(ai.ValidateAIManager));

        ai.allowValidate = true;
        // Only the Error lines are compared, so any other output from validation does not matter;
        // TrimEnd drops a carriage return left before each newline.
        string[] errors = Log.Capture(ai.ValidateAIManager).Split('\n').Where(l => l.StartsWith("Error:")).ToArray();
        Assert.Equal(new[] { "Error: Action missing does not exist in AI Manager of ai!" }, errors.Select(e => e.TrimEnd('\r')));

        // With no actions object, the single null error takes the place of the per-name errors, so
        // missing is no longer reported.
        GameScene.Set(ai, "actionsObject", null);
        errors = Log.Capture(ai.ValidateAIManager).Split('\n').Where(l => l.StartsWith("Error:")).ToArray();
        Assert.Equal(new[] { "Error: Actions object on ai is null!" }, errors.Select(e => e.TrimEnd('\r')));
    }
}
