// The catalog, instructions (and their first run), settings, language, terms and credits,
// rating; and the rules they rest on.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts the app, moves through screens with Run commands, and checks the active
/// objects, the AppState and the saved prefs.
/// </summary>
public class ScreenTests : AppTest
{
	static void AssertPage(CatalogGUIController screen, int index)
	{
		Assert.Equal(index, screen.currentIndex);
		// Pages are 1536 units wide, so index 2 puts the holder at x = -3072. The x value is
		// compared to one decimal place.
		Assert.Equal(-1536f * index, screen.movingHolder.localPosition.x, 1);
	}

	static void AssertPagesShown(InstructionsGUIController screen, int start, int end)
	{
		// Only pages in the range from start up to, but not including, end may be active. For
		// example, (5, 7) shows pages 5 and 6. The current index must equal start.
		for (int i = 0; i < screen.allCatalogPages.Length; i++)
			Assert.Equal(i >= start && i < end, screen.allCatalogPages[i].activeSelf);
		Assert.Equal(start, screen.currentIndex);
	}

	[Fact]
	public void CatalogOpensAtFirstPagePagesThroughAndCloses()
	{
		Start();
		Run("press AppStartGUIController.CatalogBtnPressed", "wait 1");
		CatalogGUIController catalog = Gui.catalogGUIController;
		Assert.Equal(AppState.Catalog, State);
		AssertPage(catalog, 0);
		Assert.False(catalog.leftButton.activeSelf);
		Assert.True(catalog.rightButton.activeSelf);

		// A 600-unit drag is past the 307-unit threshold, so it turns exactly one page.
		Run("drag CatalogGUIController -600", "wait 1");
		AssertPage(catalog, 1);
		Assert.True(catalog.leftButton.activeSelf);
		Run("press CatalogGUIController.PressedRight", "wait 1");
		AssertPage(catalog, 2);
		Run("press CatalogGUIController.PressedLeft", "wait 1");
		AssertPage(catalog, 1);

		Run("press CatalogGUIController.PressedClose", "wait 1");
		Assert.Equal(AppState.AppStart, State);
	}

	[Fact]
	public void CatalogBouncesAtBothEndsAndReopensAtFirstPage()
	{
		Start();
		Run("press AppStartGUIController.CatalogBtnPressed", "wait 1");
		CatalogGUIController catalog = Gui.catalogGUIController;
		// The arrow is hidden at an end; a drag past it bounces back.
		Assert.Contains("refused", Run("press CatalogGUIController.PressedLeft"));
		Run("drag CatalogGUIController 600", "wait 1");
		AssertPage(catalog, 0);
		// Under a fifth of the screen width (307 units): back to the same page.
		Run("drag CatalogGUIController -250", "wait 1");
		AssertPage(catalog, 0);

		// Four presses reach index 4, the last page: the right arrow is hidden there and a further
		// drag bounces back.
		for (int i = 0; i < 4; i++)
			Run("press CatalogGUIController.PressedRight", "wait 1");
		AssertPage(catalog, 4);
		Assert.True(catalog.leftButton.activeSelf);
		Assert.False(catalog.rightButton.activeSelf);
		Assert.Contains("refused", Run("press CatalogGUIController.PressedRight"));
		Run("drag CatalogGUIController -600", "wait 1");
		AssertPage(catalog, 4);

		// Leaving and reopening the catalog always resets it to page 0.
		Run("back", "wait 1", "press AppStartGUIController.CatalogBtnPressed", "wait 1");
		AssertPage(catalog, 0);
		Assert.False(catalog.leftButton.activeSelf);
	}

	[Fact]
	public void FirstArVisitShowsPosterInstructionsOnceWithSpecialCloseAtLastPage()
	{
		Start();
		Run("press AppStartGUIController.StartBtnPressed", "wait 1", "press PickCameraModeGUIController.PressedARButton", "wait 1");
		InstructionsGUIController instructions = Gui.instructionsGUIController;
		Assert.Equal(AppState.Instructions, State);
		// The seen flag is saved as soon as the instructions open, not when they close.
		Assert.Equal(1, PlayerPrefs.GetInt("hasSeenARInstructionsBefore"));
		// The AR set is pages 0 to 2. The special close button appears only at the last page,
		// index 2.
		AssertPagesShown(instructions, 0, 3);
		Assert.False(instructions.closeButton.activeSelf);
		Assert.False(instructions.specialCloseButton.activeSelf);

		Run("press InstructionsGUIController.PressedRight", "wait 1");
		Assert.False(instructions.specialCloseButton.activeSelf);
		Run("press InstructionsGUIController.PressedRight", "wait 1");
		Assert.Equal(2, instructions.currentIndex);
		Assert.True(instructions.specialCloseButton.activeSelf);

		Run("press InstructionsGUIController.PressedCloseButton", "wait 1");
		Assert.Equal(AppState.ARPhoto, State);
		// The flag also covers make a wish.
		Run("press ARPhotoGUIController.PressedHomeButton", "wait 1", "press AppStartGUIController.StartSantaBtnPressed", "wait 1");
		Install("DownloadSanta");
		Run("press PickCameraModeGUIController.PressedARButton", "wait 1");
		Assert.Equal(AppState.MakeAWish, State);
	}

	[Fact]
	public void InstructionSetFollowsPreviousStateAndFirstRunCloseShowsOnce()
	{
		Start();
		InstructionsGUIController instructions = Gui.instructionsGUIController;
		Run("press AppStartGUIController.PressedInstructionsButton", "wait 1");
		// Opened from the start screen, the instructions show pages 5 and 6 with the ordinary
		// close button.
		AssertPagesShown(instructions, 5, 7);
		Assert.True(instructions.closeButton.activeSelf);
		Assert.False(instructions.specialCloseButton.activeSelf);
		Run("press InstructionsGUIController.PressedCloseButton", "wait 1");
		Assert.Equal(AppState.AppStart, State);

		// Non-AR first visit: the static page, no arrows nor drag, the special close button at once.
		Run("press AppStartGUIController.StartBtnPressed", "wait 1", "press PickCameraModeGUIController.PressedNonARButton", "wait 1");
		Assert.Equal(AppState.Instructions, State);
		Assert.Equal(1, PlayerPrefs.GetInt("hasSeenNonARInstructionsBefore"));
		Assert.True(instructions.nonARInstructions.activeSelf);
		Assert.False(instructions.movingHolder.gameObject.activeSelf);
		Assert.False(instructions.leftButton.activeSelf || instructions.rightButton.activeSelf);
		// The non-AR page turns off both the arrows and the DragRecognizer, so there is no way to
		// page.
		Assert.False(instructions.GetComponent<DragRecognizer>().enabled);
		Assert.False(instructions.closeButton.activeSelf);
		Assert.True(instructions.specialCloseButton.activeSelf);
		Run("press InstructionsGUIController.PressedCloseButton", "wait 1");
		Assert.Equal(AppState.NonARPhoto, State);
		Run("press NonARPhotoGUIController.PressedInstructionsButton", "wait 1");
		// Opened from the photo screen, after the first run, the ordinary close button is shown
		// instead of the special one.
		Assert.True(instructions.closeButton.activeSelf);
		Assert.False(instructions.specialCloseButton.activeSelf);
		Run("press InstructionsGUIController.PressedCloseButton", "wait 1", "back", "wait 1");
		Assert.Equal(AppState.AppStart, State);
		// A second non-AR visit goes straight to NonARPhoto, since the flag is already set.
		Run("press AppStartGUIController.StartBtnPressed", "wait 1", "press PickCameraModeGUIController.PressedNonARButton", "wait 1");
		Assert.Equal(AppState.NonARPhoto, State);
		Run("press NonARPhotoGUIController.PressedHomeButton", "wait 1");

		Run("press AppStartGUIController.StartNexoBtnPressed", "wait 1", "press NexoPreScanGUIController.PressedNexoButton", "wait 1");
		Assert.Equal(AppState.Instructions, State);
		Assert.True(instructions.movingHolder.gameObject.activeSelf);
		// The Nexo path restores the moving holder and shows pages 3 and 4.
		AssertPagesShown(instructions, 3, 5);
	}

	[Fact]
	public void SettingsSetsSoundAndPresentsLegalPages()
	{
		Start();
		Run("press AppStartGUIController.SettingsBtnPressed", "wait 1");
		SettingsGUIController settings = Gui.settingsGUIController;
		Assert.Equal(AppState.Settings, State);
		Assert.Equal(1f, AudioListener.volume);

		Run("press SettingsGUIController.PressedSoundOff");
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(0, PlayerPrefs.GetInt("isSoundOn", 1));
		Assert.True(settings.offToggle.gameObject.activeSelf);
		Assert.False(settings.onToggle.gameObject.activeSelf);
		// The sprite name changes with the selection, so it shows which toggle is on.
		Assert.Equal("SOUND-OFF-ICON_ON", settings.offButton.normalSprite);
		Run("press SettingsGUIController.PressedToggleSound");
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal(1, PlayerPrefs.GetInt("isSoundOn", 0));
		Assert.Equal("SOUND-ON-ICON_ON", settings.onButton.normalSprite);

		// Run returns the combined output of every command it is given.
		string output = Run("press SettingsGUIController.PressedCookiePolicy", "press SettingsGUIController.PressedPrivacyPolicy",
			"press SettingsGUIController.PressedTermsOfUse");
		Assert.Contains("Presenting cookie policy in LEGO_enUS", output);
		Assert.Contains("Presenting privacy policy in LEGO_enUS", output);
		Assert.Contains("Presenting terms of use in LEGO_enUS", output);

		Run("press SettingsGUIController.PressedLanguage", "wait 1");
		Assert.Equal(AppState.LanguageSelect, State);
		Run("press LanguageSelectGUIController.PressedClose", "wait 1", "press SettingsGUIController.PressedClose", "wait 1");
		Assert.Equal(AppState.AppStart, State);
	}

	[Fact]
	public void SoundSettingIsKeptAfterRestart()
	{
		Start();
		// "quit" ends the run, and Start launches again with the saved prefs, so the sound setting
		// must survive the restart.
		Run("press AppStartGUIController.SettingsBtnPressed", "wait 1", "press SettingsGUIController.PressedSoundOff", "quit");
		Start();
		Assert.Equal(0f, AudioListener.volume);
		Run("press AppStartGUIController.SettingsBtnPressed", "wait 1");
		Assert.True(Gui.settingsGUIController.offToggle.gameObject.activeSelf);
		Run("press SettingsGUIController.PressedToggleSound", "quit");
		Start();
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal(1, PlayerPrefs.GetInt("isSoundOn", 0));
	}

	[Fact]
	public void EachLanguageIsSavedSelectedAndReloadsItsConfig()
	{
		Start();
		Run("press AppStartGUIController.StartBtnPressed", "wait 1");
		UILabel label = Gui.pickCameraModeGUIController.InstructionLabel.GetComponent<UILabel>();
		Assert.Equal("Point the camera at a poster.", label.text);
		Run("back", "wait 1", "press AppStartGUIController.SettingsBtnPressed", "wait 1", "press SettingsGUIController.PressedLanguage", "wait 1");
		LanguageSelectGUIController screen = Gui.languageSelectGUIController;
		Assert.Same(screen.englishButton, screen.currentLanguageButton);
		string[] languages = { "Czech", "Danish", "English", "Spanish", "French", "Hungarian", "Dutch", "Norwegian", "Polish", "Slovak",
			"Finnish", "Swedish", "Korean", "Chinese", "ChineseTraditional", "Russian", "Thai", "Japanese", "Portugese", "Italian" };
		HashSet<LEGOSDKLegalLanguages> legal = new HashSet<LEGOSDKLegalLanguages>();
		// Going in reverse starts with Italian, so the first press already moves the selection
		// away from the English default.
		foreach (string language in languages.Reverse())
		{
			string output = Run("press LanguageSelectGUIController.Pressed" + language);
			// Builds the field name from the language name: "ChineseTraditional" becomes
			// "chineseTraditionalButton".
			LanguageButton button = (LanguageButton)typeof(LanguageSelectGUIController)
				.GetField(char.ToLowerInvariant(language[0]) + language.Substring(1) + "Button").GetValue(screen);
			Assert.Equal(language, PlayerPrefs.GetString("currentLanguage"));
			Assert.Equal(language, LorreVexLocalization.instance.currentLanguage);
			Assert.Same(button, screen.currentLanguageButton);
			// Inactive buttons are included too (true), and exactly one selection indicator may be
			// lit among all of them.
			Assert.Single(screen.GetComponentsInChildren<LanguageButton>(true), b => b.selectedIndicator.activeSelf);
			Assert.True(button.selectedIndicator.activeSelf);
			// Each switch must request the config URL for the newly localized lego-locale, which
			// shows the config is reloaded.
			Assert.Contains("config.example/" + LorreVexLocalization.Localize("lego-locale") + "/go/18/2/android", output);
			legal.Add(Gui.settingsGUIController.GetCurrentLegoLanguage());
		}
		// Twenty different legal languages: none fell back to English.
		Assert.Equal(20, legal.Count);

		// Danish: its legal pages, and its texts on the next screen shown.
		Run("press LanguageSelectGUIController.PressedDanish", "wait 1", "press LanguageSelectGUIController.PressedClose", "wait 1");
		Assert.Equal(AppState.Settings, State);
		Assert.Contains("Presenting cookie policy in LEGO_daDK", Run("press SettingsGUIController.PressedCookiePolicy"));
		Run("press SettingsGUIController.PressedClose", "wait 1", "press AppStartGUIController.StartBtnPressed", "wait 1");
		Assert.Equal("Ret kameraet mod en plakat.", label.text);
	}

	[Fact]
	public void LanguageIsKeptAfterRestartAndUnknownLegalLanguageFallsBackToEnglish()
	{
		Start();
		Run("press AppStartGUIController.SettingsBtnPressed", "wait 1", "press SettingsGUIController.PressedLanguage", "wait 1",
			"press LanguageSelectGUIController.PressedDanish", "quit");
		Start();
		Assert.Equal("Danish", LorreVexLocalization.instance.currentLanguage);
		Run("press AppStartGUIController.SettingsBtnPressed", "wait 1", "press SettingsGUIController.PressedLanguage", "wait 1");
		LanguageSelectGUIController screen = Gui.languageSelectGUIController;
		Assert.Same(screen.danishButton, screen.currentLanguageButton);
		Assert.True(screen.danishButton.selectedIndicator.activeSelf);
		Assert.False(screen.englishButton.selectedIndicator.activeSelf);

		// A lego-locale that names no legal language: English, with an error.
		Dictionary<string, string> table = (Dictionary<string, string>)typeof(LorreVexLocalization)
			.GetField("table", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(LorreVexLocalization.instance);
		table["lego-locale"] = "xx-yy";
		string output = Run("press LanguageSelectGUIController.PressedClose", "wait 1", "press SettingsGUIController.PressedPrivacyPolicy");
		Assert.Contains("Error: invalid lego locale", output);
		Assert.Contains("Presenting privacy policy in LEGO_enUS", output);

		// A saved name that is none of the 20: the screen selects and saves English.
		Start(prefs: () => PlayerPrefs.SetString("currentLanguage", "Klingon"));
		Run("press AppStartGUIController.SettingsBtnPressed", "wait 1", "press SettingsGUIController.PressedLanguage", "wait 1");
		Assert.Equal("English", PlayerPrefs.GetString("currentLanguage"));
		Assert.True(Gui.languageSelectGUIController.englishButton.selectedIndicator.activeSelf);
	}

	[Fact]
	public void TermsAndCreditsOpenScrolledToTopAndCloseToSettings()
	{
		Start();
		// Opens TermsOfUse directly through a state-change command, without pressing a Settings
		// button.
		Run("press AppStartGUIController.SettingsBtnPressed", "wait 1", "press MasterController.ChangeState TermsOfUse", "wait 1");
		// Both pages share the TermsOfUseGUIController type. Each pass scrolls its page to 900,
		// closes it to Settings, checks the scroll reset to 0, and then opens Credits, which is
		// the page for the next pass.
		foreach (TermsOfUseGUIController page in new[] { Gui.termsOfUseGUIController, Gui.creditsGUIController })
		{
			Assert.True(page.holder.activeInHierarchy);
			Assert.Equal(0f, page.scrollView.transform.localPosition.y);
			page.scrollView.transform.localPosition = new Vector3(0f, 900f, 0f);
			Run("press " + page.GetType().Name + ".PressedClose", "wait 1");
			Assert.Equal(AppState.Settings, State);
			Assert.Equal(0f, page.scrollView.transform.localPosition.y);
			Run("press SettingsGUIController.PressedCredits", "wait 1");
			Assert.Equal(AppState.Credits, State);
		}
	}

	[Fact]
	public void RatingButtonHeldOverTwoSecondsAsksForReviewInTheLanguage()
	{
		Start(prefs: () => PlayerPrefs.SetString("currentLanguage", "Danish"));
		// The review record is cleared first so that only this test's holds can set it.
		EtceteraAndroid.LastReview = null;
		// The rating button is not reachable from the start screen, so holding it is refused.
		Assert.Contains("refused", Run("hold AppRatingButton 3"));
		Run("press AppStartGUIController.SettingsBtnPressed", "wait 1");
		// A hold of 1.8 s is under the two-second threshold and asks for nothing. A hold of 2.3 s
		// asks for a review with the Danish prompt.
		Run("hold AppRatingButton 1.8");
		Assert.Null(EtceteraAndroid.LastReview);
		Run("hold AppRatingButton 2.3");
		Assert.Equal("Kan du lide denne app?: " + LorreVexLocalization.Localize("app-rating-native-2"), EtceteraAndroid.LastReview);
	}
}
