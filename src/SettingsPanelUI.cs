/*
 * Runs the settings panel. Awake binds the buttons and version text. Start restores the volume
 * sliders from PlayerPrefs and applies the signed-in or signed-out look. The panel listens for
 * login, logout and panel-shown events only while enabled. When shown, it fills the profile
 * picture and name from stored session values. Volume and language changes are applied at once and
 * saved to PlayerPrefs.
 */
using System;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SettingsPanelUI : MonoBehaviour
{

	/// <summary>
	/// Member order maps the selector index to a code: 0 gives "EN" and 1 gives "ES".
	/// </summary>
	enum Languages
	{
		EN,
		ES
	}

	static string logClass = null;

	[SerializeField] private Image userProfilePic = null;
	[SerializeField] private Text userName = null;
	[SerializeField] private Text versionVal = null;
	[SerializeField] private Slider musicVolumeSlider = null;
	[SerializeField] private Slider sfxVolumeSlider = null;
	[SerializeField] private Button logoutButton = null;

	[SerializeField] private Button termsButton = null;
	[SerializeField] private Button privacyButton = null;
	[SerializeField] private Button aboutButton = null;

	bool _isConsoleOpen = false;

	void Awake()
	{
		InitButtons();
		SetVersionText();
	}

	void InitButtons()
	{
		logoutButton.onClick.RemoveAllListeners();
		logoutButton.onClick.AddListener(OnLogoutClicked);

		termsButton.onClick.RemoveAllListeners();
		termsButton.onClick.AddListener(OnTCButtonClicked);

		privacyButton.onClick.RemoveAllListeners();
		privacyButton.onClick.AddListener(OnPrivacyPolicyButtonClicked);

		aboutButton.onClick.RemoveAllListeners();
		aboutButton.onClick.AddListener(OnAboutButtonClicked);
	}

	void Start()
	{
		logClass = GetType().Name;

		// GetFloat returns 0 for a missing key, so on first run both sliders start at zero until
		// the user moves them.
		musicVolumeSlider.value = PlayerPrefs.GetFloat("musicVolume");
		sfxVolumeSlider.value = PlayerPrefs.GetFloat("sfxVolume");

		// The panel starts in the look of the current sign-in, and the login events switch it later.
		if (FB.IsLoggedIn)
		{
			OnFacebookLoggedIn();
		}
		else
		{
			OnFacebookLoggedOut();
		}
	}

	void OnEnable()
	{
		RegisterEvents();
	}

	void OnDisable()
	{
		UnregisterEvents();
	}

	void RegisterEvents()
	{
		// Subscribing in OnEnable and removing in OnDisable keeps a disabled panel from reacting
		// and prevents duplicate handlers on re-enable.
		GraphAPI.FBLoggedIn += OnFacebookLoggedIn;
		GraphAPI.FBLoggedOut += OnFacebookLoggedOut;
		ScreenController.SettingPanelShown += OnSettingsPanelShown;
	}

	void UnregisterEvents()
	{
		GraphAPI.FBLoggedIn -= OnFacebookLoggedIn;	
		GraphAPI.FBLoggedOut -= OnFacebookLoggedOut;	
		ScreenController.SettingPanelShown -= OnSettingsPanelShown;
	}

	void SetVersionText()
	{
		versionVal.text = "version " + Application.version;
	}

	void OnSettingsPanelShown()
	{
		// Both values default to an empty string if the session keys were never written.
		string url = PlayerPrefs.GetString(GFConstants.Session.fb_user_pic_url_key, string.Empty);
		string name = PlayerPrefs.GetString(GFConstants.Session.fb_user_name_key, string.Empty);

		MonoSingleton<ImageLoader>.Instance.StartLoadRemoteImageIntoImageView(userProfilePic, url);
		userName.text = name;
	}

	void OnFacebookLoggedIn()
	{
		userProfilePic.transform.parent.gameObject.SetActive(true);
		userName.gameObject.SetActive(true);
		logoutButton.GetComponentInChildren<Text>().text = "sign out";
		logoutButton.interactable = true;
	}

	void OnFacebookLoggedOut()
	{
		userProfilePic.transform.parent.gameObject.SetActive(false);
		userName.gameObject.SetActive(false);
		logoutButton.GetComponentInChildren<Text>().text = "Login";
		// When signed out, the button shows "Login" but cannot be clicked, so it cannot start a
		// sign-in.
		logoutButton.interactable = false;
	}

	void OnLogoutClicked()
	{
		MonoSingleton<GraphAPI>.Instance.FBLogout();
	}

	public void OnMusicVolumeValueChanged()
	{
		// The new volume applies to the live audio source and is saved under the key that Start
		// reads back.
		MonoSingleton<AudioManager>.Instance.musicAudioSource.volume = musicVolumeSlider.value;
		PlayerPrefs.SetFloat("musicVolume", musicVolumeSlider.value);
	}

	public void OnSFXVolumeValueChanged()
	{
		MonoSingleton<AudioManager>.Instance.sfxAudioSource.volume = sfxVolumeSlider.value;
		PlayerPrefs.SetFloat("sfxVolume", sfxVolumeSlider.value);
	}

	public void OnLanguageValueChanged( int value )
	{
		// For indices other than 0 or 1, GetName yields null; the switch below then does nothing
		// beyond this log line.
		string langCode = Enum.GetName( typeof( Languages ), value );
		MonoSingleton<Logger>.Instance.Log( logClass, "Language index value/langCode: " + value + "/" + langCode );

		switch( value )
		{
			case 0:
				LocalizationText.SetLanguage( langCode );
				PlayerPrefs.SetString("language", langCode);
			break;

			case 1:
				LocalizationText.SetLanguage( langCode );
				PlayerPrefs.SetString("language", langCode);
			break;
		}
	}

	void OnTCButtonClicked()
	{
		Application.OpenURL(GFConstants.Urls.terms_and_conditions);
	}

	void OnPrivacyPolicyButtonClicked()
	{
		Application.OpenURL(GFConstants.Urls.privacy_policy);
	}

	void OnAboutButtonClicked()
	{
		Application.OpenURL(GFConstants.Urls.about);
	}
}
