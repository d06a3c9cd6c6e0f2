/*
 * Sends the typed chat line as a "chat" event for the current match and shows the loading panel
 * while the call runs. Text that is empty or not ASCII gets an "Invalid Message!" prompt instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatLogController : MonoSingleton<ChatLogController> {
	public Button chatSendButton;
	public InputField chatInput;

	protected ChatLogController() { }

	void Awake() {
		this.chatSendButton.onClick.RemoveAllListeners();
		this.chatSendButton.onClick.AddListener(this.SendChatMessage);
	}

	public void SendChatMessage() {
		string message = this.chatInput.text;
		if (!string.IsNullOrEmpty(message) && StringUtil.IsASCII(message)) {
			MonoSingleton<ChatLogLoadingController>.Instance.ShowMessageLoadingPanel();
			// The call is given no callback, so nothing here closes the loading panel.
			MonoSingleton<GuessFriendsAPI>.Instance.CreateEventAPICall(
				MonoSingleton<MatchStateMachine>.Instance.Match.id,
				new GFNode.EventRequestNode {
					type = "chat",
					chat = message
				}, null);
		} else {
			this.ReportInvalidMessage();
		}
		// Cleared whether or not the message was sent, so rejected text is dropped too.
		this.chatInput.text = string.Empty;
	}

	private void ReportInvalidMessage() {
		string[] promptOptions = { "Ok!", string.Empty, string.Empty };
		MonoSingleton<PromptPanelManager>.Instance.BuildPromptModal(string.Format("Invalid Message!"), promptOptions, MonoSingleton<PromptPanelManager>.Instance.ClosePanel, null);
	}
}
