using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows its key's string, in the chosen language, on the Text beside it. The strings come from
/// Resources/localization.txt shipped with the game: a header line "key, EN, ES…" and one line
/// per key, tab-separated. Until a language is chosen, the one stored under "language" is used
/// (English when none is stored).
/// </summary>
[RequireComponent(typeof(Text))]
public class LocalizationText : MonoBehaviour
{
	#region Declarations

	private static string logClass;

	private const string dataFile = "Resources/localization.txt";
	private const string defaultLanguage = "EN";

	/// <summary>
	/// Language code → key → string, read once on first use.
	/// </summary>
	private static Dictionary<string, Dictionary<string, string>> strings;

	private static string language;

	/// <summary>
	/// Every LocalizationText from its Awake to its OnDestroy, shown or not.
	/// </summary>
	private static readonly List<LocalizationText> liveTexts = new List<LocalizationText>();

	[SerializeField] private string key = string.Empty;

	#endregion

	#region LifeCycle

	void Awake()
	{
		logClass = GetType().Name;
		liveTexts.Add(this);
	}

	/// <summary>
	/// Applied in Start, once the scene has set the key.
	/// </summary>
	void Start()
	{
		Apply();
	}

	void OnDestroy()
	{
		liveTexts.Remove(this);
	}

	#endregion

	#region Language

	/// <summary>
	/// Keeps the language ("EN", "ES") and relabels every live text with it.
	/// </summary>
	public static void SetLanguage(string code)
	{
		language = code;

		foreach (LocalizationText localizationText in liveTexts)
		{
			localizationText.Apply();
		}
	}

	/// <summary>
	/// A key or language missing from the data leaves the text as it is.
	/// </summary>
	private void Apply()
	{
		if (language == null)
		{
			language = PlayerPrefs.GetString("language", defaultLanguage);
		}

		Dictionary<string, string> table;
		string value;
		if (GetStrings().TryGetValue(language, out table) && table.TryGetValue(key, out value))
		{
			GetComponent<Text>().text = value;
		}
		else
		{
			Logger.Instance.LogWarning(logClass, string.Format("No {0} string for key '{1}'", language, key));
		}
	}

	private static Dictionary<string, Dictionary<string, string>> GetStrings()
	{
		if (strings == null)
		{
			strings = ReadStrings(Path.Combine(AppContext.BaseDirectory, dataFile));
		}

		return strings;
	}

	/// <summary>
	/// The header's columns after the first name the languages; e.g. "about\tAbout\tAcerca de"
	/// under "key\tEN\tES" gives EN "About" and ES "Acerca de".
	/// </summary>
	private static Dictionary<string, Dictionary<string, string>> ReadStrings(string path)
	{
		var result = new Dictionary<string, Dictionary<string, string>>();
		string[] lines = File.ReadAllLines(path);
		string[] languages = lines[0].Split('\t');

		for (int column = 1; column < languages.Length; column++)
		{
			result[languages[column]] = new Dictionary<string, string>();
		}

		for (int row = 1; row < lines.Length; row++)
		{
			string[] cells = lines[row].Split('\t');
			for (int column = 1; column < cells.Length && column < languages.Length; column++)
			{
				result[languages[column]][cells[0]] = cells[column];
			}
		}

		return result;
	}

	#endregion
}
