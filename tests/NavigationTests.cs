/*
 * Drives the app between its screens and checks the AppState reached, which screen holders are
 * active, and what MasterController keeps across a change: previousState, Santa mode and the
 * border gradients. It covers the back key during a slide and on the start screen, popups closed
 * by button, back or home, pause and resume with a recording running, and callbacks from the
 * device for the camera and volume. Go waits after each command, while tests that need a press to
 * land mid-slide call Run directly.
 */
using System.IO;
using UnityEngine;
using Vuforia;
using Xunit;

public class NavigationTests : AppTest
{
	/// <summary>Runs each command, then lets the slide finish.</summary>
	void Go(params string[] lines)
	{
		// Waiting after every line, not once at the end, keeps each press from arriving during the
		// previous slide, when back is ignored.
		foreach (string line in lines) Run(line, "wait 1");
	}

	[Fact]
	public void HomeButtonsReachTheirStatesAndResignTheOldScreen()
	{
		Start();
		Go("press AppStartGUIController.StartBtnPressed");
		Assert.Equal(AppState.PickCameraMode, State);
		// Once the slide is over, only the new screen's holder is active and the transition holder
		// is off again.
		Assert.True(Gui.pickCameraModeGUIController.holder.activeInHierarchy);
		Assert.False(Gui.appStartGUIController.holder.activeInHierarchy);
		Assert.False(Gui.transitionHolder.activeInHierarchy);

		Go("press PickCameraModeGUIController.PressedHomeButton");
		Assert.Equal(AppState.AppStart, State);
		Assert.False(Gui.pickCameraModeGUIController.holder.activeInHierarchy);

		Go("press AppStartGUIController.GalleryBtnPressed");
		Assert.Equal(AppState.Gallery, State);
		Assert.False(Gui.appStartGUIController.holder.activeInHierarchy);
		Go("press GalleryGUIController.PressedHomeButton", "press AppStartGUIController.CatalogBtnPressed");
		Assert.Equal(AppState.Catalog, State);
		Go("press CatalogGUIController.PressedHomeButton", "press AppStartGUIController.SettingsBtnPressed");
		Assert.Equal(AppState.Settings, State);
		Go("press SettingsGUIController.PressedInstructionsButton");
		Assert.Equal(AppState.Instructions, State);
		Assert.True(Gui.instructionsGUIController.holder.activeInHierarchy);
		Assert.False(Gui.settingsGUIController.holder.activeInHierarchy);
		Assert.False(Gui.transitionHolder.activeInHierarchy);
	}

	[Fact]
	public void ChangeStateKeepsPreviousStateSantaModeAndGradients()
	{
		Start();
		Go("press AppStartGUIController.StartSantaBtnPressed");
		// Santa mode is set on leaving AppStart, and previousState records AppStart.
		Assert.True(Master.IsSantaMode);
		Assert.Equal(AppState.AppStart, Master.previousState);
		Install("DownloadSanta");
		Go("press PickCameraModeGUIController.PressedARButton");
		// Santa mode survives Instructions and MakeAWish, and previousState follows each change,
		// ending at Instructions.
		Assert.Equal(AppState.Instructions, State);
		Assert.True(Master.IsSantaMode);
		CloseFirstRunInstructions();
		Assert.Equal(AppState.MakeAWish, State);
		Assert.Equal(AppState.Instructions, Master.previousState);
		Assert.True(Master.IsSantaMode);
		Assert.True(Gui.topBorderGradient.activeSelf);

		Go("press ARPhotoGUIController.GalleryBtnPressed");
		Assert.Equal(AppState.Gallery, State);
		// Entering the gallery clears Santa mode, so the normal start that follows reaches
		// ARPhoto.
		Assert.False(Master.IsSantaMode);
		Go("press GalleryGUIController.PressedHomeButton", "press AppStartGUIController.StartBtnPressed",
			"press PickCameraModeGUIController.PressedARButton");
		Assert.Equal(AppState.ARPhoto, State);
		// ARPhoto hides both gradients, and going home shows the top one again.
		Assert.False(Gui.topBorderGradient.activeSelf);
		Assert.False(Gui.bottomBorderGradient.activeSelf);
		Go("press ARPhotoGUIController.PressedHomeButton");
		Assert.True(Gui.topBorderGradient.activeSelf);
	}

	[Fact]
	public void BackIsIgnoredDuringASlideAndGoesOneLevelBack()
	{
		Start();
		// back comes right after the Language press with no wait, so it lands during the slide:
		// the transition holder is still active and the state stays LanguageSelect.
		Run("press AppStartGUIController.SettingsBtnPressed", "wait 1", "press SettingsGUIController.PressedLanguage", "back");
		Assert.True(Gui.transitionHolder.activeInHierarchy);
		Assert.Equal(AppState.LanguageSelect, State);
		Run("wait 1", "back", "wait 1");
		Assert.Equal(AppState.Settings, State);
		Assert.Equal(AppState.LanguageSelect, Master.previousState);
		// Settings goes to AppStart whatever came before it.
		Run("back", "wait 1");
		Assert.Equal(AppState.AppStart, State);
		// At AppStart, back does nothing and requests no quit until samsungBuild is set; after
		// that, one back sets QuitRequested.
		Run("back", "wait 1");
		Assert.Equal(AppState.AppStart, State);
		Assert.False(App.QuitRequested);
		Master.samsungBuild = true;
		Run("back");
		Assert.True(App.QuitRequested);
	}

	[Fact]
	public void BackFromPickCameraModeReturnsWhereItCameFrom()
	{
		Start();
		Go("press AppStartGUIController.GalleryBtnPressed", "press GalleryGUIController.PhotoBtnPressed");
		Assert.Equal(AppState.PickCameraMode, State);
		// PickCameraMode goes back to the screen that opened it: the gallery here, AppStart in the
		// second case.
		Go("back");
		Assert.Equal(AppState.Gallery, State);
		Go("press GalleryGUIController.PressedHomeButton", "press AppStartGUIController.StartBtnPressed", "back");
		Assert.Equal(AppState.AppStart, State);
	}

	[Fact]
	public void BackAfterInstructionsGoesToAppStart()
	{
		Start();
		Go("press AppStartGUIController.StartBtnPressed", "press PickCameraModeGUIController.PressedARButton");
		CloseFirstRunInstructions();
		Assert.Equal(AppState.ARPhoto, State);
		// Back from ARPhoto skips the instructions just closed and lands on AppStart.
		Go("back");
		Assert.Equal(AppState.AppStart, State);
	}

	[Fact]
	public void BackInFullScreenGalleryReloadsTheGallery()
	{
		Start(prefs: () =>
		{
			Directory.CreateDirectory(GalleryFolder);
			// These are JPEG bytes under _ARPhoto.png plus a PNG thumbnail, the same layout the
			// gallery tests use.
			File.WriteAllBytes(Path.Combine(GalleryFolder, "240101120000_ARPhoto.png"), new Texture2D(60, 80).EncodeToJPG(90));
			File.WriteAllBytes(Path.Combine(GalleryFolder, "240101120000_ARPhoto_THUMB.png"), new Texture2D(17, 23).EncodeToPNG());
		});
		Go("press AppStartGUIController.GalleryBtnPressed", "press PhotoGalleryContent.GotClicked");
		Assert.True(Gui.mediaGallery.fullScreenPanel.activeInHierarchy);
		// The first back only closes full screen and reloads the gallery with its single item; a
		// second back leaves for AppStart.
		Go("back");
		Assert.Equal(AppState.Gallery, State);
		Assert.False(Gui.mediaGallery.fullScreenPanel.activeInHierarchy);
		Assert.True(Gui.mediaGallery.galleryPanel.activeInHierarchy);
		Assert.Single(Gui.mediaGallery.mediaList);
		Go("back");
		Assert.Equal(AppState.AppStart, State);
	}

	[Fact]
	public void PopupsCloseByButtonBackOrHome()
	{
		Start();
		Gui.popupGUIControler.DisplayPopup(PopupGUIController.PopupType.NoInternetError);
		// NoInternetError shows its close button; after PressedClose, Popup reads none.
		Assert.Equal("NoInternetError", Popup);
		Assert.True(Gui.popupGUIControler.closeButton.activeSelf);
		Run("press PopupGUIController.PressedClose");
		Assert.Equal("none", Popup);

		// CameraError opens with no close button and hides the top gradient; back closes it,
		// restores the gradient and stays on AppStart.
		Run("press MasterController.CameraAccessDenied x");
		Assert.Equal("CameraError", Popup);
		Assert.False(Gui.popupGUIControler.closeButton.activeSelf);
		Assert.False(Gui.popupGUIControler.noInternetError.activeSelf);
		Assert.False(Gui.topBorderGradient.activeSelf);
		Run("back");
		Assert.Equal("none", Popup);
		Assert.True(Gui.topBorderGradient.activeSelf);
		Assert.Equal(AppState.AppStart, State);

		Go("press AppStartGUIController.SettingsBtnPressed");
		Gui.popupGUIControler.DisplayPopup(PopupGUIController.PopupType.RateApp);
		// Showing RateApp stores sawRatingPrompt as 1 at once, before the popup is closed.
		Assert.Equal(1, PlayerPrefs.GetInt("sawRatingPrompt", 0));
		// The popup's home button both closes it and leaves Settings for AppStart.
		Go("press PopupGUIController.PressedHomeButton");
		Assert.Equal("none", Popup);
		Assert.Equal(AppState.AppStart, State);
	}

	[Fact]
	public void PauseResetsCharactersAndStopsRecording()
	{
		// A small screen keeps the saved video's images quick to encode.
		Start(screen: "384x512");
		Go("press AppStartGUIController.StartBtnPressed", "press PickCameraModeGUIController.PressedARButton");
		CloseFirstRunInstructions();
		PlayPoses();
		ARCharacter character = Player.ActiveCharacter();
		// After the poses, needsToResetAnimation is clear before recording starts.
		Assert.False(character.needsToResetAnimation);
		Go("press TakePosterPhotoGUIController.ToggleToVideo", "press TakePosterPhotoGUIController.StartRecording");
		Assert.True(Service<VideoService>.I.currentlyRecording);
		// Pausing stops the running recording but still saves a _VIDEO.mp4, and marks the
		// character for an animation reset.
		Run("pause", "wait 2");
		Assert.True(character.needsToResetAnimation);
		Assert.False(Service<VideoService>.I.currentlyRecording);
		Assert.Contains(Player.GalleryFiles(), f => f.EndsWith("_VIDEO.mp4"));

		// Losing and re-tracking the poster after resume clears the flag; ApplicationPaused false
		// leaves it clear, and true sets it again.
		Run("resume", "lose minifig-poster", "track minifig-poster", "wait 1");
		Assert.False(character.needsToResetAnimation);
		Run("press MasterController.ApplicationPaused false");
		Assert.False(character.needsToResetAnimation);
		Run("press MasterController.ApplicationPaused true");
		Assert.True(character.needsToResetAnimation);
	}

	[Fact]
	public void NativeCallbacksReachCameraPopupAndVolume()
	{
		Start();
		// The camera starts inactive; ResetCamera arrives while the CameraError popup is open and
		// must still start the camera and initialise Vuforia.
		Assert.False(CameraDevice.Instance.IsActive);
		// The device's callbacks are not taps: they arrive while a popup is open.
		Run("press MasterController.CameraAccessDenied x", "press MasterController.ResetCamera x");
		Assert.True(CameraDevice.Instance.IsActive);
		Assert.True(VuforiaManager.Instance.Initialized);

		Run("press AudioFocusCallback.SetGlobalVolume 0.5");
		Assert.Equal(0.5f, AudioListener.volume);
		// A value that does not parse as a number leaves the volume at 0.5.
		Run("press AudioFocusCallback.SetGlobalVolume abc");
		Assert.Equal(0.5f, AudioListener.volume);

		// After a fresh start with isSoundOn stored as 0, the same 0.5 callback sets the volume to
		// 0.
		Start(prefs: () => PlayerPrefs.SetInt("isSoundOn", 0));
		Run("press AudioFocusCallback.SetGlobalVolume 0.5");
		Assert.Equal(0f, AudioListener.volume);
	}
}
