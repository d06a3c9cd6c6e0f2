using System.Collections;
using UnityEngine;

/// <summary>
/// Coroutines that change this object's scale or size linearly over a given time. The caller
/// starts them, so they run on the caller's object.
/// </summary>
public class RescaleToTarget : MonoBehaviour
{
    /// <summary>
    /// Scales x and y; z keeps its value.
    /// </summary>
    public IEnumerator RescaleLocalScaleOverTime(Vector2 from, Vector2 to, float time)
    {
        float z = transform.localScale.z;
        float elapsed = 0;

        while (elapsed < time)
        {
            Vector2 scale = Vector2.Lerp(from, to, elapsed / time);
            transform.localScale = new Vector3(scale.x, scale.y, z);
            elapsed += Time.deltaTime;
            yield return null;
        }

        transform.localScale = new Vector3(to.x, to.y, z);
    }

    public IEnumerator RescaleSizeDeltaOverTime(Vector2 from, Vector2 to, float time)
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        float elapsed = 0;

        while (elapsed < time)
        {
            rectTransform.sizeDelta = Vector2.Lerp(from, to, elapsed / time);
            elapsed += Time.deltaTime;
            yield return null;
        }

        rectTransform.sizeDelta = to;
    }
}
