/*
 * Tests of the AR photo and non-AR photo sections, driven through scripted commands given to Run
 * ("press Controller.Method", "wait seconds", "track" or "lose" a poster, "anim" event, "drag" a
 * scroll view). After each command they assert on GUI controller fields, the app state, the open
 * popup, player prefs and the files in the gallery folder. Small helpers build on Run: Leave goes
 * home from a screen, Photos lists the full-size photos, and Read checks an image file's leading
 * bytes before decoding it. Most tests begin with StartAR or Start and reuse the Home and AR
 * commands.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Pick camera mode, AR photo, wrong poster, selector, countdown, photos, non-AR.</summary>
public class ARPhotoTests : AppTest
{
	static ScanningOutlineController Outline { get { return Gui.arPhotoGUIController.outlineController; } }
	/// <summary>
	/// The countdown timer is cast to UITimer so the digit it shows can be read from its label
	/// text.
	/// </summary>
	static string Label { get { return ((UITimer)Gui.arPhotoGUIController.countdownTimer).label.text; } }
	/// <summary>
	/// Home opens the camera-mode picker from the start screen; AR then picks the AR camera.
	/// Several tests run them in this order to re-enter the AR section.
	/// </summary>
	const string Home = "press AppStartGUIController.StartBtnPressed", AR = "press PickCameraModeGUIController.PressedARButton";

	/// <summary>
	/// Presses the named screen's home button, then waits one second before the next command runs.
	/// </summary>
	void Leave(string screen) { Run("press " + screen + ".PressedHomeButton", "wait 1"); }

	/// <summary>
	/// Only the full-size photos match: a thumbnail ends in "_ARPhoto_THUMB.png", so it is left
	/// out.
	/// </summary>
	static string[] Photos() { return Player.GalleryFiles().Where(f => f.EndsWith("_ARPhoto.png")).ToArray(); }

	/// <summary>
	/// Checks the file's first bytes against the given signature, then decodes it. LoadImage gives
	/// the texture the image's own size, so the 2x2 start size never reaches the asserts.
	/// </summary>
	static Texture2D Read(string file, byte[] magic)
	{
		byte[] bytes = File.ReadAllBytes(Path.Combine(GalleryFolder, file));
		Assert.Equal(magic, bytes.Take(magic.Length).ToArray());
		Texture2D texture = new Texture2D(2, 2);
		Assert.True(texture.LoadImage(bytes));
		return texture;
	}

	[Fact]
	public void PickCameraModeShowsTheNormalOrSantaLayoutAndItsButtonsLeadOn()
	{
		Start(prefs: SeenInstructions);
		Run(Home, "wait 1");
		PickCameraModeGUIController pick = Gui.pickCameraModeGUIController;
		Assert.Same(pick.PreScanPosters, pick.PosterTexture.mainTexture);
		Assert.Equal(pick.NormalInstructionLocalizationKey, pick.InstructionLabel.key);
		Assert.True(pick.NotInStoreButton.activeSelf && pick.ScanNowButton.gameObject.activeSelf);
		Assert.False(pick.DownloadSanta.gameObject.activeSelf);
		Run(AR, "wait 1");
		Assert.Equal(AppState.ARPhoto, State);

		Leave("ARPhotoGUIController");
		Run("press AppStartGUIController.StartSantaBtnPressed", "wait 1");
		Assert.Same(pick.SantaPoster, pick.PosterTexture.mainTexture);
		Assert.Equal(pick.SantaInstructionLocalizationKey, pick.InstructionLabel.key);
		Assert.False(pick.NotInStoreButton.activeSelf || pick.ScanNowButton.gameObject.activeSelf);
		// The Santa download is installed before AR is pressed; with it, the AR button leads to
		// MakeAWish in Santa mode rather than to ARPhoto.
		Install("DownloadSanta");
		Run(AR, "wait 1");
		Assert.Equal(AppState.MakeAWish, State);
		Assert.True(Master.IsSantaMode);

		Leave("ARPhotoGUIController");
		Run(Home, "wait 1", "press PickCameraModeGUIController.PressedNonARButton", "wait 1");
		Assert.Equal(AppState.NonARPhoto, State);
	}

	[Fact]
	public void APosterShowsItsCharacterALossPausesItAndAfterFiveSecondsResetsIt()
	{
		StartAR();
		Run("track minifig-poster", "wait 1");
		ARCharacter minifig = Player.ActiveCharacter();
		Assert.Equal("minifig", minifig.name);
		Assert.True(minifig.loader.IsLoaded() && minifig.gameObject.activeInHierarchy);
		Assert.False(Outline.scannerPanelAnimator.GetBool("ShouldBeVisible"));
		// The StartedBeckon animation event is what brings up the play button.
		Run("anim StartedBeckon", "wait 1");
		Assert.Same(Outline.playButton, Outline.currentButton);
		Run("press ARPhotoGUIController.PlayButtonPressed", "wait 5");
		Assert.Same(Outline.photoButton, Outline.currentButton);

		// Four seconds is under the five-second limit, so the character is only paused (animator
		// speed 0) and the scanner panel returns. Tracking again restores speed 1 and keeps the
		// photo button.
		Run("lose minifig-poster", "wait 4");
		Assert.Equal(0f, minifig.animator.speed);
		Assert.True(Outline.scannerPanelAnimator.GetBool("ShouldBeVisible"));
		Run("track minifig-poster", "wait 1");
		Assert.Equal(1f, minifig.animator.speed);
		Assert.Same(Outline.photoButton, Outline.currentButton);

		// Six seconds passes the five-second limit, so the animation is marked for reset; on the
		// next sighting no button is shown and the photo button is not allowed.
		Run("lose minifig-poster", "wait 6");
		Assert.True(minifig.needsToResetAnimation);
		Run("track minifig-poster", "wait 1");
		Assert.Null(Outline.currentButton);
		Assert.False(Master.arPhotoController.ShouldShowPhotoButton());
	}

	[Fact]
	public void AnotherSectionsPosterShowsThisSectionsWrongPosterPopupUntilItIsLost()
	{
		StartAR();
		PopupGUIController popups = Gui.popupGUIControler;
		// No wait follows the track command, so the wrong-poster popup must open within that
		// command.
		Run("track santa-poster");
		Assert.Equal("WrongPosterMinifig", Popup);
		// Every prompt carries the title of the poster that was seen, not one of this section's
		// own posters.
		Assert.All(popups.Prompts, p => Assert.Equal("Santa poster", p.Title.text));
		Assert.Same(popups.SantaPrompt.Texture, popups.Prompts[0].Texture.mainTexture);
		Assert.False(popups.closeButton.activeSelf);
		Assert.Null(Master.arPhotoController.selectedCharacter);
		Run("lose santa-poster");
		Assert.Equal("none", Popup);
		Run("track nexo-shield");
		Assert.Equal("Nexo shield", popups.Prompts[0].Title.text);
		Run("lose nexo-shield");
		Assert.Equal("none", Popup);

		Leave("ARPhotoGUIController");
		Run("press AppStartGUIController.StartSantaBtnPressed", "wait 1");
		Install("DownloadSanta");
		Run(AR, "wait 1", "track nexo-shield");
		Assert.Equal("WrongPosterSanta", Popup);
		// In the Santa section the seen poster's title is checked on Prompts[2], not on Prompts[0]
		// as in the minifig section.
		Assert.Equal("Nexo shield", popups.Prompts[2].Title.text);
		Run("lose nexo-shield");
		Assert.Equal("none", Popup);
		// The posters of a stopped section still report: the minifig section was stopped on leaving it.
		Run("track minifig-poster");
		Assert.Equal("WrongPosterSanta", Popup);
		Assert.Equal("Minifigure poster", popups.Prompts[0].Title.text);
		Run("lose minifig-poster");
		Assert.Equal("none", Popup);

		Leave("ARPhotoGUIController");
		Run(Home, "wait 1", AR, "wait 1", "track santa-poster");
		Assert.Equal("WrongPosterMinifig", Popup);
	}

	[Fact]
	public void TheSelectorCentresADraggedCharacterAndRefusesOneNotDownloaded()
	{
		StartAR();
		ARPhotoGUIController gui = Gui.arPhotoGUIController;
		Run("track minifig-poster", "wait 1", "anim FinishedPoseLoop", "wait 1");
		Assert.True(gui.selectorAnim.GetBool("ShowCharacterSelect"));
		Assert.Equal("page-minifig", gui.scroller.selected.name);
		// Dragging by -400 moves the selection from page-minifig to page-ninjago; the later drag
		// by -2000 lands on page-friends.
		Run("drag ScrollView -400", "wait 1");
		Assert.Equal("page-ninjago", gui.scroller.selected.name);
		Run("press ARPhotoGUIController.SelectCharacter", "wait 1");
		Assert.Equal("ninjago", Player.ActiveCharacter().name);
		Assert.False(gui.selectorAnim.GetBool("ShowCharacterSelect"));

		Run("anim FinishedPoseLoop", "wait 1", "drag ScrollView -2000", "wait 1");
		Assert.Equal("page-friends", gui.scroller.selected.name);
		// Run returns the text of what happened, and a refused command leaves "refused" in it; the
		// selected character stays ninjago.
		Assert.Contains("refused", Run("press ARPhotoGUIController.SelectCharacter"));
		Assert.Equal("ninjago", Master.arPhotoController.selectedCharacter.name);
		// Its own poster shows it unloaded: no animator to fire an event.
		Assert.Contains("refused", Run("track friends-poster", "wait 1", "anim StartedBeckon", "lose friends-poster", "track minifig-poster", "wait 1"));
		// Once its page is installed, the same character is accepted. Its loader finishes later,
		// so WaitFor polls until it is loaded.
		Install("page-friends");
		Run("wait 1", "press ARPhotoGUIController.SelectCharacter", "wait 1");
		Assert.Equal("friends", Master.arPhotoController.selectedCharacter.name);
		Assert.True(WaitFor(() => Master.arPhotoController.selectedCharacter.loader.IsLoaded()));
	}

	[Fact]
	public void PlayCountsDownThreeTwoOneThenPosesAndPauseHoldsBoth()
	{
		StartAR();
		// Play is pressed with no wait, so the label reads "3" at once.
		Run("track minifig-poster", "wait 1", "anim StartedBeckon", "press ARPhotoGUIController.PlayButtonPressed");
		Animator animator = Player.ActiveCharacter().animator;
		Assert.Equal("3", Label);
		// Timeline: "3" after one second and "2" after two. Three seconds of pause keep "2" and
		// set animator speed 0. Play shows "1" at once, and two more seconds give "0" and set
		// StartPoses.
		Run("wait 1");
		Assert.Equal("3", Label);
		Run("wait 1");
		Assert.Equal("2", Label);
		Run("press TakePosterPhotoGUIController.PressedPause", "wait 3");
		Assert.Equal("2", Label);
		Assert.Equal(0f, animator.speed);
		Assert.True(Gui.arPhotoGUIController.PlayButton.activeSelf);
		Run("press TakePosterPhotoGUIController.PressedPlay");
		Assert.Equal(1f, animator.speed);
		Assert.Equal("1", Label);
		Assert.False(animator.GetBool("StartPoses"));
		Run("wait 2");
		Assert.Equal("0", Label);
		Assert.True(animator.GetBool("StartPoses"));
	}

	[Fact]
	public void APhotoIsAScreenSizedJpegWithAPngThumbnailAThreeAndAHalfthOfIt()
	{
		StartAR();
		PlayPoses();
		Run("press ARPhotoGUIController.TakePhoto", "wait 1");
		string photo = Assert.Single(Photos());
		// Twelve digits stamp the time as yyMMddHHmmss; parsing them checks that the photo was
		// taken within a minute of now.
		Assert.Matches(@"^\d{12}_ARPhoto\.png$", photo);
		DateTime taken = DateTime.ParseExact(photo.Substring(0, 12), "yyMMddHHmmss", null);
		Assert.True(Math.Abs((DateTime.Now - taken).TotalMinutes) < 1);
		Assert.Contains(photo.Replace(".png", "_THUMB.png"), Player.GalleryFiles());
		// 2048 high: the 1536 mask in full; the thumbnail rounds 438.86 up.
		Texture2D full = Read(photo, new byte[] { 0xFF, 0xD8, 0xFF });
		// The full photo starts with the JPEG signature even though its name ends in .png, and it
		// is 1536 x 1536.
		Assert.Equal(new[] { 1536, 1536 }, new[] { full.width, full.height });
		// The thumbnail is a real PNG of 439 pixels: 1536 / 3.5 = 438.86, rounded up.
		Texture2D thumb = Read(photo.Replace(".png", "_THUMB.png"), new byte[] { 0x89, 0x50, 0x4E, 0x47 });
		Assert.Equal(new[] { 439, 439 }, new[] { thumb.width, thumb.height });
		// A pixel inside the thumbnail must show the plain screen colour; the test allows a summed
		// RGB difference below 12 instead of an exact match.
		Color32 expected = ScreenBuffer.DefaultColor, seen = thumb.GetPixel(200, 200);
		Assert.True(Math.Abs(seen.r - expected.r) + Math.Abs(seen.g - expected.g) + Math.Abs(seen.b - expected.b) < 12);
	}

	[Fact]
	public void TheFiftiethPhotoIsTheLastAndThenTheGalleryIsFull()
	{
		// Any valid PNG bytes will do for the seeded gallery files.
		byte[] png = new Texture2D(2, 2).EncodeToPNG();
		StartAR(() =>
		{
			Directory.CreateDirectory(GalleryFolder);
			// 49 seeded thumbnails, named as 12-digit timestamps, plus one new photo make 50. That
			// photo adds two files (49 + 2 = 51), and the next attempt opens GalleryFullError with
			// the count left at 51.
			for (int i = 0; i < 49; i++)
			{
				File.WriteAllBytes(Path.Combine(GalleryFolder, "2001010000" + i.ToString("00") + "_ARPhoto_THUMB.png"), png);
			}
		});
		PlayPoses();
		Run("press ARPhotoGUIController.TakePhoto", "wait 1");
		Assert.Equal(51, Player.GalleryFiles().Count);
		Assert.Equal("none", Popup);
		Run("wait 1", "press ARPhotoGUIController.TakePhoto", "wait 1");
		Assert.Equal("GalleryFullError", Popup);
		Assert.Equal(51, Player.GalleryFiles().Count);
	}

	[Fact]
	public void LeavingForTheGalleryUnloadsTheCharactersAndAsksForARatingOnce()
	{
		StartAR();
		// Leaving through the home button asks for no rating; only going to the gallery after a
		// photo does.
		Run("track minifig-poster", "wait 1", "press ARPhotoGUIController.PressedHomeButton", "wait 1");
		Assert.Equal("none", Popup);
		Run(Home, "wait 1", AR, "wait 1");
		PlayPoses();
		ARCharacter minifig = Player.ActiveCharacter();
		Run("press ARPhotoGUIController.TakePhoto", "wait 1", "press ARPhotoGUIController.GalleryBtnPressed", "wait 1");
		Assert.Equal(AppState.Gallery, State);
		Assert.False(minifig.loader.IsLoaded() || minifig.gameObject.activeSelf);
		Assert.Equal("RateApp", Popup);
		// The prompt is shown once: sawRatingPrompt becomes 1, and a later trip to the gallery
		// opens no popup.
		Assert.Equal(1, PlayerPrefs.GetInt("sawRatingPrompt"));
		Run("press PopupGUIController.PressedClose", "press GalleryGUIController.PhotoBtnPressed", "wait 1",
			"press ARPhotoGUIController.GalleryBtnPressed", "wait 1");
		Assert.Equal("none", Popup);

		// Never on the samsung build.
		StartAR(() => PlayerPrefs.SetInt("sawRatingPrompt", 0));
		// The pref is reset to 0 before the start, so only samsungBuild keeps the prompt away
		// here.
		Master.samsungBuild = true;
		Run("press ARPhotoGUIController.GalleryBtnPressed", "wait 1");
		Assert.Equal(AppState.Gallery, State);
		Assert.Equal("none", Popup);
	}

	[Fact]
	public void NonARPhotoPlaysTheSilhouetteOnceAndSlidesBetweenTheTwoCharacters()
	{
		Start(prefs: SeenInstructions);
		NonARPhotoGUIController gui = Gui.nonARPhotoGUIController;
		Run(Home, "wait 1", "press PickCameraModeGUIController.PressedNonARButton", "wait 1");
		// The silhouette animation plays on the first visit, and hasSeenNonARSiloutte is stored as
		// 1.
		Assert.True(gui.kidSiloutte.GetCurrentAnimatorStateInfo(0).IsName("KidSiloutte"));
		Assert.Equal(1, PlayerPrefs.GetInt("hasSeenNonARSiloutte"));
		Assert.Same(gui.character1, gui.currentCharacter);
		Assert.False(Master.copyrightController.holder.activeSelf);
		Run("press NonARPhotoGUIController.RightCharacterBtnPressed", "wait 1");
		Assert.Same(gui.character2, gui.currentCharacter);
		Assert.Equal(Vector3.zero, gui.character2.localPosition);
		Assert.True(Master.copyrightController.holder.activeSelf);
		Run("press NonARPhotoGUIController.LeftCharacterBtnPressed", "wait 1");
		Assert.Same(gui.character1, gui.currentCharacter);
		Assert.False(Master.copyrightController.holder.activeSelf);
		Run("press NonARPhotoGUIController.TakePhoto", "wait 1");
		Assert.Single(Photos());
	}
}
