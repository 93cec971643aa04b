/*
 * Checks dialogue conditions, the clue log and the ink global-variable store. Condition and its
 * private Predicate and Disjunction classes are built by reflection and checked against small
 * evaluators that answer by predicate name alone. The clue log is tested directly and also as an
 * evaluator inside a Condition. The dialogue tests load compiled ink stories from a Dialogue
 * folder beside the test binary to follow how DialogueVariable and DialogueManager carry global
 * values between stories.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Caldafen.Core;
using Ink.Runtime;
using UnityEngine;
using Xunit;

public class ClueAndDialogueRuleTests
{
    // ---- Caldafen.Core.Condition, built as the inspector would fill its private nested classes ----

    class Answer : IPredicateEvaluator
    {
        private readonly Func<string, bool?> answer;
        public Answer(Func<string, bool?> answer) { this.answer = answer; }
        /// <summary>
        /// Ignores the parameters and answers by predicate name; null means that this evaluator
        /// does not know the predicate.
        /// </summary>
        public bool? Evaluate(string predicate, string[] parameters) => answer(predicate);
    }

    static object Make(string type, params (string field, object value)[] fields)
    {
        // Condition is used as is; any other name is looked up as a non-public nested type of
        // Condition, and passing true to CreateInstance allows a non-public parameterless
        // constructor.
        Type t = type == nameof(Condition) ? typeof(Condition) : typeof(Condition).GetNestedType(type, BindingFlags.NonPublic);
        object instance = Activator.CreateInstance(t, true);
        // Fields are set by name, so each name given must match a field of the built class
        // exactly.
        foreach ((string field, object value) in fields) GameScene.Set(instance, field, value);
        return instance;
    }

    static Array Items(string type, object[] items)
    {
        // The array is made with the nested element type rather than object, so it can be stored
        // in a field typed as an array of that class.
        Array array = Array.CreateInstance(typeof(Condition).GetNestedType(type, BindingFlags.NonPublic), items.Length);
        for (int i = 0; i < items.Length; i++) array.SetValue(items[i], i);
        return array;
    }

    /// <summary>
    /// A predicate with no parameters; the evaluators in these tests ignore parameters in any case.
    /// </summary>
    static object P(string predicate, bool negate = false) =>
        Make("Predicate", ("predicate", predicate), ("parameters", new string[0]), ("negate", negate));

    static object Or(params object[] predicates) => Make("Disjunction", ("or", Items("Predicate", predicates)));

    static Condition And(params object[] disjunctions) => (Condition)Make(nameof(Condition), ("and", Items("Disjunction", disjunctions)));

    // "yes" answers true, "no" false, anything else is unknown (null).
    static readonly IPredicateEvaluator Known = new Answer(p => p == "yes" ? true : p == "no" ? false : (bool?)null);
    /// <summary>
    /// Knows nothing: every predicate gives null.
    /// </summary>
    static readonly IPredicateEvaluator Unknowing = new Answer(p => null);

    [Theory]
    [InlineData("yes", false, true)]
    [InlineData("no", false, false)]
    [InlineData("yes", true, false)]
    [InlineData("no", true, true)]
    [InlineData("what", false, true)] // no evaluator knows it: true, negated or not
    [InlineData("what", true, true)]
    public void Condition_Predicate_AnswerAndNegate(string predicate, bool negate, bool expected)
    {
        // Unknowing is asked first and gives null, so the answer comes from Known; for what, which
        // neither knows, the predicate counts as true whether negated or not.
        Assert.Equal(expected, And(Or(P(predicate, negate))).Check(new[] { Unknowing, Known }));
    }

    [Fact]
    public void Condition_AllDisjunctionsMustHold_AnyPredicateHoldsADisjunction_EmptyAndTrue_EmptyOrFalse()
    {
        IPredicateEvaluator[] evaluators = { Known };
        // The first condition holds because yes satisfies the first disjunction and the second
        // disjunction outright; the second fails because its second disjunction has only
        // predicates that answer false.
        Assert.True(And(Or(P("no"), P("yes")), Or(P("yes"))).Check(evaluators));
        Assert.False(And(Or(P("yes")), Or(P("no"), P("no"))).Check(evaluators));
        // A condition with no disjunctions is true, but a disjunction with no predicates is false
        // and so makes its whole condition false.
        Assert.True(And().Check(evaluators));
        Assert.False(And(Or()).Check(evaluators));
        // Any evaluator contradicting the predicate fails it, even if another agrees.
        Assert.False(And(Or(P("yes"))).Check(new[] { Known, new Answer(p => false) }));
    }

    // ---- ClueLogSystem ----

    static ClueLogSystem BuildClueLog()
    {
        Engine.Reset();
        ClueLogSystem log = null;
        Engine.Load(() => log = new GameObject("clues").AddComponent<ClueLogSystem>());
        return log;
    }

    static ClueLogObject Clue(string key)
    {
        ClueLogObject clue = ScriptableObject.CreateInstance<ClueLogObject>();
        clue.keyName = key;
        return clue;
    }

    [Fact]
    public void ClueLog_AddsOncePerKey_RemovesOnlyTheSameObject()
    {
        ClueLogSystem log = BuildClueLog();
        // otherKnife has the same key as knife but is a different object, which separates the
        // by-key rule for adding from the by-object rule for removing.
        ClueLogObject knife = Clue("knife"), otherKnife = Clue("knife"), map = Clue("map");

        Assert.True(log.AddClueLog(knife));
        Assert.False(log.AddClueLog(otherKnife));
        Assert.True(log.AddClueLog(map));
        // The test does not rely on the order GetAllCLO returns, so it sorts by key before
        // comparing.
        Assert.Equal(new[] { knife, map }, log.GetAllCLO().OrderBy(c => c.keyName));
        Assert.True(log.CheckKey("knife"));
        Assert.False(log.CheckKey("axe"));

        Assert.False(log.RemoveClueLog(otherKnife));
        Assert.True(log.CheckKey("knife"));
        Assert.True(log.RemoveClueLog(knife));
        // Removing the same object a second time finds nothing and returns false.
        Assert.False(log.RemoveClueLog(knife));
        Assert.False(log.CheckKey("knife"));
        Assert.Equal(new[] { map }, log.GetAllCLO());
    }

    [Fact]
    public void ClueLog_EvaluatesOnlyCheckKey_AsADialogueCondition()
    {
        ClueLogSystem log = BuildClueLog();
        log.AddClueLog(Clue("knife"));

        Assert.True(log.Evaluate("CheckKey", new[] { "knife" }));
        Assert.False(log.Evaluate("CheckKey", new[] { "map" }));
        // A predicate other than CheckKey gives null, meaning unknown, not false.
        Assert.Null(log.Evaluate("HasItem", new[] { "knife" }));

        // A CheckKey predicate whose single parameter is the clue key, so the log is the only
        // evaluator that the Condition asks.
        object has(string key) => Make("Predicate", ("predicate", "CheckKey"), ("parameters", new[] { key }), ("negate", false));
        Assert.True(And(Or(has("knife"))).Check(new[] { log }));
        Assert.False(And(Or(has("map"))).Check(new[] { log }));
    }

    // ---- DialogueVariable and DialogueManager's global store, with the compiled stories ----

    static TextAsset Json(string name) => new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Dialogue", name + ".json")));

    [Fact]
    public void DialogueVariable_LoadsTheGlobals_FollowsAStoryOnlyWhileListening_CarriesValuesIntoTheNext()
    {
        // The compiled globals declare only clueName, and it starts as an empty string.
        DialogueVariable globals = new DialogueVariable(Json("globals"));
        Assert.Equal(new[] { "clueName" }, globals.variables.Keys);
        Assert.Equal("", globals.variables["clueName"].ToString());

        Story first = new Story(Json("npc").text);
        globals.StartListening(first);
        // While the store is listening, setting the variable in the story updates the shared value
        // at once.
        first.variablesState["clueName"] = "knife";
        Assert.Equal("knife", globals.variables["clueName"].ToString());

        globals.StopListening(first);
        // After StopListening, a later change in that story no longer reaches the store.
        first.variablesState["clueName"] = "map";
        Assert.Equal("knife", globals.variables["clueName"].ToString());

        Story next = new Story(Json("npc").text);
        globals.StartListening(next);
        // StartListening on a new story copies the stored values into it, so knife carries over
        // from the first story.
        Assert.Equal("knife", next.variablesState["clueName"]);
    }

    [Fact]
    public void DialogueManager_VariableState_ReplacesOnlyKnownGlobals()
    {
        Engine.Reset();
        DialogueManager manager = null;
        Engine.Load(() =>
        {
            manager = new GameObject("dialogue").AddComponent<DialogueManager>();
            GameScene.Set(manager, "loadGlobalJSON", Json("globals"));
        });
        Story story = new Story(Json("npc").text);
        story.variablesState["clueName"] = "knife";
        // Takes the ink object that now holds knife from a separate story, to hand to the manager
        // as a value.
        Ink.Runtime.Object knife = story.variablesState.GetVariableWithName("clueName");

        Assert.Equal("", manager.GetVariableState("clueName").ToString());
        manager.SetVariableState("clueName", knife);
        // Assert.Same shows that the manager keeps the very object it was passed.
        Assert.Same(knife, manager.GetVariableState("clueName"));

        // weapon is not declared in the globals, so setting it only logs a warning.
        string log = Log.Capture(() => manager.SetVariableState("weapon", knife));
        Assert.Contains("Warning: Tried to update variable that wasn't initialized by globals.ink: weapon", log);
        // missing starts as knife, so the null check proves that GetVariableState really returned
        // null.
        Ink.Runtime.Object missing = knife;
        log = Log.Capture(() => missing = manager.GetVariableState("weapon"));
        Assert.Null(missing);
        Assert.Contains("Warning: Ink Variable was found to be null: weapon", log);
    }
}
