/*
 * Each test drives a freshly built copy of the game's scene through text commands and then reads
 * components by their path in that scene. Run returns the console output captured while its
 * commands ran, so tests can check both scene state and printed messages. Submit advances a
 * conversation, and ToElderChoices and ToAction bring a test to a known point in a story before it
 * checks what follows. The tests cover the clue log, its two displays, the NPC and scenario
 * triggers, Ink story playback with tags and choices, timeline pausing, node-based conversants and
 * the tween track.
 */
using System.Collections.Generic;
using System.Linq;
using Caldafen.Dialogue;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using Xunit;

/// <summary>The clue log and the dialogue, each played from the start on the program's own scene.</summary>
public class DialogueTests : SceneTests
{
    /// <summary>
    /// Returns the log of the press, the release and the wait, so callers can assert on what
    /// printed while the line advanced; the wait is in seconds, and Submit(0) leaves no time for
    /// the next line to type.
    /// </summary>
    private string Submit(float wait) => Run("submit press", "submit release", "wait " + wait);

    /// <summary>
    /// Trimmed so the comparisons ignore whitespace around the typed text.
    /// </summary>
    private string Text(string name) => scene[name].GetComponent<TextMeshProUGUI>().text.Trim();

    private DialogueManager Manager => scene["DialogueManager"].GetComponent<DialogueManager>();

    /// <summary>
    /// Looks the item up by hierarchy path with GameObject.Find, not through the scene map, and
    /// treats the item's first child being active as its selection marker.
    /// </summary>
    private bool Selected(string item) => GameObject.Find(item).transform.GetChild(0).gameObject.activeSelf;

    /// <summary>Talks to the Elder up to his third line and its choices.</summary>
    private void ToElderChoices()
    {
        // At x 5 the Elder's trigger is in reach; the first one-second submit starts and fully
        // types the welcome line, and the next two advance to the third line, which carries the
        // choices.
        Run("goto 5 1", "wait 0.1");
        Submit(1);
        Submit(1);
        Submit(1);
    }

    /// <summary>Walks into the camp and talks up to the Action line, which plays the timeline.</summary>
    private void ToAction()
    {
        // At x 12 the scenario trigger opens the talk without any submit, as the scenario test
        // shows, and the wait lets its first line type. The last Submit(0) returns right after
        // reaching the Action line, so callers see the director while it is still playing.
        Run("goto 12 1", "wait 1");
        Submit(1);
        Submit(1);
        Submit(0);
    }

    [Fact]
    public void ClueLogAddsRemovesChecksAndLogsItsClues()
    {
        // The wait lets the scene start; the player's log then holds three clues in this order.
        Run("wait 0.1");
        ClueLogSystem log = scene["Player"].GetComponent<ClueLogSystem>();
        ClueLogObject[] clues = log.GetAllCLO();
        Assert.Equal(new[] { "knife", "letter", "map" }, clues.Select(c => c.keyName));
        // A separate instance with an existing key: the test expects adding to be refused for a
        // key already in the log, and removal to fail for an object the log does not hold, while
        // removing the held knife instance succeeds.
        ClueLogObject other = ScriptableObject.CreateInstance<ClueLogObject>();
        other.keyName = "knife";
        Assert.False(log.AddClueLog(other));
        Assert.False(log.RemoveClueLog(other));
        Assert.True(log.CheckKey("knife"));
        Assert.True(log.RemoveClueLog(clues[0]));
        Assert.False(log.CheckKey("knife"));
        // The menu command prints the remaining clues in the "From Name : description" form, and
        // the removed knife is absent.
        string menu = Run("menu Player Log current Clues Log content");
        Assert.Contains("From Letter : A sealed letter.", menu);
        Assert.DoesNotContain("Knife", menu);
    }

    [Fact]
    public void ClueLogDisplaysShowTheSelectedClueAndPresentOrCancel()
    {
        // The debug menu opens the long display, and a short wait comes before a clue entry is
        // clicked.
        Run("wait 0.1", "menu ClueLogLong Debug Test Show", "wait 0.02", "click ClueLogLong/letter");
        CLO_Display longLog = scene["ClueLogLong"].GetComponent<CLO_Display>();
        Assert.True(longLog.GetCLVisibleStatus);
        Assert.Equal("letter", longLog.GetSelectedCLO().keyName);
        Assert.Equal("letter", scene["ClueLogLong/Picture"].GetComponent<Image>().sprite.name);
        Assert.Equal("Letter", Text("ClueLogLong/Name"));
        Assert.StartsWith("A letter sealed in red wax", Text("ClueLogLong/Description"));
        // Only the clicked entry shows its marker.
        Assert.True(Selected("ClueLogLong/letter"));
        Assert.False(Selected("ClueLogLong/knife"));
        Run("menu ClueLogLong Debug Test Hide");
        Assert.False(longLog.GetCLVisibleStatus);

        // The short log opens from the Elder's story; Cancel closes it and ends the talk.
        ToElderChoices();
        // The first choice opens the short display from the Elder's story; the wait gives it time
        // to appear before a clue is clicked.
        Run("click Choice0", "wait 1", "click ClueLogShort/map");
        CLO_Display shortLog = scene["ClueLogShort"].GetComponent<CLO_Display>();
        Assert.True(shortLog.GetCLVisibleStatus);
        Assert.Equal("A map of the river.", Text("ClueLogShort/Description"));
        Run("click ClueLogShort/Cancel", "wait 0.1");
        Assert.False(shortLog.GetCLVisibleStatus);
        Assert.False(Manager.dialogueIsPlaying);
        Assert.False(scene["DialoguePanel"].activeSelf);
    }

    [Fact]
    public void NpcTriggerShowsItsCueAndStartsTheStoryOnSubmit()
    {
        // A submit away from every NPC starts nothing and leaves the Elder's cue hidden.
        Submit(0.5f);
        Assert.False(Manager.dialogueIsPlaying);
        Assert.False(scene["ElderCue"].activeSelf);
        Run("goto 5 1", "wait 0.1");
        Assert.True(scene["ElderCue"].activeSelf);
        Submit(1);
        Assert.True(Manager.dialogueIsPlaying);
        Assert.Equal("Welcome, traveller.", Text("DialogueText"));
        Assert.False(scene["ElderCue"].activeSelf);
    }

    [Fact]
    public void DialogueManagerTypesLinesRunsTagsAndChoicesToTheEnd()
    {
        Run("goto 5 1", "wait 0.1");
        // After 0.1 s only part of the line is typed, so the shown text is a proper prefix of the
        // full line. Note the argument order: the shown text is the expected start.
        Submit(0.1f);
        Assert.StartsWith(Text("DialogueText"), "Welcome, traveller.");
        Assert.NotEqual("Welcome, traveller.", Text("DialogueText"));
        // A submit while a line is still typing completes it at once instead of moving on.
        Submit(0);
        Assert.Equal("Welcome, traveller.", Text("DialogueText"));
        // The box alignment changes from line to line: UpperLeft here, UpperRight on the next line
        // and UpperCenter on the last.
        Assert.Equal(TextAnchor.UpperLeft, scene["DialogueBox"].GetComponent<HorizontalLayoutGroup>().childAlignment);
        Submit(1);
        Assert.Equal("Someone attacked the village last night.", Text("DialogueText"));
        Assert.Equal(TextAnchor.UpperRight, scene["DialogueBox"].GetComponent<HorizontalLayoutGroup>().childAlignment);
        Submit(1);
        Assert.Equal("Then you must have found something.", Text("DialogueText"));
        Assert.True(scene["Choice1"].activeInHierarchy);
        Assert.Equal("Not yet.", Text("Choice1Text"));

        // A submit press at the choices clicks the selected first one, "Show a clue.", and no more.
        Assert.DoesNotContain("Ends!!", Submit(1));
        // Shown a clue, the Elder reads its key through Clue: Check; the tags are typed whole.
        Submit(0.5f);
        Assert.Equal("Show me what you found.", Text("DialogueText"));
        // Presenting the knife continues the story. The text is then sampled every 0.02 s for 60
        // samples, 1.2 s in all, and every sample must have balanced angle brackets, so the
        // rich-text tags appear whole rather than one character at a time.
        Run("click ClueLogShort/knife", "click ClueLogShort/Present");
        List<string> typed = new List<string>();
        for (int i = 0; i < 60; i++)
        {
            Run("wait 0.02");
            typed.Add(Text("DialogueText"));
        }
        Assert.All(typed, t => Assert.Equal(t.Count(c => c == '<'), t.Count(c => c == '>')));
        Assert.Equal("That <b>knife</b> belongs to the miller.", typed.Last());
        // The story variable holds the presented clue's key, and setting a variable the story
        // never declared logs a message containing "wasn't initialized".
        Assert.Equal("knife", Manager.GetVariableState("clueName").ToString());
        Assert.Contains("wasn't initialized", Log.Capture(() => Manager.SetVariableState("other", Manager.GetVariableState("clueName"))));
        Submit(1);
        Submit(1);
        Assert.Equal("Come back if you find anything else.", Text("DialogueText"));
        Assert.Equal(TextAnchor.UpperCenter, scene["DialogueBox"].GetComponent<HorizontalLayoutGroup>().childAlignment);
        // A submit past the last line ends the talk and hides the panel.
        Submit(0.1f);
        Assert.False(Manager.dialogueIsPlaying);
        Assert.False(scene["DialoguePanel"].activeSelf);
    }

    [Fact]
    public void BracketsUntaggedTagsAndFadeLinesKeepTheirText()
    {
        // The Elder's story swapped for one with brackets mid-line and alone, a tag with no colon, and
        // a Fade tag on a line with text, each followed by more lines.
        GameScene.Set(scene["Elder"].GetComponent<DialogueNPCTrigger>(), "inkJSON", new TextAsset(
            "{\"inkVersion\":21,\"root\":[[\"^(quietly) The mill (the old one) burned.\",\"\\n\",\"^The ford (by the mill) floods.\",\"\\n\"," +
            "\"^It was him (I think\",\"\\n\",\"^Listen. \",\"#\",\"^Shake\",\"/#\",\"\\n\",\"^It grows dark. \",\"#\",\"^Fade: Out\",\"/#\",\"\\n\"," +
            "\"^Stay close.\",\"\\n\",[\"done\",{\"#n\":\"g-0\"}],null],\"done\",null],\"listDefs\":{}}"));
        // The first submit starts the replaced story.
        Run("goto 5 1", "wait 0.1");
        Submit(1);
        // The leading parenthesised part is dropped, while brackets in the middle of a line stay.
        Assert.Equal("The mill (the old one) burned.", Text("DialogueText"));
        Submit(1);
        Assert.Equal("The ford (by the mill) floods.", Text("DialogueText"));
        Submit(1);
        // A bracket that is never closed is kept as it is.
        Assert.Equal("It was him (I think", Text("DialogueText"));
        // A tag with no colon logs this error, and its line still shows.
        Assert.Contains("Error: Sike!", Submit(1));
        Assert.Equal("Listen.", Text("DialogueText"));
        Submit(1);
        Assert.Equal("It grows dark.", Text("DialogueText"));
        // A Fade tag on a line with text has the fade past halfway within a second, and the text
        // stays.
        Assert.True(scene["DialogueManager"].GetComponent<CameraFade>().fadeAmount > 0.5f);
        Submit(1);
        Assert.Equal("Stay close.", Text("DialogueText"));
    }

    [Fact]
    public void ScenarioTriggerStartsItsConversationOnce()
    {
        // Entering the camp starts the talk on its own and prints the (14, 3, 0) position, and the
        // next submit prints (12, 3, 0).
        string log = Run("goto 12 1", "wait 1");
        Assert.Equal("Pelronor! Over here.", Text("DialogueText"));
        Assert.Contains("(14.00, 3.00, 0.00)", log);
        Assert.Contains("(12.00, 3.00, 0.00)", Submit(1));
        Assert.Equal("Captain? Why are we hiding?", Text("DialogueText"));
        // Leaving and coming back neither restarts the conversation nor prints the first position
        // again.
        log = Run("goto 0 1", "wait 0.2", "goto 12 1", "wait 1");
        Assert.Equal("Captain? Why are we hiding?", Text("DialogueText"));
        Assert.DoesNotContain("(14.00, 3.00, 0.00)", log);
    }

    [Fact]
    public void TimelineCheckPausesTheDirectorUntilTheNextAction()
    {
        // The Action line leaves the director playing and the manager's animation flag set.
        ToAction();
        PlayableDirector director = scene["Director"].GetComponent<PlayableDirector>();
        Assert.Equal(PlayState.Playing, director.state);
        Assert.True(Manager.animationIsPlaying);
        Submit(0.5f);
        Assert.Equal("<i>Quiet.</i> A patrol is coming.", Text("DialogueText"));
        // The Check pauses the graph at speed 0 with the time between 1 and 1.05 s, clears the
        // flag and shows the next line.
        Run("wait 1.5");
        Assert.Equal(0, director.playableGraph.GetRootPlayable(0).GetSpeed());
        Assert.InRange(director.time, 1, 1.05);
        Assert.False(Manager.animationIsPlaying);
        Assert.Equal("They are gone. We cross the river tonight.", Text("DialogueText"));

        // After the choice, Fade: Out and the second Action resume it; the second Check ends the talk.
        Run("click Choice0", "wait 1");
        Submit(0.5f);
        Assert.Equal(1, director.playableGraph.GetRootPlayable(0).GetSpeed());
        Assert.InRange(scene["DialogueManager"].GetComponent<CameraFade>().fadeAmount, 0.3f, 0.7f);
        Run("wait 2");
        Assert.False(Manager.dialogueIsPlaying);
        Assert.Equal(0, scene["DialogueManager"].GetComponent<CameraFade>().fadeAmount);
    }

    [Fact]
    public void ConversantsWalkTheNodesOfferingOnlyChoicesWhoseConditionsHold()
    {
        // Interacting with the Sage logs the Greet trigger; Next then reaches the player's node
        // with its choices.
        Run("wait 0.1");
        PlayerConversant conversant = scene["Player"].GetComponent<PlayerConversant>();
        Assert.Contains("Trigger: Greet", Run("call Sage Interact"));
        Assert.Equal("Sage", conversant.GetCurrentConversantName());
        Run("call Player Next");
        Assert.True(conversant.IsChoosing());
        Assert.Equal("Pelronor", conversant.GetCurrentConversantName());
        Assert.Equal(new[] { "AskRiver", "ShowLetter" }, conversant.GetChoices().Select(n => n.name));
        ClueLogSystem log = scene["Player"].GetComponent<ClueLogSystem>();
        ClueLogObject letter = log.GetAllCLO().Single(c => c.keyName == "letter");
        // Choices are evaluated again on each GetChoices call: without the letter, ShowLetter
        // drops out, and it is put back before the second button is clicked.
        log.RemoveClueLog(letter);
        Assert.Equal(new[] { "AskRiver" }, conversant.GetChoices().Select(n => n.name));
        log.AddClueLog(letter);
        Assert.Contains("Trigger: ReadLetter", Run("click TalkChoice1"));
        Assert.Equal("This seal is the captain's. Take it to the camp.", conversant.GetText());
        // Next from the last node logs Farewell and ends the conversation.
        Assert.Contains("Trigger: Farewell", Run("call Player Next"));
        Assert.False(conversant.IsActive());
    }

    [Fact]
    public void TweenTrackMixesItsClipsOnTheDirector()
    {
        // ToAction discards what its Run calls return, so it is wrapped in Log.Capture to keep its
        // output for the final exception check.
        string log = Log.Capture(ToAction) + Run("wait 0.5");
        // The mixer is the root playable's first input. At this point its two clips are weighted 1
        // and 0, and the second clip tweens from the lookout to the post.
        Playable mixer = scene["Director"].GetComponent<PlayableDirector>().playableGraph.GetRootPlayable(0).GetInput(0);
        Assert.NotNull(((ScriptPlayable<TweenMixerBehaviour>)mixer).GetBehaviour());
        Assert.Equal(2, mixer.GetInputCount());
        Assert.Equal(1, mixer.GetInputWeight(0));
        Assert.Equal(0, mixer.GetInputWeight(1));
        TransformTweenBehaviour tween = ((ScriptPlayable<TransformTweenBehaviour>)mixer.GetInput(1)).GetBehaviour();
        Assert.Same(scene["CaptainLookout"].transform, tween.startLocation);
        Assert.Same(scene["CaptainPost"].transform, tween.endLocation);
        Assert.DoesNotContain("Exception", log);
    }
}
