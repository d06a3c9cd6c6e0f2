using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Moves this object's RectTransform from one anchored position to another over a given time.
/// </summary>
public class MoveToTarget : MonoBehaviour
{
    public void StartMoveToAnchoredPositionOverTime(Vector2 from, Vector2 to, float time, UnityAction onComplete = null)
    {
        StartCoroutine(MoveToAnchoredPositionOverTime(from, to, time, onComplete));
    }

    /// <summary>
    /// Linear in time; the last frame lands exactly on the target, then onComplete runs.
    /// </summary>
    private IEnumerator MoveToAnchoredPositionOverTime(Vector2 from, Vector2 to, float time, UnityAction onComplete)
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        float elapsed = 0;

        while (elapsed < time)
        {
            rectTransform.anchoredPosition = Vector2.Lerp(from, to, elapsed / time);
            elapsed += Time.deltaTime;
            yield return null;
        }

        rectTransform.anchoredPosition = to;

        if (onComplete != null)
        {
            onComplete();
        }
    }
}
