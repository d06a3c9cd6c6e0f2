using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen loading panel with a message and a ring that fills and empties in turn while a
/// request is out. Every request ends with StopCircleFillAnimation, whether it showed the panel or
/// not, so stopping a hidden panel is harmless.
/// </summary>
public class LoadingSpinnerManager : MonoSingleton<LoadingSpinnerManager>
{
	#region Declarations

	private static string logClass;

	[SerializeField] private GameObject loadingPanel;
	[SerializeField] private Text messageText;
	[SerializeField] private Image circularSlider;
	[SerializeField] private float timeToFill = 0.8f;

	private bool clockwiseFillFlag = true;
	private bool isFilling = false;

	protected LoadingSpinnerManager() { }

	#endregion

	#region LifeCycle

	void Start()
	{
		logClass = GetType().Name;
		loadingPanel.SetActive(false);
		circularSlider.fillAmount = 0;
	}

	/// <summary>
	/// Same sweep as the chat loading ring: Image clamps fillAmount to 0..1, so the ends are met
	/// exactly and the direction turns there.
	/// </summary>
	void Update()
	{
		if (!isFilling)
		{
			return;
		}

		if (clockwiseFillFlag)
		{
			circularSlider.fillAmount += Time.deltaTime / timeToFill;
			if (circularSlider.fillAmount == 1)
			{
				clockwiseFillFlag = !clockwiseFillFlag;
				circularSlider.fillClockwise = clockwiseFillFlag;
			}
		}
		else
		{
			circularSlider.fillAmount -= Time.deltaTime / timeToFill;
			if (circularSlider.fillAmount == 0)
			{
				clockwiseFillFlag = !clockwiseFillFlag;
				circularSlider.fillClockwise = clockwiseFillFlag;
			}
		}
	}

	#endregion

	#region Loading Screen

	/// <summary>
	/// Starts from an empty ring; the sweep runs until StopCircleFillAnimation.
	/// </summary>
	public void ShowLoadingScreen(string message)
	{
		Logger.Instance.Log(logClass, "ShowLoadingScreen# " + message);

		messageText.text = message;
		loadingPanel.SetActive(true);
		loadingPanel.transform.SetAsLastSibling();

		circularSlider.fillAmount = 0;
		isFilling = true;
	}

	public void StopCircleFillAnimation()
	{
		isFilling = false;
		clockwiseFillFlag = true;
		circularSlider.fillAmount = 0;
		circularSlider.fillClockwise = true;
		loadingPanel.SetActive(false);
	}

	#endregion
}
