// Stand-in for UnityEngine.UI.Selectable, Button, InputField, Slider and Scrollbar: the values
// and events of the controls. A player's input comes through SceneInput (Tap, Type, Scroll).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        // Interactable unless switched off here or by a CanvasGroup above it.
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group == null || !group.enabled) continue;
                if (!group.interactable) return false;
                if (group.ignoreParentGroups) break;
            }
            return true;
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        string content = "";

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();

        // Setting a different text raises onValueChanged.
        public string text
        {
            get { return content; }
            set
            {
                string next = value ?? "";
                if (next == content) return;
                content = next;
                onValueChanged.Invoke(content);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        float current;
        float min;
        float max = 1f;

        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue { get { return min; } set { min = value; Set(current, true); } }
        public float maxValue { get { return max; } set { max = value; Set(current, true); } }

        // Kept within minValue..maxValue; a change raises onValueChanged.
        public float value { get { return current; } set { Set(value, true); } }

        public void SetValueWithoutNotify(float input) { Set(input, false); }

        void Set(float input, bool notify)
        {
            float next = Mathf.Clamp(input, min, max);
            if (next == current) return;
            current = next;
            if (notify) onValueChanged.Invoke(current);
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        float current;
        float handleSize = 1f;

        public ScrollEvent onValueChanged = new ScrollEvent();

        // 0..1; a change raises onValueChanged.
        public float value
        {
            get { return current; }
            set
            {
                float next = Mathf.Clamp01(value);
                if (next == current) return;
                current = next;
                onValueChanged.Invoke(current);
            }
        }

        // The handle's share of the track, 0..1. It starts full (nothing to scroll).
        public float size
        {
            get { return handleSize; }
            set { handleSize = Mathf.Clamp01(value); }
        }
    }
}
