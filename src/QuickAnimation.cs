using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Short animations that end where they began.
/// </summary>
public class QuickAnimation : MonoBehaviour
{
    public void StartAnimationPosition(float time, float xOffset, float yOffset, UnityAction onComplete)
    {
        StartCoroutine(AnimationPosition(time, xOffset, yOffset, onComplete));
    }

    /// <summary>
    /// A shake: the anchored position swings out by (xOffset, yOffset), back through the start to
    /// the opposite side, and returns to the start over one sine period of the given time.
    /// </summary>
    private IEnumerator AnimationPosition(float time, float xOffset, float yOffset, UnityAction onComplete)
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        Vector2 start = rectTransform.anchoredPosition;
        Vector2 offset = new Vector2(xOffset, yOffset);
        float elapsed = 0;

        while (elapsed < time)
        {
            rectTransform.anchoredPosition = start + offset * Mathf.Sin(2 * Mathf.PI * elapsed / time);
            elapsed += Time.deltaTime;
            yield return null;
        }

        rectTransform.anchoredPosition = start;

        if (onComplete != null)
        {
            onComplete();
        }
    }
}
