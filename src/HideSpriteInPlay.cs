/*
 * Turns the referenced sprite off at Start, so it is visible in the editor but hidden during play.
 */
using UnityEngine;

public class HideSpriteInPlay : MonoBehaviour
{
    [SerializeField] private SpriteRenderer sr;

    private void Start()
    {
        sr.enabled = false;
    }
}
