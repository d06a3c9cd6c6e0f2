using UnityEngine;

/// <summary>
/// Plays the background music and the tile-flip sound, each on its own source, at the volumes the
/// settings sliders stored.
/// </summary>
public class AudioManager : MonoSingleton<AudioManager>
{
	#region Declarations

	private static string logClass;

	public AudioSource musicAudioSource;
	public AudioSource sfxAudioSource;

	[SerializeField] private AudioClip musicClip;
	[SerializeField] private AudioClip tileFlipClip;

	/// <summary>
	/// Set while a saved board is restored, so turning its tiles makes no sound.
	/// </summary>
	public bool IsTileFlipSoundMute { get; set; }

	protected AudioManager() { }

	#endregion

	#region LifeCycle

	/// <summary>
	/// The volumes are read under the same keys, with the same default of 0, as the settings
	/// sliders.
	/// </summary>
	void Start()
	{
		logClass = GetType().Name;

		musicAudioSource.volume = PlayerPrefs.GetFloat("musicVolume");
		sfxAudioSource.volume = PlayerPrefs.GetFloat("sfxVolume");

		musicAudioSource.clip = musicClip;
		musicAudioSource.loop = true;
		musicAudioSource.Play();
	}

	void OnEnable()
	{
		ToggleTile.TileTapped += OnTileTapped;
	}

	void OnDisable()
	{
		ToggleTile.TileTapped -= OnTileTapped;
	}

	#endregion

	#region Event Callbacks

	private void OnTileTapped(TileData.TileCellData tileData)
	{
		if (!IsTileFlipSoundMute)
		{
			Logger.Instance.Log(logClass, "Playing tile flip sound.");
			sfxAudioSource.PlayOneShot(tileFlipClip);
		}
	}

	#endregion
}
