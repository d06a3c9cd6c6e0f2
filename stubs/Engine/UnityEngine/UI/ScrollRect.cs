// Stand-in for UnityEngine.UI.ScrollRect: the content's anchoredPosition is the scroll position.
// Vertical: y = 0 shows the top (normalized 1); scrolling down raises y. Horizontal: x = 0 shows
// the left edge (normalized 0); scrolling right lowers x. No dragging or inertia is simulated:
// as in the engine, onValueChanged is raised in LateUpdate whenever the content has moved or the
// view or the content has changed size.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        RectTransform seenContent;
        Vector2 seenPosition, seenViewSize, seenContentSize;

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
        }

        public float horizontalNormalizedPosition
        {
            get
            {
                if (content == null) return 0f;
                float hidden = HiddenSize().x;
                float x = content.anchoredPosition.x;
                if (hidden <= 0f) return x < 0f ? 1f : 0f;
                return -x / hidden;
            }
        }

        public float verticalNormalizedPosition
        {
            get
            {
                if (content == null) return 1f;
                float hidden = HiddenSize().y;
                float y = content.anchoredPosition.y;
                if (hidden <= 0f) return y > 0f ? 0f : 1f;
                return 1f - y / hidden;
            }
            set
            {
                if (content == null) return;
                Vector2 p = content.anchoredPosition;
                p.y = (1f - value) * Mathf.Max(HiddenSize().y, 0f);
                content.anchoredPosition = p;
            }
        }

        // How much of the content does not fit in the view.
        Vector2 HiddenSize()
        {
            return content.rect.size - ViewSize();
        }

        Vector2 ViewSize()
        {
            RectTransform view = viewport != null ? viewport : transform as RectTransform;
            return view != null ? view.rect.size : Vector2.zero;
        }

        protected virtual void LateUpdate()
        {
            if (content == null) return;
            bool changed = seenContent == content && (content.anchoredPosition != seenPosition ||
                ViewSize() != seenViewSize || content.rect.size != seenContentSize);
            MarkSeen();
            if (changed) onValueChanged.Invoke(normalizedPosition);
        }

        // Remembers the current position and sizes, so LateUpdate does not report them again.
        internal void MarkSeen()
        {
            seenContent = content;
            seenPosition = content != null ? content.anchoredPosition : Vector2.zero;
            seenViewSize = ViewSize();
            seenContentSize = content != null ? content.rect.size : Vector2.zero;
        }
    }
}
