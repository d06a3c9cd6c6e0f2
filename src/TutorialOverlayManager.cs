/*
 * Shows a one-time tutorial overlay. Awake caches the overlay's fader and wires the "got it"
 * button; Start hides the overlay. TutorialViewCheck shows the overlay only while a preferences
 * flag is 0, then sets it to 1 so later checks skip it. Showing hides the top bar and fades in
 * with raycasts blocked; dismissing restores the bar and fades out with raycasts released, leaving
 * the overlay object active.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialOverlayManager : MonoSingleton<TutorialOverlayManager>
{

    [SerializeField] private GameObject tutorialOverlay;
    [SerializeField] private Button gotItButton;

    private CanvasGroupFader m_canvasGroupFader;


    private static string logClass;
    public TutorialOverlayManager() { }

    private void Awake()
    {
        logClass = GetType().Name;

        // May be null if the overlay has no fader; the fade steps then do nothing.
        m_canvasGroupFader = tutorialOverlay.GetComponent<CanvasGroupFader>();

        InitButtons();
    }

    private void Start()
    {
        tutorialOverlay.SetActive(false);
    }

    private void InitButtons()
    {
        gotItButton.onClick.RemoveAllListeners();
        gotItButton.onClick.AddListener(OnClickGotIt);
    }

    /// <summary>
    /// Shows the overlay without checking or setting the preferences flag.
    /// </summary>
    public void TestShowTutorial()
    {
        ShowTutorial();
    }

    public void TutorialViewCheck()
    {
        if (PlayerPrefs.GetInt(GFConstants.Session.gf_tutorials_key, 0).Equals(0))
        {
            ShowTutorial();
            // The flag is set after the overlay is shown, so it is marked as seen before the user
            // dismisses it.
            PlayerPrefs.SetInt(GFConstants.Session.gf_tutorials_key, 1);
        }
    }

    private void ShowTutorial()
    {
        TopBarController.Instance.FullScreenEnabled();
        tutorialOverlay.SetActive(true);
        DoFadeIn();
    }

    public void OnClickGotIt()
    {
        TopBarController.Instance.FullScreenDisabled();
        DoFadeOut();
    }

    private void DoFadeIn()
    {
        if (m_canvasGroupFader != null)
        {
            // Raycasts are blocked before fading in so the overlay takes input while visible.
            m_canvasGroupFader.SetCanvasGroupBlockRaycast(true);
            m_canvasGroupFader.StartFadeInAnimation();
        }
    }

    private void DoFadeOut()
    {
        if (m_canvasGroupFader != null)
        {
            // Raycasts are released before fading out so the screen below responds at once.
            m_canvasGroupFader.SetCanvasGroupBlockRaycast(false);
            m_canvasGroupFader.StartFadeOutAnimation();
        }
    }

}
