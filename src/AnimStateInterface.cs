/*
 * Sets the Animator's AnimState integer parameter to a given state number.
 */
using UnityEngine;

public class AnimStateInterface : MonoBehaviour
{
    [SerializeField] private Animator anim;

    public void SetAnimState(int newState)
    {
        anim.SetInteger("AnimState", newState);
    }
}
