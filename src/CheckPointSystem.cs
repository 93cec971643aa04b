/*
 * Remembers the last checkpoint the player touched and respawns the player there behind a fade.
 * The animator's Fade bool is raised, the player is moved after a wait, and then the fade is
 * lowered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CheckPointSystem : MonoBehaviour
{
    public static CheckPointSystem mainCPS;

    private CheckPointObject lastCPO;
    [SerializeField] private Animator animator;
    private Coroutine fadeRoutine;

    private void Start()
    {
        // Set in Start, so CheckPointObject triggers need this Start to have run.
        mainCPS = this;
    }

    public void RegisterLastCPO(CheckPointObject newCPO)
    {
        Debug.Log("Last registered CPO is on " + newCPO.gameObject, newCPO.gameObject);
        lastCPO = newCPO;
    }

    public void RespawnCharacter()
    {
        if (fadeRoutine != null)
        {
            // A new request stops the running fade, so repeated requests restart the one-second
            // wait rather than running twice.
            StopCoroutine(fadeRoutine);
        }

        fadeRoutine = StartCoroutine(fadeOutRoutine(1f));


    }

    IEnumerator fadeOutRoutine(float waitTime)
    {
        animator.SetBool("Fade", true);
        yield return new WaitForSeconds(waitTime);
        // With no checkpoint registered the fade still plays, but the player is not moved.
        if (lastCPO)
        {
            PlayerPosition.activePosition.transform.position = lastCPO.GetRespawnLocation().position;
        }
        animator.SetBool("Fade", false);
    }

    [ContextMenu("Respawn Character")]
    private void DebugRespawnPelronor()
    {
        RespawnCharacter();
    }
}
