// Stand-in for UnityEngine.TouchScreenKeyboard: there is no on-screen keyboard; the host's typing
// fills it. Open makes it the one open keyboard (the stand-in extra `Current`);
// SceneInput.Type(null or "keyboard", text) sets its text and marks it done.
namespace UnityEngine
{
    public enum TouchScreenKeyboardType
    {
        Default = 0
    }

    public class TouchScreenKeyboard
    {
        bool open = true;

        // The keyboard open now (null when none is).
        public static TouchScreenKeyboard Current { get; private set; }

        public string text { get; set; }
        public bool done { get; private set; }

        // Setting it false closes the keyboard.
        public bool active
        {
            get { return open; }
            set
            {
                open = value;
                if (open) Current = this;
                else if (Current == this) Current = null;
            }
        }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default,
            bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
        {
            var keyboard = new TouchScreenKeyboard { text = text ?? "" };
            Current = keyboard;
            return keyboard;
        }

        // Stand-in extra: what the player typed, then the keyboard closes as done.
        public void Finish(string typed)
        {
            text = typed ?? "";
            done = true;
            active = false;
        }
    }
}
