using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A modal prompt with a message and up to three buttons. Each button's label is the Text under
/// it. A press closes the prompt first and then runs that button's action, so an action may open
/// the next prompt.
/// </summary>
public class PromptPanelManager : MonoSingleton<PromptPanelManager>
{
	#region Declarations

	private static string logClass;

	private const string defaultYesText = "Ok";
	private const string defaultNoText = "Cancel";

	[SerializeField] private GameObject promptPanel;
	[SerializeField] private Text messageText;
	[SerializeField] private Button firstButton;
	[SerializeField] private Button secondButton;
	[SerializeField] private Button thirdButton;

	protected PromptPanelManager() { }

	#endregion

	#region LifeCycle

	void Start()
	{
		logClass = GetType().Name;
		promptPanel.SetActive(false);
	}

	#endregion

	#region Prompt

	/// <summary>
	/// buttonTexts holds the labels of the first, second and third button; an empty or missing
	/// label hides that button, and the third button only closes the prompt. Without labels the
	/// first button reads "Ok" and the second "Cancel", shown only when there is a no action.
	/// A null action only closes the prompt.
	/// </summary>
	public void BuildPromptModal(string message, string[] buttonTexts, UnityAction yes, UnityAction no = null)
	{
		Logger.Instance.Log(logClass, "BuildPromptModal# " + message);

		messageText.text = message;

		if (buttonTexts == null)
		{
			buttonTexts = new string[] { defaultYesText, no != null ? defaultNoText : string.Empty };
		}

		promptPanel.SetActive(true);
		promptPanel.transform.SetAsLastSibling();

		InitButton(firstButton, GetLabel(buttonTexts, 0), yes);
		InitButton(secondButton, GetLabel(buttonTexts, 1), no);
		InitButton(thirdButton, GetLabel(buttonTexts, 2), null);
	}

	public void ClosePanel()
	{
		promptPanel.SetActive(false);
	}

	private string GetLabel(string[] buttonTexts, int index)
	{
		return index < buttonTexts.Length ? buttonTexts[index] : string.Empty;
	}

	/// <summary>
	/// Old listeners are removed so a previous prompt's actions never fire.
	/// </summary>
	private void InitButton(Button button, string label, UnityAction action)
	{
		bool isShown = !string.IsNullOrEmpty(label);

		button.gameObject.SetActive(isShown);
		if (isShown)
		{
			button.GetComponentInChildren<Text>().text = label;
		}

		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(() =>
		{
			ClosePanel();
			if (action != null)
			{
				action();
			}
		});
	}

	#endregion
}
