/*
 * Opens the native on-screen keyboard on mobile and checks it every frame. When the user finishes
 * with text that is still non-empty after non-ASCII characters are removed, the handler given to
 * OpenKeyboard gets the text and is then cleared. On other platforms OpenKeyboard only clears the
 * handlers.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class KeyboardController : MonoSingleton<KeyboardController> {
	private static string logClass;

	public static event UnityAction<string> HandleMobileKeyboardResult;

	public static event UnityAction<string> OnKeyboardExpanded;

	private TouchScreenKeyboard keyboard;

	// Use this for initialization
	void Start() {
		logClass = this.GetType().Name;
	}

	// Update is called once per frame
	void Update() {
		if (PlatformChecker.IsMobilePlatform() && this.keyboard != null) {
			// For mobile support
			if (this.keyboard.done) {
				string userInput = StringUtil.RemoveNonASCIIChars(this.keyboard.text);
				MonoSingleton<Logger>.Instance.Log(logClass, string.Format("User input is: {0}", userInput));
				if (!string.IsNullOrEmpty(userInput)) {
					HandleMobileKeyboardResult?.Invoke(userInput);
					this.ClearKeyboardHandlers();
				}
				// Tracking stops even when the input is empty. The handler then stays registered
				// until the next OpenKeyboard or CloseKeyboard clears it.
				this.keyboard = null; // stop tracking, we're done
			}
		}
	}

	public void OpenKeyboard(UnityAction<string> OnKeyboardFinished) {
		// Clearing before adding leaves at most one handler, so a reopened keyboard never reports
		// to an earlier caller.
		this.ClearKeyboardHandlers();
		if (PlatformChecker.IsMobilePlatform()) {
			HandleMobileKeyboardResult += OnKeyboardFinished;
			this.keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false, true, false, false, string.Empty);
		}
	}

	public void CloseKeyboard() {
		this.ClearKeyboardHandlers();
		if (PlatformChecker.IsMobilePlatform() && this.keyboard != null && this.keyboard.active) {
			this.keyboard.active = false;
		}
	}

	private void ClearKeyboardHandlers() {
		// Assigning null inside the declaring class drops every subscriber at once.
		HandleMobileKeyboardResult = null;
	}
}
