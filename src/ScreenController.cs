using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Shows one screen panel at a time and keeps the stack of open modals. A panel is shown by its
/// Animator bool "Open"; hidden panels stay active, so the scripts on them keep listening to
/// their events. A modal is activated when opened and deactivated when closed.
/// </summary>
public class ScreenController : MonoSingleton<ScreenController>
{
	#region Declarations

	private static string logClass;

	private const string openParameter = "Open";

	[SerializeField] private GameObject gameMenuPanel;
	[SerializeField] private GameObject gameboardPanel;
	[SerializeField] private GameObject candidateSelectPanel;
	[SerializeField] private GameObject gameResultsPanel;
	[SerializeField] private GameObject settingsPanel;

	private GameObject shownPanel;

	/// <summary>
	/// Open modals, the most recent last.
	/// </summary>
	private List<GameObject> openModals = new List<GameObject>();

	public static event UnityAction GameMenuPanelShown;
	public static event UnityAction SettingPanelShown;

	protected ScreenController() { }

	#endregion

	#region LifeCycle

	/// <summary>
	/// Every panel starts closed; the first screen opens once Facebook and the game have logged in.
	/// </summary>
	void Start()
	{
		logClass = GetType().Name;
		OpenPanel(null);
	}

	#endregion

	#region Panels

	public void OpenGameMenuPanel()
	{
		OpenPanel(gameMenuPanel);

		if (GameMenuPanelShown != null)
		{
			GameMenuPanelShown();
		}
	}

	public void OpenGameboardPanel()
	{
		OpenPanel(gameboardPanel);
	}

	public void OpenCandidateSelectPanel()
	{
		OpenPanel(candidateSelectPanel);
	}

	public void OpenGameResultsPanel()
	{
		OpenPanel(gameResultsPanel);
	}

	public void OpenSettingsPanel()
	{
		OpenPanel(settingsPanel);

		if (SettingPanelShown != null)
		{
			SettingPanelShown();
		}
	}

	/// <summary>
	/// Opens the given panel and closes every other one; null closes them all. Modals belong to
	/// the screen they were opened over, so a new screen closes them.
	/// </summary>
	private void OpenPanel(GameObject panel)
	{
		if (panel != shownPanel)
		{
			shownPanel = panel;
			while (openModals.Count > 0)
			{
				CloseCurrentModal();
			}
		}

		GameObject[] panels = { gameMenuPanel, gameboardPanel, candidateSelectPanel, gameResultsPanel, settingsPanel };

		foreach (GameObject p in panels)
		{
			bool isOpen = p == panel;
			if (isOpen)
			{
				p.SetActive(true);
			}
			p.GetComponent<Animator>().SetBool(openParameter, isOpen);
		}

		if (panel != null)
		{
			Logger.Instance.Log(logClass, "Panel shown: " + panel.name);
		}
	}

	#endregion

	#region Modals

	/// <summary>
	/// The modal is drawn above its siblings and becomes the one CloseCurrentModal closes. Opening
	/// a modal that is already open only brings it to the top.
	/// </summary>
	public void OpenModal(GameObject modal)
	{
		modal.SetActive(true);
		modal.transform.SetAsLastSibling();
		modal.GetComponent<Animator>().SetBool(openParameter, true);

		openModals.Remove(modal);
		openModals.Add(modal);
	}

	/// <summary>
	/// Closes the most recently opened modal still open; with none open it does nothing.
	/// </summary>
	public void CloseCurrentModal()
	{
		if (openModals.Count == 0)
		{
			return;
		}

		GameObject modal = openModals[openModals.Count - 1];
		openModals.RemoveAt(openModals.Count - 1);

		modal.GetComponent<Animator>().SetBool(openParameter, false);
		modal.SetActive(false);
	}

	#endregion
}
