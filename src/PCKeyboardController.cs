/*
 * Shows an input panel for typing on non-mobile platforms. OpenKeyboard shows the panel, empties
 * the field and registers one result handler. Send passes the text, with non-ASCII characters
 * removed, to that handler when it is non-empty and then clears the handler; Cancel only hides the
 * panel.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PCKeyboardController : MonoSingleton<PCKeyboardController> {
	/// <summary>
	/// The first ClearKeyboardHandlers call drops this initial handler. After that, OpenKeyboard
	/// supplies the handler that a send calls.
	/// </summary>
	public static event UnityAction<string> HandlePCKeyboardResult = (string a) => { };

	private static string _logClass;

	public GameObject kbPanel;
	public InputField inputField;
	public Button sendButton;
	public Button cancelButton;

	private void Awake() {
		this.sendButton.onClick.RemoveAllListeners();
		this.sendButton.onClick.AddListener(this.OnSendClick);

		this.cancelButton.onClick.RemoveAllListeners();
		this.cancelButton.onClick.AddListener(this.OnCancel);
	}

	private void Start() {
		_logClass = this.GetType().Name;
	}

	public void OpenKeyboard(UnityAction<string> onKeyboardFinished) {
		this.kbPanel.SetActive(true);
		ClearKeyboardHandlers();
		inputField.text = string.Empty;
		HandlePCKeyboardResult += onKeyboardFinished;
	}

	public void OnSendClick() {
		string userInput = StringUtil.RemoveNonASCIIChars(inputField.text);
		MonoSingleton<Logger>.Instance.Log(_logClass, "User input is: " + userInput);

		if (!string.IsNullOrEmpty(userInput)) {
			HandlePCKeyboardResult(userInput);
			ClearKeyboardHandlers();
		}
		
		// The field is cleared and the panel hidden either way, so empty input just closes the
		// panel without calling the handler.
		inputField.text = string.Empty;
		this.kbPanel.SetActive(false);
	}

	/// <summary>
	/// Cancel leaves the handler registered; the next OpenKeyboard replaces it.
	/// </summary>
	public void OnCancel() {
		this.kbPanel.SetActive(false);
		inputField.text = string.Empty;
	}

	public static void ClearKeyboardHandlers() {
		HandlePCKeyboardResult = null;
	}
}
