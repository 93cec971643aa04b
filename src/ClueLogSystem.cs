using System.Collections.Generic;
using UnityEngine;
using Caldafen.Core;

public class ClueLogSystem : MonoBehaviour, IPredicateEvaluator
{
    //singleton
    public static ClueLogSystem singleton;

    //uses string for Keys - quick and easy, but slightly inefficent than other methods.
    private Dictionary<string, ClueLogObject> ownedClues = new Dictionary<string, ClueLogObject>();

    private void Awake()
    {
        if (singleton != null)
            Destroy(singleton);

        singleton = this;
    }

    //Add a new clue into the dictionary
    public bool AddClueLog(ClueLogObject newValue)
    {
        if (!ownedClues.ContainsKey(newValue.keyName))
        {
            ownedClues.Add(newValue.keyName, newValue);
            return true;
        }
        return false;
    }

    //removes a clue from the dictionary
    public bool RemoveClueLog(ClueLogObject targetValue)
    {
        if (ownedClues.ContainsKey(targetValue.keyName) && ownedClues[targetValue.keyName] == targetValue)
        {
            ownedClues.Remove(targetValue.keyName);
            return true;
        }
        return false;
    }

    //checks if a clue with the key is in our log
    public bool CheckKey(string keyValue)
    {
        if (ownedClues.ContainsKey(keyValue))
            return true;

        return false;
    }

    //answers the dialogue condition "CheckKey" with CheckKey, and no other predicate
    public bool? Evaluate(string predicate, string[] parameters)
    {
        if (predicate == nameof(CheckKey))
            return CheckKey(parameters[0]);

        return null;
    }

    //returns all of its ClueLogObject
    public ClueLogObject[] GetAllCLO()
    {
        ClueLogObject[] returnValue = new ClueLogObject[ownedClues.Count];
        ownedClues.Values.CopyTo(returnValue, 0);
        return returnValue;
    }

    [ContextMenu("Log current Clues Log content")]
    private void DebugLogClueContent()
    {
        string content = "";
        foreach (KeyValuePair<string, ClueLogObject> item in ownedClues)
        {
            content += "From " + item.Value.displayName + " : " + item.Value.displayDescShort + "\n";
        }

        Debug.Log(content);
    }
}
