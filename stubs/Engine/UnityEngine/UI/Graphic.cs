// Stand-in for UnityEngine.UI.Graphic, Image, RawImage, Text and LayoutRebuilder: plain holders of
// what is drawn (colour, sprite, texture, text). Nothing is rendered or laid out; SceneInput.ScreenText
// reads the texts.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material;

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        float fill = 1f;

        public Sprite sprite;
        public bool fillClockwise = true;

        // Clamped to 0..1, as the engine does, so a sweep meets its ends exactly.
        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
    }

    public class Text : Graphic
    {
        string content = "";

        public string text
        {
            get { return content; }
            set { content = value ?? ""; }
        }
    }

    public static class LayoutRebuilder
    {
        // Text is not measured here, so a rect keeps the size the scene gave it.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
