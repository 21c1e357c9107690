/*
 * Lets the user choose one of twenty interface languages, each with its own button, and saves the
 * choice under the currentLanguage PlayerPrefs key. On entry every child LanguageButton is
 * deselected, then the stored name decides which button to highlight; an unknown name falls
 * through to the English handler. Each Pressed handler deselects the previously highlighted button
 * and selects its own. It then writes its name to PlayerPrefs, passes the stored value to the
 * localization instance and forces the config service to reload.
 */
using UnityEngine;

public class LanguageSelectGUIController : GUIModuleBaseController {

	/// <summary>
	/// There is one button per switch case and per Pressed handler. Each must be assigned in the
	/// scene, because TransitionOn and the handlers call them without null checks.
	/// </summary>
	public LanguageButton czechButton;
	public LanguageButton danishButton;
	public LanguageButton englishButton;
	public LanguageButton spanishButton;
	public LanguageButton frenchButton;
	public LanguageButton hungarianButton;
	public LanguageButton dutchButton;
	public LanguageButton norwegianButton;
	public LanguageButton polishButton;
	public LanguageButton slovakButton;
	public LanguageButton finnishButton;
	public LanguageButton swedishButton;
	public LanguageButton koreanButton;
	public LanguageButton chineseButton;
	public LanguageButton chineseTraditionalButton;
	public LanguageButton russianButton;
	public LanguageButton thaiButton;
	public LanguageButton japaneseButton;
	public LanguageButton portugeseButton;
	public LanguageButton italianButton;
	
	/// <summary>
	/// Holds the highlighted button, which the next press deselects. It keeps its value across
	/// visits and is null before the first selection.
	/// </summary>
	public LanguageButton currentLanguageButton;
	
	public override void TransitionOn()
	{
		// The parameterless overload enters from the positive side.
		base.TransitionOn();
		
		// turn off the current representations in the current language, and go through all the images
		// making sure they're all inactive
		LanguageButton[] allLanguageButtons = GetComponentsInChildren<LanguageButton>(true);
		
		foreach(LanguageButton languageButton in allLanguageButtons) {
			languageButton.BeSelected(false);
		}
		
		
		// Get the current language, defaulting to English
		string currentLanguage = PlayerPrefs.GetString("currentLanguage", "English");
		// Stored names must match these labels exactly, including Portugese and
		// ChineseTraditional. Any other value, such as "english" in lower case, reaches default.
		switch (currentLanguage)
		{
			// Restoring a saved choice only highlights the button. Unlike the Pressed handlers, it
			// neither rewrites PlayerPrefs nor reloads config.
			case "Czech":
				// do this directly, as the changing of button after TransitionOn won't happen
				czechButton.BeSelected(true);
				currentLanguageButton = czechButton;
				break;
			case "Danish":
				danishButton.BeSelected(true);
				currentLanguageButton = danishButton;
				break;
			case "English":
				englishButton.BeSelected(true);
				currentLanguageButton = englishButton;
				break;
			case "Spanish":
				spanishButton.BeSelected(true);
				currentLanguageButton = spanishButton;
				break;
			case "French":
				frenchButton.BeSelected(true);
				currentLanguageButton = frenchButton;
				break;
			case "Hungarian":
				hungarianButton.BeSelected(true);
				currentLanguageButton = hungarianButton;
				break;
			case "Dutch":
				dutchButton.BeSelected(true);
				currentLanguageButton = dutchButton;
				break;
			case "Norwegian":
				norwegianButton.BeSelected(true);
				currentLanguageButton = norwegianButton;
				break;
			case "Polish":
				polishButton.BeSelected(true);
				currentLanguageButton = polishButton;
				break;
			case "Slovak":
				slovakButton.BeSelected(true);
				currentLanguageButton = slovakButton;
				break;
			case "Finnish":
				finnishButton.BeSelected(true);
				currentLanguageButton = finnishButton;
				break;
			case "Swedish":
				swedishButton.BeSelected(true);
				currentLanguageButton = swedishButton;
				break;
			case "Korean":
				koreanButton.BeSelected(true);
				currentLanguageButton = koreanButton;
				break;
			case "Chinese":
				chineseButton.BeSelected(true);
				currentLanguageButton = chineseButton;
				break;
			case "Russian":
				russianButton.BeSelected(true);
				currentLanguageButton = russianButton;
				break;
			case "ChineseTraditional":
				chineseTraditionalButton.BeSelected(true);
				currentLanguageButton = chineseTraditionalButton;
				break;
			case "Thai":
				thaiButton.BeSelected(true);
				currentLanguageButton = thaiButton;
				break;
			case "Japanese":
				japaneseButton.BeSelected(true);
				currentLanguageButton = japaneseButton;
				break;
			case "Portugese":
				portugeseButton.BeSelected(true);
				currentLanguageButton = portugeseButton;
				break;
			case "Italian":
				italianButton.BeSelected(true);
				currentLanguageButton = italianButton;
				break;
			// PressedEnglish overwrites the unrecognised stored value with English and reloads
			// config.
			default:
				// default to English
				PressedEnglish();
				break;		
		}
	}

	/// <summary>
	/// Reversed exit slides to +distanceBetweenPanels, the opposite side from the default exit,
	/// unless the current state is the guided activity.
	/// </summary>
	public override void TransitionOff()
	{		
		base.TransitionOff(true);
	}
	
	/// <summary>
	/// Leaves for the Settings state. The choice is already saved, because each Pressed handler
	/// stores it immediately.
	/// </summary>
	public void PressedClose()
	{
		MySingleton<MasterController>.instance.ChangeState(AppState.Settings);
	}
	
	/// <summary>
	/// The string written here must equal the Czech case label in TransitionOn, or the selection
	/// falls back to English on the next visit.
	/// </summary>
	public void PressedCzech() {
		if (currentLanguageButton != null)
			currentLanguageButton.BeSelected(false);  // set prevous button to not be selected

		czechButton.BeSelected(true);
		currentLanguageButton = czechButton;
		
		PlayerPrefs.SetString("currentLanguage", "Czech");
		// Reading the value back from PlayerPrefs gives the localization instance exactly the
		// stored string.
		LorreVexLocalization.instance.currentLanguage = PlayerPrefs.GetString("currentLanguage", "English");
        // Reloads last, after both the stored preference and the localization instance hold the
        // new name.
        Service<LegoConfigService>.I.ForceLoadConfig();
	}
	
	/// <summary>
	/// Follows the same order as PressedCzech: deselect the old button, select the new one, save,
	/// update localization, reload config.
	/// </summary>
	public void PressedDanish() {
		if (currentLanguageButton != null)
			currentLanguageButton.BeSelected(false);  // set prevous button to not be selected
		
		danishButton.BeSelected(true);
		currentLanguageButton = danishButton;
		
		PlayerPrefs.SetString("currentLanguage", "Danish");
		LorreVexLocalization.instance.currentLanguage = PlayerPrefs.GetString("currentLanguage", "English");
        Service<LegoConfigService>.I.ForceLoadConfig();
    }
	
	/// <summary>
	/// TransitionOn also calls this for an unrecognised stored name. In that case
	/// currentLanguageButton may still hold a button that pass has already deselected, which does
	/// no harm.
	/// </summary>
	public void PressedEnglish() {
		if (currentLanguageButton != null)
			currentLanguageButton.BeSelected(false);  // set prevous button to not be selected
		
		englishButton.BeSelected(true);
		currentLanguageButton = englishButton;
		
		PlayerPrefs.SetString("currentLanguage", "English");
		LorreVexLocalization.instance.currentLanguage = PlayerPrefs.GetString("currentLanguage", "English");
        Service<LegoConfigService>.I.ForceLoadConfig();
    }
	
	/// <summary>
	/// Stores "Spanish", which matches its case label, so the choice is highlighted again on the
	/// next entry.
	/// </summary>
	public void PressedSpanish() {
		if (currentLanguageButton != null)
			currentLanguageButton.BeSelected(false);  // set prevous button to not be selected
		
		spanishButton.BeSelected(true);
		currentLanguageButton = spanishButton;
		
		PlayerPrefs.SetString("currentLanguage", "Spanish");
		LorreVexLocalization.instance.currentLanguage = PlayerPrefs.GetString("currentLanguage", "English");
        Service<LegoConfigService>.I.ForceLoadConfig();
    }
	
	/// <summary>
	/// Stores "French". Pressing the already selected button still rewrites the preference and
	/// reloads config.
	/// </summary>
	public void PressedFrench() {
		if (currentLanguageButton != null)
			currentLanguageButton.BeSelected(false);  // set prevous button to not be selected
		
		frenchButton.BeSelected(true);
		currentLanguageButton = frenchButton;
		
		PlayerPrefs.SetString("currentLanguage", "French");
		LorreVexLocalization.instance.currentLanguage = PlayerPrefs.GetString("currentLanguage", "English");
        Service<LegoConfigService>.I.ForceLoadConfig();
    }
	
	/// <summary>
	/// Stores "Hungarian". The previous button is deselected first, so at most one button ends up
	/// highlighted.
	/// </summary>
	public void PressedHungarian() {
		if (currentLanguageButton != null)
			currentLanguageButton.BeSelected(false);  // set prevous button to not be selected
		
		hungarianButton.BeSelected(true);
		currentLanguageButton = hungarianButton;
		
		PlayerPrefs.SetString("currentLanguage", "Hungarian");
		LorreVexLocalization.instance.currentLanguage = PlayerPrefs.GetString("currentLanguage", "English");
        Service<LegoConfigService>.I.ForceLoadConfig();
    }
	
	/// <summary>
	/// Stores "Dutch" and then updates currentLanguageButton, so the next press deselects this
	/// button.
	/// </summary>
	public void PressedDutch() {
		if (currentLanguageButton != null)
			currentLanguageButton.BeSelected(false);  // set prevous button to not be selected
		
		dutchButton.BeSelected(true);
		currentLanguageButton = dutchButton;
		
		PlayerPrefs.SetString("currentLanguage", "Dutch");
		LorreVexLocalization.instance.currentLanguage = PlayerPrefs.GetString("currentLanguage", "English");
        Service<LegoConfigService>.I.ForceLoadConfig();
    }
	
	/// <summary>
	/// Stores "Norwegian", which matches the switch label used to restore the highlight.
	/// </summary>
	public void PressedNorwegian() {
		if (currentLanguageButton != null)
			currentLanguageButton.BeSelected(false);  // set prevous button to not be selected
		
		norwegianButton.BeSelected(true);
		currentLanguageButton = norwegianButton;
		
		PlayerPrefs.SetString("currentLanguage", "Norwegian");
		LorreVexLocalization.instance.currentLanguage = PlayerPrefs.GetString("currentLanguage", "English");
        Service<LegoConfigService>.I.ForceLoadConfig();
    }
	
	/// <summary>
	/// Stores "Polish" and reloads config after updating localization.
	/// </summary>
	public void PressedPolish() {
		if (currentLanguageButton != null)
			currentLanguageButton.BeSelected(false);  // set prevous button to not be selected
		
		polishButton.BeSelected(true);
		currentLanguageButton = polishButton;
		
		PlayerPrefs.SetString("currentLanguage", "Polish");
		LorreVexLocalization.instance.currentLanguage = PlayerPrefs.GetString("currentLanguage", "English");
        Service<LegoConfigService>.I.ForceLoadConfig();
    }
	
	/// <summary>
	/// Stores "Slovak". If currentLanguageButton is null, as on a first selection, only the new
	/// button changes.
	/// </summary>
	public void PressedSlovak() {
		if (currentLanguageButton != null)
			currentLanguageButton.BeSelected(false);  // set prevous button to not be selected
		
		slovakButton.BeSelected(true);
		currentLanguageButton = slovakButton;
		
		PlayerPrefs.SetString("currentLanguage", "Slovak");
		LorreVexLocalization.instance.currentLanguage = PlayerPrefs.GetString("currentLanguage", "English");
        Service<LegoConfigService>.I.ForceLoadConfig();
    }
	
	/// <summary>
	/// Stores "Finnish", following the same deselect, select, save, localize, reload order.
	/// </summary>
	public void PressedFinnish() {
		if (currentLanguageButton != null)
			currentLanguageButton.BeSelected(false);  // set prevous button to not be selected
		
		finnishButton.BeSelected(true);
		currentLanguageButton = finnishButton;
		
		PlayerPrefs.SetString("currentLanguage", "Finnish");
		LorreVexLocalization.instance.currentLanguage = PlayerPrefs.GetString("currentLanguage", "English");
        Service<LegoConfigService>.I.ForceLoadConfig();
    }
	
	/// <summary>
	/// Stores "Swedish". The localization instance receives the value read back from PlayerPrefs.
	/// </summary>
	public void PressedSwedish() {
		if (currentLanguageButton != null)
			currentLanguageButton.BeSelected(false);  // set prevous button to not be selected
		
		swedishButton.BeSelected(true);
		currentLanguageButton = swedishButton;
		
		PlayerPrefs.SetString("currentLanguage", "Swedish");
		LorreVexLocalization.instance.currentLanguage = PlayerPrefs.GetString("currentLanguage", "English");
        Service<LegoConfigService>.I.ForceLoadConfig();
    }
	
	/// <summary>
	/// Stores "Korean", matching its case label in TransitionOn.
	/// </summary>
	public void PressedKorean() {
		if (currentLanguageButton != null)
			currentLanguageButton.BeSelected(false);  // set prevous button to not be selected
		
		koreanButton.BeSelected(true);
		currentLanguageButton = koreanButton;
		
		PlayerPrefs.SetString("currentLanguage", "Korean");
		LorreVexLocalization.instance.currentLanguage = PlayerPrefs.GetString("currentLanguage", "English");
        Service<LegoConfigService>.I.ForceLoadConfig();
    }
	
	/// <summary>
	/// Stores "Chinese", which is a different key from ChineseTraditional, so the two are restored
	/// separately.
	/// </summary>
	public void PressedChinese() {
		if (currentLanguageButton != null)
			currentLanguageButton.BeSelected(false);  // set prevous button to not be selected
		
		chineseButton.BeSelected(true);
		currentLanguageButton = chineseButton;
		
		PlayerPrefs.SetString("currentLanguage", "Chinese");
		LorreVexLocalization.instance.currentLanguage = PlayerPrefs.GetString("currentLanguage", "English");
        Service<LegoConfigService>.I.ForceLoadConfig();
    }
	
	/// <summary>
	/// Stores "ChineseTraditional" as one word, exactly as the switch label expects.
	/// </summary>
	public void PressedChineseTraditional() {
		if (currentLanguageButton != null)
			currentLanguageButton.BeSelected(false);  // set prevous button to not be selected
		
		chineseTraditionalButton.BeSelected(true);
		currentLanguageButton = chineseTraditionalButton;
		
		PlayerPrefs.SetString("currentLanguage", "ChineseTraditional");
		LorreVexLocalization.instance.currentLanguage = PlayerPrefs.GetString("currentLanguage", "English");
        Service<LegoConfigService>.I.ForceLoadConfig();
    }
	
	/// <summary>
	/// Stores "Russian". In the switch this case comes after Chinese, but string matching makes the
	/// order irrelevant.
	/// </summary>
	public void PressedRussian() {
		if (currentLanguageButton != null)
			currentLanguageButton.BeSelected(false);  // set prevous button to not be selected
		
		russianButton.BeSelected(true);
		currentLanguageButton = russianButton;
		
		PlayerPrefs.SetString("currentLanguage", "Russian");
		LorreVexLocalization.instance.currentLanguage = PlayerPrefs.GetString("currentLanguage", "English");
        Service<LegoConfigService>.I.ForceLoadConfig();
    }
	
	/// <summary>
	/// Stores "Thai" and reloads config last.
	/// </summary>
	public void PressedThai() {
		if (currentLanguageButton != null)
			currentLanguageButton.BeSelected(false);  // set prevous button to not be selected
		
		thaiButton.BeSelected(true);
		currentLanguageButton = thaiButton;
		
		PlayerPrefs.SetString("currentLanguage", "Thai");
		LorreVexLocalization.instance.currentLanguage = PlayerPrefs.GetString("currentLanguage", "English");
        Service<LegoConfigService>.I.ForceLoadConfig();
    }
	
	/// <summary>
	/// Stores "Japanese", matching its case label.
	/// </summary>
	public void PressedJapanese() {
		if (currentLanguageButton != null)
			currentLanguageButton.BeSelected(false);  // set prevous button to not be selected
		
		japaneseButton.BeSelected(true);
		currentLanguageButton = japaneseButton;
		
		PlayerPrefs.SetString("currentLanguage", "Japanese");
		LorreVexLocalization.instance.currentLanguage = PlayerPrefs.GetString("currentLanguage", "English");
        Service<LegoConfigService>.I.ForceLoadConfig();
    }
	
	/// <summary>
	/// Stores "Portugese" with this spelling, which the switch label also uses; changing one
	/// without the other breaks the restore.
	/// </summary>
	public void PressedPortugese() {
		if (currentLanguageButton != null)
			currentLanguageButton.BeSelected(false);  // set prevous button to not be selected
		
		portugeseButton.BeSelected(true);
		currentLanguageButton = portugeseButton;
		
		PlayerPrefs.SetString("currentLanguage", "Portugese");
		LorreVexLocalization.instance.currentLanguage = PlayerPrefs.GetString("currentLanguage", "English");
        Service<LegoConfigService>.I.ForceLoadConfig();
    }
	
	/// <summary>
	/// Stores "Italian", the last handler, which follows the same five-step order as all the
	/// others.
	/// </summary>
	public void PressedItalian() {
		if (currentLanguageButton != null)
			currentLanguageButton.BeSelected(false);  // set prevous button to not be selected
		
		italianButton.BeSelected(true);
		currentLanguageButton = italianButton;
		
		PlayerPrefs.SetString("currentLanguage", "Italian");
		LorreVexLocalization.instance.currentLanguage = PlayerPrefs.GetString("currentLanguage", "English");
        Service<LegoConfigService>.I.ForceLoadConfig();
    }
}
