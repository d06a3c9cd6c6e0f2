using UnityEngine;

public class BringToFront : MonoBehaviour
{
    // Make sure we are always in the last sibling when we enable
    private void OnEnable()
    {
        // The last sibling draws on top, so the most recently enabled panel covers its siblings.
        transform.SetAsLastSibling();
    }
}
