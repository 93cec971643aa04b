/*
 * Enemy that idles until its detection range fires, then alternates between aiming at the player
 * and charging. Each state is a coroutine that sets stateIndex and the animator's AnimState,
 * waits, and calls FetchNextAI, which starts the next state based on stateIndex. Standby loops
 * forever with stateIndex 0, so only DetectEnter leaves it, and it stops the running coroutine
 * first. Once aiming has begun, later detections change nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy_Charger : Enemy_Base
{
    [SerializeField] private SpriteRenderer sr;
    [SerializeField] private float aimTime;
    [SerializeField] private float chargeTime;
    [SerializeField] private float chargeSpeed;
    [SerializeField] private Rigidbody2D rb;
    [SerializeField] private Animator anim;
    private int stateIndex = 0;
    private Coroutine currentState;

    // Start is called before the first frame update
    private void Start()
    {
        currentState = StartCoroutine(AIState_Standby());
    }

    private IEnumerator AIState_Aim(float waitTime)
    {
        stateIndex = 1;
        anim.SetInteger("AnimState", stateIndex);

        // Facing is picked once, when aiming starts, from the player's x. Equal x faces right.
        if (PlayerPosition.activePosition.transform.position.x < transform.position.x)
        {
            sr.flipX = true;
        }
        else
        {
            sr.flipX = false;
        }

        yield return new WaitForSeconds(waitTime);
        FetchNextAI();
    }

    private IEnumerator AIState_Charge(float waitTime)
    {
        stateIndex = 2;
        anim.SetInteger("AnimState", stateIndex);

        // The charge direction follows the flip chosen while aiming. It is a single AddForce call,
        // not a sustained push.
        if (sr.flipX)
            rb.AddForce(Vector2.left * chargeSpeed);
        else
            rb.AddForce(Vector2.right * chargeSpeed);

        yield return new WaitForSeconds(waitTime);
        FetchNextAI();
    }

    private IEnumerator AIState_Standby()
    {
        anim.SetInteger("AnimState", 0);
        while (true)
        {
            yield return null;
        }
    }

    private void FetchNextAI()
    {
        // Transitions: 0 to aim, 1 to charge, 2 to aim. After the first detection the cycle runs
        // aim, charge, aim, charge, and so on.
        switch (stateIndex)
        {
            case 0:
                currentState = StartCoroutine(AIState_Aim(aimTime));
                break;

            case 1:
                currentState = StartCoroutine(AIState_Charge(chargeTime));
                break;

            case 2:
                currentState = StartCoroutine(AIState_Aim(aimTime));
                break;
        }
    }

    public override void DetectEnter()
    {
        base.DetectEnter();
        // stateIndex is 0 only during standby, so this fires once, on the first detection.
        if (stateIndex < 1) // This is due to attack prep.
        {

            // Standby never ends by itself, so it must be stopped before the first aim starts.
            StopCoroutine(currentState);
            FetchNextAI();
        }
    }
}
