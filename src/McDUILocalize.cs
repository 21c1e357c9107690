using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the UILabel beside it showing the text of key in the current language: on enable, when
/// key changes and when LorreVexLocalization's language changes.
/// </summary>
public class McDUILocalize : MonoBehaviour
{
	// The enabled labels, relabelled by LocalizeAll.
	private static List<McDUILocalize> enabledLabels = new List<McDUILocalize>();

	private string _key;

	public string key
	{
		get { return this._key; }
		set
		{
			this._key = value;
			this.Localize();
		}
	}

	void OnEnable()
	{
		enabledLabels.Add(this);
		this.Localize();
	}

	void OnDisable()
	{
		enabledLabels.Remove(this);
	}

	public static void LocalizeAll()
	{
		foreach (McDUILocalize label in enabledLabels.ToArray())
		{
			if (label != null)
				label.Localize();
		}
	}

	void Localize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(this._key))
			label.text = LorreVexLocalization.instance.Get(this._key);
	}
}
