/*
 * Runs a circular fill as a chat loading spinner. ShowMessageLoadingPanel shows the panel and
 * starts the loop, Update swings the fill back and forth, and ClosePanel hides the panel and
 * resets the image.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatLogLoadingController : MonoSingleton<ChatLogLoadingController> {
	public GameObject chatLoadingPanel;
	public Image circularSlider;
	/// <summary>
	/// Seconds for one sweep from empty to full, or back.
	/// </summary>
	public float timeToFill = 0.8f;
	private bool clockwiseFillFlag = true;
	private bool messageLoadingStart = false;

	protected ChatLogLoadingController() { }

	void Start() {
		this.chatLoadingPanel.SetActive(false);
		this.circularSlider.fillAmount = 0;
	}

	private void Update() {
		if (this.messageLoadingStart) {
			// Image.fillAmount is clamped to 0..1, so the exact checks against 1 and 0 are
			// reached. With 0.8 s at 60 fps each frame adds about 0.021, so a sweep takes about 48
			// frames.
			if (this.clockwiseFillFlag == true) {
				this.circularSlider.fillAmount += Time.deltaTime / this.timeToFill;
				if (this.circularSlider.fillAmount == 1) {
					this.clockwiseFillFlag = !this.clockwiseFillFlag;
					// Flipping fillClockwise at each turn makes the arc drain from the opposite
					// end instead of rewinding.
					this.circularSlider.fillClockwise = this.clockwiseFillFlag;
				}
			} else {
				this.circularSlider.fillAmount -= Time.deltaTime / this.timeToFill;
				if (this.circularSlider.fillAmount == 0) {
					this.clockwiseFillFlag = !this.clockwiseFillFlag;
					this.circularSlider.fillClockwise = this.clockwiseFillFlag;
				}
			}
		}
	}

	public void ShowMessageLoadingPanel() {
		this.chatLoadingPanel.SetActive(true);
		this.circularSlider.fillAmount = 0;
		this.messageLoadingStart = true;
	}

	public void ClosePanel() {
		// Does nothing when the panel is already hidden.
		if (this.chatLoadingPanel.activeSelf) {
			this.circularSlider.fillAmount = 0;
			this.circularSlider.fillClockwise = true;  //Reset the fill clockwise flag
			this.chatLoadingPanel.SetActive(false);
			this.messageLoadingStart = false;
		}
	}
}
