/*
 * Fades the camera to black (FadeOut) and back (FadeIn) over fadeTime seconds. Nothing else reads
 * the fade, so its amount, from 0 (clear) to 1 (black), is its result.
 */
using System.Collections;
using UnityEngine;

public class CameraFade : MonoBehaviour
{
    [SerializeField] private float fadeTime = 1f;
    public float fadeAmount { get; private set; }
    private Coroutine fading;

    public void FadeIn()
    {
        FadeTo(0f);
    }

    public void FadeOut()
    {
        FadeTo(1f);
    }

    private void FadeTo(float target)
    {
        if (fading != null)
        {
            StopCoroutine(fading);
        }
        fading = StartCoroutine(Fading(target));
    }

    private IEnumerator Fading(float target)
    {
        float start = fadeAmount;
        for (float t = 0; t < fadeTime; t += Time.deltaTime)
        {
            fadeAmount = Mathf.Lerp(start, target, t / fadeTime);
            yield return null;
        }
        fadeAmount = target;
    }
}
