// Record a video, and the gallery (open, full screen, play, delete, save, leave);
// and the rules they rest on.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GalleryTests : AppTest
{
	static MediaGallery Gallery { get { return Gui.mediaGallery; } }
	static FullScreenView View { get { return Gallery.fullScreenPanel.GetComponent<FullScreenView>(); } }
	static string DeviceGallery { get { return Path.Combine(Engine.DataFolder, "DeviceGallery"); } }
	static string Item(string name) { return Path.Combine(GalleryFolder, name); }

	static byte[] Image(int w, int h, bool png)
	{
		Texture2D t = new Texture2D(w, h);
		return png ? t.EncodeToPNG() : t.EncodeToJPG(90);
	}

	/// <summary>A photo as TakePhoto saves it: JPEG bytes in "_ARPhoto.png", a PNG "_THUMB.png".</summary>
	static void Photo(string stamp)
	{
		Directory.CreateDirectory(GalleryFolder);
		File.WriteAllBytes(Item(stamp + "_ARPhoto.png"), Image(70, 100, false));
		File.WriteAllBytes(Item(stamp + "_ARPhoto_THUMB.png"), Image(20, 28, true));
	}

	static void Video(string stamp)
	{
		Directory.CreateDirectory(GalleryFolder);
		File.WriteAllBytes(Item(stamp + "_VIDEO.mp4"), new byte[] { 1, 2, 3 });
		File.WriteAllBytes(Item(stamp + "_VIDEO_FULL.jpg"), Image(60, 80, false));
		File.WriteAllBytes(Item(stamp + "_VIDEO_THUMB.jpg"), Image(12, 16, false));
	}

	/// <summary>Two photos and a video (the newest) there at launch, then the gallery opened from AppStart.</summary>
	void OpenGallery(string screen = null)
	{
		Start(screen: screen, prefs: () =>
		{
			Photo("250101120000");
			Video("250103120000");
			Photo("250102120000");
		});
		Run("press AppStartGUIController.GalleryBtnPressed", "wait 1");
	}

	static int Width(string path)
	{
		Texture2D t = new Texture2D(2, 2);
		Assert.True(t.LoadImage(File.ReadAllBytes(path)));
		return t.width;
	}

	[Fact]
	public void RecordingAVideoSavesItsFilesWithTheTimerCounting()
	{
		StartAR();
		Run("track minifig-poster", "wait 1");
		Run("press TakePosterPhotoGUIController.ToggleToVideo", "press TakePosterPhotoGUIController.StartRecording", "wait 3");
		Assert.True(Everyplay.IsRecording());
		Assert.Equal("0:02", Gui.arPhotoGUIController.videoTimer.GetComponent<UIVideoTimer>().label.text);
		Run("press TakePosterPhotoGUIController.BtnEvent_StopRecording", "wait 2");

		Assert.False(Everyplay.IsRecording());
		var files = Player.GalleryFiles();
		Assert.Equal(3, files.Count);
		string stem = files[0].Substring(0, 12);
		Assert.Matches("^[0-9]{12}$", stem);
		Assert.Equal(new[] { stem + "_VIDEO.mp4", stem + "_VIDEO_FULL.jpg", stem + "_VIDEO_THUMB.jpg" }, files);
		Assert.Equal(1536, Width(Item(stem + "_VIDEO_FULL.jpg")));
		Assert.Equal(307, Width(Item(stem + "_VIDEO_THUMB.jpg")));
	}

	[Fact]
	public void RecordingGateRefusesAndStopWaitsForAThumbnail()
	{
		StartAR();
		Run("track minifig-poster", "wait 1");
		// No free space: the error popup, nothing recorded.
		NativeDownloadPlugin.FreeSpace = 100L * 1024 * 1024;
		Run("press TakePosterPhotoGUIController.ToggleToVideo", "press TakePosterPhotoGUIController.StartRecording");
		Assert.Equal("RecordingError", Popup);
		Assert.False(Everyplay.IsRecording());
		Run("press PopupGUIController.PressedClose");
		// Setting FreeSpace back to null after the popup is closed keeps the low value from
		// reaching the later steps of this test.
		NativeDownloadPlugin.FreeSpace = null;

		// Recording not enabled: the toggle hides and a start is refused.
		Everyplay.HostStart(false);
		Assert.False(Gui.arPhotoGUIController.videoToggle.gameObject.activeSelf);
		// The text Run returns is searched for the refusal message, so this check depends on that
		// wording.
		Assert.Contains("Recording is not enabled", Run("press TakePosterPhotoGUIController.StartRecording"));
		Assert.False(Everyplay.IsRecording());

		Everyplay.HostStart(true);
		// The refused start showed the stop button; stop brings the record button back.
		Run("wait 0.6", "press TakePosterPhotoGUIController.BtnEvent_StopRecording", "wait 0.6", "press TakePosterPhotoGUIController.StartRecording");
		// The record button goes out with the stop button in: a second start can't be tapped.
		Assert.Contains("refused", Run("press TakePosterPhotoGUIController.StartRecording"));

		// Stopped before a random thumbnail: it takes one and stops only once it has arrived.
		Service<VideoService>.I.StopRecording();
		// Run before this point, the check would see the recording already gone; only the
		// one-second wait below lets the deferred stop finish.
		Assert.True(Everyplay.IsRecording());
		Run("wait 1");
		Assert.False(Everyplay.IsRecording());
		// The count of 3 matches the files of one recording, so the two refused starts earlier in
		// this test added no _VIDEO files.
		Assert.Equal(3, Player.GalleryFiles().Count(f => f.Contains("_VIDEO")));
	}

	[Fact]
	public void ADestroyedDragLockNoLongerDisablesTheDragWhileRecording()
	{
		StartAR();
		// The lock is destroyed before recording starts, and the drag component it names is then
		// expected to stay enabled while recording.
		DisableComponentWhileRecording dragLock = Player.Find<DisableComponentWhileRecording>();
		Behaviour drag = dragLock.componentToDisable;
		Object.Destroy(dragLock.gameObject);
		Run("track minifig-poster", "wait 1");
		Run("press TakePosterPhotoGUIController.ToggleToVideo", "press TakePosterPhotoGUIController.StartRecording", "wait 1");
		Assert.True(Everyplay.IsRecording());
		Assert.True(drag.enabled);
	}

	[Fact]
	public void GalleryListsItemsNewestFirstWithThumbnailsAndMediaPaths()
	{
		OpenGallery();
		Assert.Equal(AppState.Gallery, State);
		// Items are ordered by stamp, largest first (250103…, 250102…, 250101…), and each item's
		// object is named after its thumbnail file.
		Assert.Equal(new[] { "250103120000_VIDEO_THUMB.jpg", "250102120000_ARPhoto_THUMB.png", "250101120000_ARPhoto_THUMB.png" },
			Gallery.mediaList.Select(m => m.gameObject.name));
		Assert.Equal(3, Gallery.galleryTable.transform.childCount);
		Assert.IsType<VideoGalleryContent>(Gallery.mediaList[0]);
		Assert.IsType<PhotoGalleryContent>(Gallery.mediaList[1]);
		// The widths 12 and 20 are the thumbnail sizes Video and Photo wrote, so each item shows
		// its own thumbnail and not the full image.
		Assert.Equal(12, Gallery.mediaList[0].thumbnailTexture.mainTexture.width);
		Assert.Equal(20, Gallery.mediaList[1].thumbnailTexture.mainTexture.width);

		// A video's full poster is its separate _VIDEO_FULL.jpg, while a photo's full poster is
		// the photo file itself.
		Assert.Equal(Item("250103120000_VIDEO.mp4"), Gallery.mediaList[0].mediaPath);
		Assert.Equal(Item("250103120000_VIDEO_FULL.jpg"), Gallery.mediaList[0].GetFullPosterPath());
		Assert.Equal(Item("250102120000_ARPhoto.png"), Gallery.mediaList[1].mediaPath);
		Assert.Equal(Gallery.mediaList[1].mediaPath, Gallery.mediaList[1].GetFullPosterPath());

		// A thumbnail loaded again while its load is under way leaves no load counted.
		Gallery.mediaList[1].LoadImage();
		Gallery.mediaList[1].LoadImage();
		Run("wait 1");
		// Zero means that starting the same load twice leaves no count behind that would never be
		// taken off.
		Assert.Equal(0, Gallery.loadingCount);
	}

	void AssertShowing(int index)
	{
		// The texture width is compared with the width decoded from the poster file, so a
		// thumbnail shown in its place would fail.
		Assert.Equal(index, View.currentIndex);
		Assert.Equal(Gallery.mediaList[index].GetFullPosterPath(), View.currentImage.imagePath);
		Assert.Equal(Width(View.currentImage.imagePath), View.currentImage.fullScreenTexture.mainTexture.width);
	}

	[Fact]
	public void FullScreenSwipesPastAFifthOfTheScreenOnAnyScreenSizeWrapsAndReturns()
	{
		OpenGallery();
		// The middle item (index 1 in newest-first order) is opened, which hides the grid panel
		// and shows the full-screen view.
		Run("press 250102120000_ARPhoto_THUMB.png:PhotoGalleryContent.GotClicked", "wait 1");
		Assert.True(View.gameObject.activeInHierarchy);
		Assert.False(Gallery.galleryPanel.activeSelf);
		AssertShowing(1);

		// On the default screen a 250 drag stays put and 400 moves; traced: 1 to 0 with -400, 0 to
		// 2 with -400 (wrapping past the start), then 2 to 0 with +400 (wrapping past the end).
		Run("drag FullScreenView -250", "wait 1");
		AssertShowing(1);
		Run("drag FullScreenView -400", "wait 1");
		AssertShowing(0);
		Run("drag FullScreenView -400", "wait 1");
		AssertShowing(2);
		Run("drag FullScreenView 400", "wait 1");
		AssertShowing(0);

		// Closing the full-screen view leaves all three items in the list.
		Run("press FullScreenView.ClickedGalleryButton", "wait 1");
		Assert.False(View.gameObject.activeInHierarchy);
		Assert.Equal(3, Gallery.mediaList.Count);

		// Half the layout height: a fifth of the width is 153.6 px.
		OpenGallery("768x1024");
		Run("press 250102120000_ARPhoto_THUMB.png:PhotoGalleryContent.GotClicked", "wait 1");
		// 125 is under 153.6 and stays on item 1 in both directions, while 200 is over it and
		// moves to item 0; a fixed pixel threshold would not fit both screens.
		Run("drag FullScreenView -125", "wait 1");
		AssertShowing(1);
		Run("drag FullScreenView 125", "wait 1");
		AssertShowing(1);
		Run("drag FullScreenView -200", "wait 1");
		AssertShowing(0);
	}

	[Fact]
	public void PlayRecordingPlaysTheVideoFile()
	{
		OpenGallery();
		Run("press VideoGalleryContent.GotClicked", "wait 1", "press FullScreenImage.PlayRecording", "wait 2");
		Assert.Equal("file:///" + Item("250103120000_VIDEO.mp4"), Handheld.LastMoviePath);
	}

	[Fact]
	public void DeleteSelectedItemsAfterConfirming()
	{
		OpenGallery();
		// Nothing is deleted until the popup is confirmed: 2 photos × 2 files + 3 video files = 7
		// files still there.
		Run("press MediaGallery.StartMultiSelection", "press 250101120000_ARPhoto_THUMB.png:PhotoGalleryContent.GotClicked",
			"press VideoGalleryContent.GotClicked", "press MediaGallery.DeleteImages");
		Assert.Equal("DeletePhoto", Popup);
		Assert.Equal(7, Player.GalleryFiles().Count);
		Run("press PopupGUIController.PressedConfirmDelete", "wait 1");
		Assert.Equal("none", Popup);
		foreach (string gone in new[] { "250101120000_ARPhoto.png", "250101120000_ARPhoto_THUMB.png", "250103120000_VIDEO.mp4", "250103120000_VIDEO_THUMB.jpg" })
			Assert.False(File.Exists(Item(gone)), gone);
		Assert.True(File.Exists(Item("250102120000_ARPhoto.png")));
		// The unselected photo is the only item left, and the grid's child count drops to 1 with
		// the list.
		Assert.Equal(new[] { "250102120000_ARPhoto_THUMB.png" }, Gallery.mediaList.Select(m => m.gameObject.name));
		Assert.Equal(1, Gallery.galleryTable.transform.childCount);
	}

	[Fact]
	public void DeleteCurrentMovesToTheNewLastItemThenBackToTheList()
	{
		// The photos are written after Start, before the gallery opens; the older one (250101…)
		// sits at index 1 in newest-first order.
		Start();
		Photo("250101120000");
		Photo("250102120000");
		Run("press AppStartGUIController.GalleryBtnPressed", "wait 1", "press 250101120000_ARPhoto_THUMB.png:PhotoGalleryContent.GotClicked", "wait 1");
		AssertShowing(1);
		// Deleting the last of two items keeps the view open and moves it to the new last index,
		// 0.
		Run("press FullScreenView.DeleteCurrent");
		Assert.Equal("DeletePhoto", Popup);
		Run("press PopupGUIController.PressedConfirmDelete", "wait 1");
		Assert.Equal(new[] { "250102120000_ARPhoto.png", "250102120000_ARPhoto_THUMB.png" }, Player.GalleryFiles());
		Assert.True(View.gameObject.activeInHierarchy);
		AssertShowing(0);

		// Deleting the only item left closes the view and returns to the list panel, now empty.
		Run("press FullScreenView.DeleteCurrent", "press PopupGUIController.PressedConfirmDelete", "wait 1");
		Assert.Empty(Player.GalleryFiles());
		Assert.False(View.gameObject.activeInHierarchy);
		Assert.True(Gallery.galleryPanel.activeInHierarchy);
		Assert.Empty(Gallery.mediaList);
	}

	[Fact]
	public void SaveToPhoneWritesPhotoAndVideoToTheDeviceGallery()
	{
		OpenGallery();
		Run("press MediaGallery.StartMultiSelection", "press 250102120000_ARPhoto_THUMB.png:PhotoGalleryContent.GotClicked",
			"press VideoGalleryContent.GotClicked", "press MediaGallery.SaveImageToPhone");
		Assert.Equal("Saving", Popup);
		Run("wait 1");
		Assert.Equal("none", Popup);
		// The photo file holds JPEG bytes under a .png name; its copy IMG_0001.jpg must start with
		// the JPEG start-of-image marker FF D8, and VID_0001.mp4 must equal the source bytes.
		byte[] jpeg = File.ReadAllBytes(Path.Combine(DeviceGallery, "IMG_0001.jpg"));
		Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpeg.Take(2));
		Assert.Equal(File.ReadAllBytes(Item("250103120000_VIDEO.mp4")), File.ReadAllBytes(Path.Combine(DeviceGallery, "VID_0001.mp4")));

		// A save from the full-screen view of the other photo numbers on to IMG_0002.jpg; its
		// width of 70 is the one Photo wrote.
		Run("press MediaGallery.StopMultiSelection", "press 250101120000_ARPhoto_THUMB.png:PhotoGalleryContent.GotClicked", "wait 1",
			"press FullScreenView.SaveCurrentImageToPhone", "wait 1");
		Assert.Equal("none", Popup);
		Assert.Equal(70, Width(Path.Combine(DeviceGallery, "IMG_0002.jpg")));
	}

	[Fact]
	public void BatchSaveGoesOnAfterTheDeviceFailsSaves()
	{
		// Five photos, stamps 250101120000 to 250105120000, are all selected.
		Start(prefs: () => { for (int i = 1; i <= 5; i++) Photo("25010" + i + "120000"); });
		Run("press AppStartGUIController.GalleryBtnPressed", "wait 1", "press MediaGallery.StartMultiSelection");
		for (int i = 1; i <= 5; i++) Run("press 25010" + i + "120000_ARPhoto_THUMB.png:PhotoGalleryContent.GotClicked");
		// With four device saves failing the batch still carries on, and exactly one file,
		// IMG_0001.jpg, is expected; the finally resets the counter even if Run throws.
		AndroidPlugins.NativeShare.FailingSaves = 4;
		try { Run("press MediaGallery.SaveImageToPhone", "wait 2"); }
		finally { AndroidPlugins.NativeShare.FailingSaves = 0; }
		Assert.Equal(new[] { "IMG_0001.jpg" }, Directory.GetFiles(DeviceGallery).Select(Path.GetFileName));
	}

	[Fact]
	public void SaveOfAPhotoRemovedMeanwhileShowsSaveError()
	{
		OpenGallery();
		// The photo file is removed after the gallery has listed it, so its item and thumbnail
		// remain but the save has no source.
		File.Delete(Item("250102120000_ARPhoto.png"));
		Run("press MediaGallery.StartMultiSelection", "press 250102120000_ARPhoto_THUMB.png:PhotoGalleryContent.GotClicked",
			"press MediaGallery.SaveImageToPhone", "wait 1");
		Assert.Equal("SaveError", Popup);

		Run("press PopupGUIController.PressedClose", "press MediaGallery.StopMultiSelection",
			"press 250102120000_ARPhoto_THUMB.png:PhotoGalleryContent.GotClicked", "wait 1", "press FullScreenView.SaveCurrentImageToPhone", "wait 1");
		Assert.Equal("SaveError", Popup);
		// The device gallery may not exist at all; either way it must hold no files.
		Assert.False(Directory.Exists(DeviceGallery) && Directory.GetFiles(DeviceGallery).Length > 0);
	}

	[Fact]
	public void LeavingReturnsWhereTheGalleryCameFromOrToThePhotoScreen()
	{
		StartAR();
		// From ARPhoto, both PhotoBtnPressed and Back lead back to ARPhoto, while a gallery
		// entered from AppStart goes back to AppStart.
		Run("press ARPhotoGUIController.GalleryBtnPressed", "wait 1", "press GalleryGUIController.PhotoBtnPressed", "wait 1");
		Assert.Equal(AppState.ARPhoto, State);
		Run("press ARPhotoGUIController.GalleryBtnPressed", "wait 1", "press GalleryGUIController.BackBtnPressed", "wait 1");
		Assert.Equal(AppState.ARPhoto, State);
		Run("press ARPhotoGUIController.PressedHomeButton", "wait 1", "press AppStartGUIController.GalleryBtnPressed", "wait 1",
			"press GalleryGUIController.BackBtnPressed", "wait 1");
		Assert.Equal(AppState.AppStart, State);
	}
}
