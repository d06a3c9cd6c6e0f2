using System.Collections;
using UnityEngine;

/// <summary>
/// Fades this object's CanvasGroup. A fade-out ends with the object deactivated, so showing it
/// again needs SetActive(true) before the fade-in.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class CanvasGroupFader : MonoBehaviour
{
    [SerializeField] private float fadeTime = 0.5f;

    /// <summary>
    /// Linear from one alpha to the other; the last frame lands exactly on the target.
    /// </summary>
    public IEnumerator CanvasGroupFadeAlpha(float time, float from, float to)
    {
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        float elapsed = 0;

        while (elapsed < time)
        {
            canvasGroup.alpha = Mathf.Lerp(from, to, elapsed / time);
            elapsed += Time.deltaTime;
            yield return null;
        }

        canvasGroup.alpha = to;
    }

    public void SetCanvasGroupBlockRaycast(bool isBlocking)
    {
        GetComponent<CanvasGroup>().blocksRaycasts = isBlocking;
    }

    public void StartFadeInAnimation()
    {
        StartCoroutine(CanvasGroupFadeAlpha(fadeTime, 0, 1));
    }

    public void StartFadeOutAnimation()
    {
        StartCoroutine(FadeOut());
    }

    private IEnumerator FadeOut()
    {
        yield return StartCoroutine(CanvasGroupFadeAlpha(fadeTime, 1, 0));
        gameObject.SetActive(false);
    }
}
