/*
 * Names a speaker and lazily caches its first child as the point its speech box moves to.
 */
using UnityEngine;
using UnityEngine.UI;

public class Actors : MonoBehaviour
{
    public string characterName;

    private Transform dBox;
    public Transform dialogueBox
    {
        get
        {
            if (!dBox)
            {
                dBox = transform.GetChild(0);
            }
            
            return dBox;
        }
    }
}
