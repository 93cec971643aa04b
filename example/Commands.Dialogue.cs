/*
 * What a screen would show of the dialogue side, for the show command: the Ink dialogue box and
 * its choices, the camera fade, the scenario's timeline, the two clue logs, the Elder's cue and
 * the second system's conversation. The names in the output are the ones click takes.
 */
using System;
using System.Linq;
using System.Text;
using Caldafen.Dialogue;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

public partial class Commands
{
    /// <summary>
    /// Each section appended to the builder that Show passes in ends with a line break, so the
    /// output reads one element per line.
    /// </summary>
    partial void ShowDialogue(StringBuilder text)
    {
        text.Append("Dialogue: ");
        // The box's layout alignment is read only while the panel is shown. The text is trimmed so
        // that leading and trailing whitespace does not reach the output.
        if (scene["DialoguePanel"].activeInHierarchy)
            text.Append("shown, align ").Append(scene["DialogueBox"].GetComponent<HorizontalLayoutGroup>().childAlignment)
                .Append(", \"").Append(Text("DialogueText").Trim()).Append('"');
        else text.Append("hidden");
        text.AppendLine();
        // Only slots Choice0 to Choice2 are checked, and each visible one adds ` ChoiceN "text"`.
        // When none is visible the string stays empty and the Choices line is left out.
        string choices = string.Concat(Enumerable.Range(0, 3).Where(i => scene["Choice" + i].activeInHierarchy)
            .Select(i => " Choice" + i + " \"" + Text("Choice" + i + "Text") + "\""));
        if (choices != "") text.AppendLine("Choices:" + choices);

        CameraFade fade = scene["DialogueManager"].GetComponent<CameraFade>();
        PlayableDirector director = scene["Director"].GetComponent<PlayableDirector>();
        // `fade ? … : 0` uses Unity's object truth test, so a manager without a CameraFade prints
        // 0.00. Invariant formatting keeps a decimal point whatever the machine's culture.
        text.AppendLine(FormattableString.Invariant($"Fade: {(fade ? fade.fadeAmount : 0):F2}"));
        // The speed comes from root playable 0 of the director's graph, so the graph must exist
        // when show runs.
        text.AppendLine(FormattableString.Invariant($"Timeline: {director.state}, time {director.time:F2}, speed {director.playableGraph.GetRootPlayable(0).GetSpeed()}"));

        foreach (string name in new[] { "ClueLogShort", "ClueLogLong" })
        {
            text.Append(name).Append(": ");
            // Visibility is taken from the display's own GetCLVisibleStatus rather than from
            // whether its object is active.
            if (scene[name].GetComponent<CLO_Display>().GetCLVisibleStatus)
            {
                text.Append("shown, items");
                foreach (Transform item in scene[name + "/Content"].transform)
                    text.Append(' ').Append(item.name).Append(item.GetChild(0).gameObject.activeSelf ? " (selected)" : "");
                text.Append(", \"").Append(Text(name + "/Name")).Append("\": \"").Append(Text(name + "/Description")).Append('"');
            }
            else text.Append("hidden");
            text.AppendLine();
        }
        text.AppendLine("Elder cue: " + (scene["ElderCue"].activeInHierarchy ? "shown" : "hidden"));

        PlayerConversant conversant = scene["Player"].GetComponent<PlayerConversant>();
        text.Append("Talk: ");
        // There are three outcomes: "none" when no conversation is active, the choices under the
        // TalkChoice names that click takes, or else the current speaker and line.
        if (!conversant.IsActive()) text.AppendLine("none");
        else if (conversant.IsChoosing())
            text.Append(conversant.GetCurrentConversantName()).Append(" chooses:")
                .AppendLine(string.Concat(conversant.GetChoices().Select((node, i) => " TalkChoice" + i + " \"" + node.GetText() + "\"")));
        else text.AppendLine(conversant.GetCurrentConversantName() + ": \"" + conversant.GetText() + "\"");
    }

    /// <summary>
    /// All text reads in this section go through this helper, which takes the TextMeshProUGUI on
    /// the named scene object.
    /// </summary>
    private string Text(string name) => scene[name].GetComponent<TextMeshProUGUI>().text;
}
