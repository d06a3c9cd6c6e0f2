// Stand-in for UnityEngine.CanvasGroup: alpha (0..1), interactable and blocksRaycasts for the
// objects below it. Selectable.IsInteractable and SceneInput.ScreenText read it.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        float groupAlpha = 1f;

        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;

        public float alpha
        {
            get { return groupAlpha; }
            set { groupAlpha = Mathf.Clamp01(value); }
        }
    }
}
