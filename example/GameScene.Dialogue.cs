/*
 * The dialogue half of the scene: the clue log on the player and its two displays, the Ink
 * dialogue UI and its manager, the Elder who talks on a submit press (x = 5), the camp scenario
 * with its timeline (x = 12), and the Sage who talks through the second dialogue system (x = -6).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Caldafen.Core;
using Caldafen.Dialogue;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;

public partial class GameScene
{
    partial void BuildDialogue()
    {
        GameObject player = this["Player"];
        float y = player.transform.position.y;

        // The clue log and the player's side of the second dialogue system live on the player.
        player.AddComponent<ClueLogSystem>();
        Set(player.AddComponent<ClueLogOnStart>(), "toBeAddedCLO", new[]
        {
            Clue("knife", "Knife", "A bent kitchen knife.", "A bent kitchen knife found by the well, its handle marked with a mill wheel."),
            Clue("letter", "Letter", "A sealed letter.", "A letter sealed in red wax, addressed to the captain of the guard."),
            Clue("map", "Map", "A map of the river.", "A map of the river with the old mill and the ford circled in ink."),
        });
        Set(player.AddComponent<PlayerConversant>(), "playerName", "Pelronor");
        GameObject spot = Make("PlayerDialogueSpot", 0, 2, player);

        // The UI: the dialogue box (portraits either side of the panel), the choice buttons, the
        // two clue log displays and the buttons that pick the second system's choices.
        GameObject canvas = Make("Canvas", 0, 0);
        GameObject box = Make("DialogueBox", 0, 0, canvas);
        box.AddComponent<HorizontalLayoutGroup>();
        Make("PortraitLeft", -1, 0, box).AddComponent<Image>();
        GameObject panel = Make("DialoguePanel", 0, 0, box);
        Make("DialogueText", 0, 0, panel).AddComponent<TextMeshProUGUI>();
        Make("PortraitRight", 1, 0, box).AddComponent<Image>();
        GameObject choiceParent = Make("Choices", 0, 0, canvas);
        List<GameObject> choices = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            GameObject choice = Make("Choice" + i, 0, -i, choiceParent);
            choice.AddComponent<Button>();
            Make("Choice" + i + "Text", 0, 0, choice).AddComponent<TextMeshProUGUI>();
            choices.Add(choice);
        }

        GameObject item = new GameObject("ClueItem");
        ClueLogItem clueItem = item.AddComponent<ClueLogItem>();
        Set(clueItem, "displayPicture", item.AddComponent<Image>());
        Set(clueItem, "targetButton", item.AddComponent<Button>());
        GameObject selector = new GameObject("Selector");
        selector.transform.SetParent(item.transform, false);
        selector.SetActive(false);
        Set(clueItem, "selectorObject", selector);
        item.AddComponent<ClueItemName>();
        Engine.MakePrefab(item);
        ClueLogDisplay<CLO_Display_Long>("ClueLogLong", canvas, item);
        CLO_Display_Short shortLog = ClueLogDisplay<CLO_Display_Short>("ClueLogShort", canvas, item);

        PlayerConversant conversant = player.GetComponent<PlayerConversant>();
        for (int i = 0; i < 2; i++)
        {
            int index = i;
            Make("TalkChoice" + i, 0, -4 - i, canvas).AddComponent<Button>().onClick.AddListener(() =>
            {
                DialogueNode chosen = conversant.GetChoices().ElementAtOrDefault(index);
                if (chosen != null) conversant.SelectChoice(chosen);
            });
        }

        // The Ink dialogue manager.
        DialogueManager manager = Make("DialogueManager", 0, 0).AddComponent<DialogueManager>();
        manager.dialoguePanel = panel;
        manager.choiceParent = choiceParent;
        manager.choices = choices;
        Set(manager, "playerDialogueSpot", spot.transform);
        Set(manager, "typingTextSpeed", 0.02f);
        Set(manager, "loadGlobalJSON", InkFile("globals.json"));
        Set(manager, "clueDialogue", shortLog);
        Make("EventSystem", 0, 0).AddComponent<EventSystem>();

        // The Elder: a cue above him while the player is in range, and his story.
        GameObject elder = Make("Elder", 5, y);
        Trigger(elder, 4);
        GameObject cue = Make("ElderCue", 0, 2, elder);
        DialogueNPCTrigger npc = elder.AddComponent<DialogueNPCTrigger>();
        Set(npc, "visualCue", cue);
        Set(npc, "inkJSON", InkFile("npc.json"));

        // The camp scenario: the Captain and Pelronor speak, and the Captain's timeline plays
        // between the lines, stopping at a Check signal after each of its two parts.
        GameObject captain = Make("Captain", 14, y);
        List<Actors> actors = new List<Actors> { Actor(captain, "Captain"), Actor(Make("PelronorActor", 0, 0, player), "Pelronor") };
        GameObject director = Make("Director", 12, 0);
        PlayableDirector playable = director.AddComponent<PlayableDirector>();
        DialogueTimelineCheck check = director.AddComponent<DialogueTimelineCheck>();
        Set(check, "director", playable);
        Transform post = Make("CaptainPost", 14, y).transform;
        Transform lookout = Make("CaptainLookout", 16, y).transform;
        TweenTrack track = ScriptableObject.CreateInstance<TweenTrack>();
        track.clips.Add(new TimelineClip { start = 0, duration = 1, asset = Tween(post, lookout) });
        track.clips.Add(new TimelineClip { start = 1, duration = 1, asset = Tween(lookout, post) });
        TimelineAsset timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        timeline.tracks.Add(track);
        foreach (double time in new[] { 1.0, 2.0 })
        {
            SignalEmitter signal = new SignalEmitter { time = time };
            signal.reaction.AddListener(check.Check);
            timeline.signals.Add(signal);
        }
        playable.playableAsset = timeline;
        playable.SetGenericBinding(track, captain.transform);
        GameObject scenario = Make("ScenarioTrigger", 12, y);
        Trigger(scenario, 2);
        DialogueScenarioTrigger scenarioTrigger = scenario.AddComponent<DialogueScenarioTrigger>();
        Set(scenarioTrigger, "actorList", actors);
        Set(scenarioTrigger, "inkJSON", InkFile("scenario.json"));
        Set(scenarioTrigger, "director", playable);

        // The Sage, on the second dialogue system: one choice needs the letter, one a ring that
        // is never found; actions fired on entering and leaving nodes print.
        GameObject sage = Make("Sage", -6, y);
        Dialogue talk = ScriptableObject.CreateInstance<Dialogue>();
        Set(talk, "nodes", new List<DialogueNode>
        {
            Node("Greeting", false, "Pelronor. The river has been restless since the attack.", "Greet", null, null, "AskRiver", "ShowLetter", "ShowRing"),
            Node("AskRiver", true, "What happened at the river?", null, null, null, "RiverAnswer"),
            Node("ShowLetter", true, "I found this letter.", "ReadLetter", null, Requires("CheckKey", "letter"), "LetterAnswer"),
            Node("ShowRing", true, "I found this ring.", null, null, Requires("CheckKey", "ring"), "RiverAnswer"),
            Node("RiverAnswer", false, "A patrol crossed it at night. Be careful.", null, "Farewell", null),
            Node("LetterAnswer", false, "This seal is the captain's. Take it to the camp.", null, "Farewell", null),
        });
        AIConversant sageConversant = sage.AddComponent<AIConversant>();
        Set(sageConversant, "npcDialogue", talk);
        Set(sageConversant, "playerConversant", conversant);
        Set(sageConversant, "conversantName", "Sage");
        foreach (string action in new[] { "Greet", "ReadLetter", "Farewell" })
        {
            DialogueTrigger trigger = sage.AddComponent<DialogueTrigger>();
            Set(trigger, "action", action);
            UnityEvent onTrigger = new UnityEvent();
            onTrigger.AddListener(() => Debug.Log("Trigger: " + action));
            Set(trigger, "onTrigger", onTrigger);
        }
    }

    private static TextAsset InkFile(string file) =>
        new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Dialogue", file)));

    private static ClueLogObject Clue(string key, string name, string shortText, string longText)
    {
        ClueLogObject clue = ScriptableObject.CreateInstance<ClueLogObject>();
        clue.name = name;
        clue.keyName = key;
        clue.displayName = name;
        clue.displayDescShort = shortText;
        clue.displayDescLong = longText;
        clue.displayPicture = new Sprite(key);
        return clue;
    }

    /// <summary>A clue log display: picture, name and description on top, the items below, and
    /// its Present and Cancel buttons. Its parts are named "NAME/Part".</summary>
    private T ClueLogDisplay<T>(string name, GameObject canvas, GameObject itemPrefab) where T : CLO_Display
    {
        GameObject go = Make(name, 0, 0, canvas);
        T display = go.AddComponent<T>();
        Set(display, "animator", go.AddComponent<Animator>());
        Set(display, "img_detailPicture", Make(name + "/Picture", 0, 2, go).AddComponent<Image>());
        Set(display, "tx_detailName", Make(name + "/Name", 0, 1, go).AddComponent<TextMeshProUGUI>());
        Set(display, "tx_detailDescription", Make(name + "/Description", 0, 0, go).AddComponent<TextMeshProUGUI>());
        Set(display, "p_CLO_Item", itemPrefab);
        Set(display, "go_ContentParent", Make(name + "/Content", 0, -1, go).transform);
        Make(name + "/Present", -1, -2, go).AddComponent<Button>().onClick.AddListener(display.PresentObject);
        Make(name + "/Cancel", 1, -2, go).AddComponent<Button>().onClick.AddListener(display.CancelMenu);
        return display;
    }

    private static void Trigger(GameObject go, float width)
    {
        BoxCollider2D collider = go.AddComponent<BoxCollider2D>();
        collider.isTrigger = true;
        collider.size = new Vector2(width, 4);
    }

    /// <summary>A speaker whose dialogue box point (its child 0) is 2 units above it.</summary>
    private Actors Actor(GameObject go, string characterName)
    {
        Make(go.name + "Box", 0, 2, go);
        Actors actor = go.AddComponent<Actors>();
        actor.characterName = characterName;
        return actor;
    }

    private static TransformTweenClip Tween(Transform from, Transform to)
    {
        TransformTweenClip clip = ScriptableObject.CreateInstance<TransformTweenClip>();
        clip.template.startLocation = from;
        clip.template.endLocation = to;
        clip.template.shouldTweenPosition = true;
        return clip;
    }

    private static DialogueNode Node(string name, bool isPlayerSpeaking, string text, string onEnter, string onExit, Condition condition, params string[] children)
    {
        DialogueNode node = ScriptableObject.CreateInstance<DialogueNode>();
        node.name = name;
        Set(node, "isPlayerSpeaking", isPlayerSpeaking);
        Set(node, "text", text);
        Set(node, "children", children.ToList());
        Set(node, "onEnterAction", onEnter ?? "");
        Set(node, "onExitAction", onExit ?? "");
        if (condition != null) Set(node, "condition", condition);
        return node;
    }

    /// <summary>A condition of one predicate, built as the inspector would fill its private
    /// nested classes.</summary>
    private static Condition Requires(string predicate, params string[] parameters)
    {
        Type predicateType = typeof(Condition).GetNestedType("Predicate", BindingFlags.NonPublic);
        Type disjunctionType = typeof(Condition).GetNestedType("Disjunction", BindingFlags.NonPublic);
        object pred = Activator.CreateInstance(predicateType, true);
        Set(pred, "predicate", predicate);
        Set(pred, "parameters", parameters);
        Array or = Array.CreateInstance(predicateType, 1);
        or.SetValue(pred, 0);
        object disjunction = Activator.CreateInstance(disjunctionType, true);
        Set(disjunction, "or", or);
        Array and = Array.CreateInstance(disjunctionType, 1);
        and.SetValue(disjunction, 0);
        Condition condition = new Condition();
        Set(condition, "and", and);
        return condition;
    }
}

/// <summary>Names a spawned clue item after its display and clue ("ClueLogShort/knife"), so that
/// the click command can find it: Instantiate names every copy "ClueItem(Clone)".</summary>
public class ClueItemName : MonoBehaviour
{
    private void Start() => name = GetComponentInParent<CLO_Display>().name + "/" + GetComponent<ClueLogItem>().GetCLO().keyName;
}
