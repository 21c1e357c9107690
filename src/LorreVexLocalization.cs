using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The app's texts in the chosen language, read from Resources/Localization/Languages (one table
/// per language name, as LanguageSelectGUIController stores it). The starting language is the saved
/// one; setting currentLanguage switches the table and relabels every McDUILocalize.
/// </summary>
public class LorreVexLocalization : MonoBehaviour
{
	private static LorreVexLocalization _instance;

	// Every language's table, read once from the shipped file.
	private Dictionary<string, Dictionary<string, string>> languages;
	private Dictionary<string, string> table;
	private string language;

	/// <summary>
	/// Found in the scene, or created, on first use: LegoConfigService reads "lego-locale" inside its
	/// own Awake, which can come before this object's Awake.
	/// </summary>
	public static LorreVexLocalization instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(LorreVexLocalization)) as LorreVexLocalization;
				if (_instance == null)
					_instance = new GameObject("LorreVexLocalization").AddComponent<LorreVexLocalization>();
			}
			return _instance;
		}
	}

	public string currentLanguage
	{
		get
		{
			this.EnsureLoaded();
			return this.language;
		}
		set
		{
			this.Load(value);
			McDUILocalize.LocalizeAll();
		}
	}

	void Awake()
	{
		// The first one in use stays; a later copy would hold a second, unrelated language state.
		if (_instance != null && _instance != this)
		{
			Destroy(this);
			return;
		}
		_instance = this;
	}

	/// <summary>
	/// The text for key in the current language, or the key itself when the language lacks it.
	/// </summary>
	public string Get(string key)
	{
		this.EnsureLoaded();
		string text;
		return key != null && this.table.TryGetValue(key, out text) ? text : key;
	}

	public static string Localize(string key)
	{
		return instance.Get(key);
	}

	void EnsureLoaded()
	{
		if (this.table == null)
			this.Load(PlayerPrefs.GetString("currentLanguage", "English"));
	}

	/// <summary>
	/// An unknown language name falls back to English.
	/// </summary>
	void Load(string languageName)
	{
		if (this.languages == null)
		{
			TextAsset file = Resources.Load<TextAsset>("Localization/Languages");
			if (file == null)
			{
				Debug.LogError("Localization file Localization/Languages not found");
				this.languages = new Dictionary<string, Dictionary<string, string>>();
			}
			else
			{
				this.languages = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(file.text);
			}
		}

		if (languageName == null || !this.languages.TryGetValue(languageName, out this.table))
		{
			Debug.LogWarning("Unknown language " + languageName + ", using English");
			languageName = "English";
			if (!this.languages.TryGetValue(languageName, out this.table))
				this.table = new Dictionary<string, string>();
		}
		this.language = languageName;
	}
}
