/*
 * Holds the story-wide Ink variables declared in globals.ink. The constructor reads each global
 * and its starting value from the compiled globals story. StartListening writes the held values
 * into a story and then follows that story's changes to them, so the values carry over from one
 * conversation to the next; StopListening stops following.
 */
using System.Collections.Generic;
using UnityEngine;
using Ink.Runtime;

public class DialogueVariable
{
    public Dictionary<string, Ink.Runtime.Object> variables { get; private set; }

    public DialogueVariable(TextAsset loadGlobalsJSON)
    {
        Story globalVariablesStory = new Story(loadGlobalsJSON.text);

        variables = new Dictionary<string, Ink.Runtime.Object>();
        foreach (string name in globalVariablesStory.variablesState)
        {
            variables.Add(name, globalVariablesStory.variablesState.GetVariableWithName(name));
        }
    }

    public void StartListening(Story story)
    {
        // The held values are written before the handler is added, so they are not reported back.
        foreach (KeyValuePair<string, Ink.Runtime.Object> variable in variables)
        {
            story.variablesState.SetGlobal(variable.Key, variable.Value);
        }
        story.variablesState.variableChangedEvent += VariableChanged;
    }

    public void StopListening(Story story)
    {
        story.variablesState.variableChangedEvent -= VariableChanged;
    }

    private void VariableChanged(string name, Ink.Runtime.Object value)
    {
        // Only the globals read from globals.ink are kept.
        if (variables.ContainsKey(name))
        {
            variables[name] = value;
        }
    }
}
