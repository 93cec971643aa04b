/*
 * Adds the listed clue assets to ClueLogSystem at Start. AddClueLog skips any whose keyName is
 * already owned.
 */
using UnityEngine;

public class ClueLogOnStart : MonoBehaviour
{
    [SerializeField] private ClueLogObject[] toBeAddedCLO;

    void Start()
    {
        foreach (ClueLogObject item in toBeAddedCLO)
            ClueLogSystem.singleton.AddClueLog(item);
    }
}
