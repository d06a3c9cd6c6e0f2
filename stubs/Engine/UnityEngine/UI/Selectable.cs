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

        string content = "";

        public OnChangeEvent onValueChanged = new OnChangeEvent();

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

        public SliderEvent onValueChanged = new SliderEvent();

        // Kept within 0..1; a change raises onValueChanged.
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
    }

    public class Scrollbar : Selectable
    {
        float handleSize = 1f;
        bool swiped;

        // The handle's share of the track, 0..1. It starts full (nothing to scroll).
        public float size
        {
            get { return handleSize; }
            set { handleSize = Mathf.Clamp01(value); }
        }

        // A whole swipe: the size holds for one frame's Update, then the finger lets go and the
        // row springs back to full size.
        internal void Swipe(float to)
        {
            size = to;
            swiped = true;
        }

        void LateUpdate()
        {
            if (swiped) size = 1f;
            swiped = false;
        }
    }
}
