/*
 * Moves the player character from Input System callbacks. The callbacks only store the move axis
 * and the button state, and FixedUpdate turns them into facing, accelerated horizontal speed,
 * jumps and crouch animations. Ground contact comes from a counter that GroundCountChange adjusts,
 * and WallDetector can block forward acceleration through SetCanForward. An attack or a dash plays
 * its animation and sets canMove false, which halts all of FixedUpdate's work until CanMove is
 * called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.XR;

public class CharaMove : MonoBehaviour
{
    [SerializeField] private Rigidbody2D mainRB;
    [SerializeField] private float freeformSpeed;
    [SerializeField] private float maxSpeed;
    [SerializeField] private float acceleration;
    [SerializeField] private float jumpStr;
    [SerializeField] private float dashStr;
    [SerializeField] private Animator anim;
    [SerializeField] private Transform groundLevel;
    /// <summary>
    /// Serialized so the last speed headroom computed in AcceleratedMove can be watched in the
    /// inspector.
    /// </summary>
    [SerializeField] private float debugProjected;

    private bool isJump;
    private bool jumpToggle;
    private bool isCrouching;

    private List<Collider2D> groundID = new List<Collider2D>();

    private Vector2 inputAxis = Vector2.zero;
    private int groundCount;

    private bool canMove;
    private bool canForward;


    private void Start()
    {
        isJump = false;
        groundCount = 0;
        canMove = true;
        isCrouching = false;
        canForward = true;
    }

    private void FixedUpdate()
    {
        if (canMove)
        {
            // Sets the x scale to the sign of the input and keeps the current facing when the x
            // input is 0, so releasing the stick does not flip the sprite.
            transform.localScale = new Vector3(inputAxis.x > 0 ? 1 : inputAxis.x < 0 ? -1 : transform.localScale.x, transform.localScale.y, transform.localScale.z);

            // While crouching no acceleration is added, but existing velocity is left alone.
            if (isCrouching == false)
                AcceleratedMove();

            // jumpToggle limits a press to one jump. Releasing the button or landing clears it, so
            // holding the button through a landing jumps again.
            if (isJump && GetIsGrounded() && jumpToggle == false)
            {
                ExecuteJump();
            }

            // Crouch starts only on the ground with down held. It ends as soon as down is
            // released, even in the air.
            if (!isCrouching && GetIsGrounded() && inputAxis.y < 0)
            {
                isCrouching = true;
                anim.Play("Pelronor-Crouch");
            }
            else if (isCrouching && !(inputAxis.y < 0))
            {
                isCrouching = false;
                anim.Play("Pelronor-Idle");
            }
        }
    }

    private void ExecuteJump()
    {
        // Sets vertical speed directly, so jump height does not depend on how fast the body was
        // falling.
        mainRB.velocity = new Vector2(mainRB.velocity.x, jumpStr);
        jumpToggle = true;
    }

    private void ExecuteLockedJump()
    {
        // Adds upward force and then replaces horizontal speed. With no x input it becomes 0. With
        // input 1, a speed of 2 and a maxSpeed of 5, it becomes 2 + (5 - 2) = 5.
        mainRB.AddForce(Vector2.up * jumpStr);
        if (inputAxis.x == 0)
        {
            mainRB.velocity = mainRB.velocity + (Vector2.right * (0 - mainRB.velocity.x));
        }
        else
        {
            mainRB.velocity = mainRB.velocity + ((Vector2.right) * (maxSpeed - mainRB.velocity.x) * inputAxis.x);
        }
        jumpToggle = true;
    }

    private void AcceleratedMove()
    {
        if (inputAxis.x != 0)
        {
            // FixedUpdate has just set the facing from this same input, so in practice this
            // reduces to the canForward check.
            if ((inputAxis.x > 0 && transform.localScale.x > 0 && canForward) || (inputAxis.x < 0 && transform.localScale.x < 0 && canForward))
            {
                // Headroom before maxSpeed in the input direction; only the sign of the input
                // counts. With maxSpeed 6: moving right at 4 with input 0.5 gives 6 - 4 = 2, while
                // moving left at -3 with input right gives 9.
                float projectedRemaining = maxSpeed - (inputAxis.x / Mathf.Abs(inputAxis.x)) * mainRB.velocity.x;
                // Already above maxSpeed in that direction gives 0 headroom, so no further speed
                // is added.
                projectedRemaining = (projectedRemaining < 0) ? 0 : projectedRemaining;
                debugProjected = projectedRemaining;

                // The step is acceleration times the physics timestep, capped by the headroom, so
                // speed reaches maxSpeed exactly and never overshoots it.
                mainRB.velocity = mainRB.velocity + ((inputAxis.x < 0 ? Vector2.left : Vector2.right) * Mathf.Clamp(acceleration * Time.fixedDeltaTime, 0, projectedRemaining));
            }
        }
    }

    public void MoveInput(InputAction.CallbackContext context)
    {
        inputAxis = context.ReadValue<Vector2>();
    }

    public void JumpInput(InputAction.CallbackContext context)
    {
        // True while the button is held. Releasing it re-arms jumping.
        isJump = context.ReadValueAsButton();
        if (isJump == false)
            jumpToggle = false;
    }

    public void GroundCountChange(int value)
    {
        // Overlapping floor colliders each add one, so the character stays grounded until the last
        // of them is left.
        groundCount += value;

        if (groundCount > 0)
            ResetJump();
    }

    public void SetMoveType(int newValue)
    {
    }

    private bool GetIsGrounded()
    {
        if (groundCount <= 0)
            return false;
        else
            return true;
    }

    public void ExecuteAttack(InputAction.CallbackContext context)
    {
        // Acts on the press only while free to move, then locks movement. Physics velocity keeps
        // acting during the lock.
        if (context.ReadValueAsButton() && canMove)
        {
            if (isCrouching)
            {
                anim.Play("Pelronor-CrouchAttack");
            }
            else
            {
                anim.Play("Pelronor-Attack");
            }
            canMove = false;
        }
    }

    public void ExecuteDash(InputAction.CallbackContext context)
    {
        // started fires once at the beginning of a press, so holding the button does not repeat
        // the dash.
        if (context.started && canMove && GetIsGrounded())
        {
            anim.Play("Pelronor-Dash");
            // Replaces the whole velocity, so vertical speed is set to 0 and the dash follows the
            // current facing.
            mainRB.velocity = (Vector2.right * dashStr) * (transform.localScale.x < 0 ? -1 : 1);
            canMove = false;
        }
    }

    /// <summary>
    /// The only code here that lifts the lock set by an attack or a dash.
    /// </summary>
    public void CanMove()
    {
        canMove = true;
    }

    private void ResetJump()
    {
        jumpToggle = false;
    }
    public void SetCanForward(bool newValue)
    {
        canForward = newValue;
    }
}
