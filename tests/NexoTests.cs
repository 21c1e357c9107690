// Nexo's pre-scan and power selector (select, download, countdown, photo, the camera's
// near plane), the two-part poster and TargetManager, and text recognition.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Vuforia;
using Xunit;

public class NexoTests : AppTest
{
	/// <summary>
	/// Nexo is typed as ARPhotoController, so the selector test casts it to NexoController to read
	/// NexoPowers.
	/// </summary>
	static NexoGUIController NexoGui { get { return Gui.nexoGuiController; } }
	static ARPhotoController Nexo { get { return Master.nexoController; } }

	SelectableNexoPower Page(string power)
	{
		// The true argument includes inactive pages; Single throws unless exactly one page has
		// that Name.
		return NexoGui.Scroller.GetComponentsInChildren<SelectableNexoPower>(true).Single(p => p.Name == power);
	}

	/// <summary>Nexo with the first-run instructions already seen, the shield in view.</summary>
	void EnterNexoAndTrackShield()
	{
		// SeenInstructions skips the first-run instructions, so the Nexo button leads straight to
		// AppState.Nexo, where tracking the shield opens the selector.
		Start(prefs: SeenInstructions);
		Run("press AppStartGUIController.StartNexoBtnPressed", "press NexoPreScanGUIController.PressedNexoButton", "wait 1", "track nexo-shield");
		Assert.Equal(AppState.Nexo, State);
	}

	[Fact]
	public void NearPlaneIsRestoredOnLeavingAfterTheFirstRunAndAfterAVisit()
	{
		Start();
		// The near plane is read before entering Nexo, so that it can be checked for an exact
		// return afterwards.
		float near = Camera.main.nearClipPlane;
		Run("press AppStartGUIController.StartNexoBtnPressed", "press NexoPreScanGUIController.PressedNexoButton", "wait 1");
		// The first visit shows the instructions: the camera is as before.
		Assert.Equal(AppState.Instructions, State);
		Assert.Equal(near, Camera.main.nearClipPlane);
		CloseFirstRunInstructions();
		Assert.Equal(AppState.Nexo, State);
		// Inside Nexo the near plane is 0.1.
		Assert.Equal(0.1f, Camera.main.nearClipPlane);
		Run("press NexoGUIController.PressedHomeButton", "wait 1");
		Assert.Equal(AppState.AppStart, State);
		Assert.Equal(near, Camera.main.nearClipPlane);
		// The depth entry is checked as well as nearClipPlane, so the projection matrix must
		// follow the restored near value, with far at 1000.
		Assert.Equal(-2f * 1000f * near / (1000f - near), Camera.main.projectionMatrix[2, 3], 3);

		// A second entry shows the pre-scan screen first, and Nexo is reached only when its button
		// is pressed.
		Run("press AppStartGUIController.StartNexoBtnPressed", "wait 1");
		Assert.Equal(AppState.NexoPreScan, State);
		Run("press NexoPreScanGUIController.PressedNexoButton", "wait 1");
		Assert.Equal(AppState.Nexo, State);
		// With n at 0.1, the check below works out to -2·1000·0.1/999.9 ≈ -0.20002, which equals
		// -0.2 at the three decimals compared.
		Assert.Equal(0.1f, Camera.main.nearClipPlane);
		// The depth row follows the near plane: -2fn/(f-n) with n 0.1, f 1000.
		Assert.Equal(-0.2f, Camera.main.projectionMatrix[2, 3], 3);
		// Leaving Nexo by back instead of home must restore the near plane in the same way.
		Run("back", "wait 1");
		Assert.NotEqual(AppState.Nexo, State);
		Assert.Equal(near, Camera.main.nearClipPlane);
	}

	[Fact]
	public void SelectorHoldsOnePagePerPowerThenDownloadAll()
	{
		EnterNexoAndTrackShield();
		NexoController nexo = (NexoController)Nexo;
		// Sorted by x, page i must sit at i × pageSize and hold the ARCharacter of NexoPowers[i],
		// with the pages in the same order as the powers.
		List<SelectableNexoPower> pages = NexoGui.Scroller.GetComponentsInChildren<SelectableNexoPower>(true).OrderBy(p => p.transform.localPosition.x).ToList();
		Assert.Equal(nexo.NexoPowers.Select(d => d.Name), pages.Select(p => p.Name));
		for (int i = 0; i < pages.Count; i++)
		{
			Assert.Equal(i * NexoGui.Scroller.pageSize, pages[i].transform.localPosition.x);
			Assert.Same(nexo.NexoPowers[i].PowerHolder.GetComponent<ARCharacter>(), pages[i].Holder);
		}
		// The download-all view sits one page past the last: with n pages it is at n × pageSize,
		// and xRange (-n × pageSize, 0) lets the scroller reach it.
		float end = pages.Count * NexoGui.Scroller.pageSize;
		Assert.True(NexoGui.DownloadAllView.gameObject.activeInHierarchy);
		Assert.Equal(end, NexoGui.DownloadAllView.transform.localPosition.x);
		Assert.Equal(new Vector2(-end, 0f), NexoGui.Scroller.xRange);

		// A power bundled with the app: downloaded, no download view or download; only the others
		// are in the download-all list.
		SelectableNexoPower bundled = pages.Single(p => p.Holder.loader.BundledWithApp);
		Assert.True(bundled.IsDownloaded);
		Assert.Null(bundled.DownloadView);
		Assert.Null(bundled.GetComponent<ARAssetDownload>());
		List<SelectableNexoPower> served = pages.Where(p => p != bundled).ToList();
		Assert.All(served, p => Assert.False(p.IsDownloaded));
		Assert.All(served, p => Assert.True(p.DownloadView.downloadButton.activeInHierarchy));
		// downloadables must equal the served pages' downloads, in page order.
		Assert.Equal(served.Select(p => p.GetComponent<ARAssetDownload>()), NexoGui.DownloadAllView.downloadables);
		Assert.True(NexoGui.DownloadAllView.downloadAllButton.activeInHierarchy);
	}

	[Fact]
	public void ShieldOpensTheSelectorAndADownloadedPowerCountsDownPlaysAndIsPhotographed()
	{
		Start(prefs: SeenInstructions);
		Run("press AppStartGUIController.StartNexoBtnPressed", "press NexoPreScanGUIController.PressedNexoButton", "wait 1");
		// ShowCharacterSelect turns true only once the shield is tracked.
		Assert.False(NexoGui.PowerSelectAnimator.GetBool("ShowCharacterSelect"));
		Run("track nexo-shield");
		Assert.True(NexoGui.PowerSelectAnimator.GetBool("ShowCharacterSelect"));

		// Three pages on: the power bundled with the app.
		Run("drag ScrollView -400", "wait 0.5", "drag ScrollView -400", "wait 0.5", "drag ScrollView -400", "wait 0.5");
		Assert.Equal(Page("Sword Tornado").transform, NexoGui.Scroller.selected);
		// Selecting makes the page's holder the selected character, hides the selector and gives
		// the holder an animController.
		Run("press NexoGUIController.SelectPower", "wait 1");
		ARCharacter power = Page("Sword Tornado").Holder;
		Assert.Same(power, Nexo.selectedCharacter);
		Assert.False(NexoGui.PowerSelectAnimator.GetBool("ShowCharacterSelect"));
		Assert.NotNull(power.animController);

		// StartPoses is still false right after play; 4 seconds later the countdown label reads 0
		// and StartPoses is set.
		Run("anim AnimEvent_StartedBeckon", "wait 1", "press NexoGUIController.PlayButtonPressed", "wait 1");
		Assert.False(power.animator.GetBool("StartPoses"));
		Run("wait 4");
		Assert.Equal("0", NexoGui.countdownTimer.GetComponent<UITimer>().label.text);
		Assert.True(power.animator.GetBool("StartPoses"));

		// The photo adds exactly two files: the _ARPhoto.png and its _ARPhoto_THUMB.png.
		Run("press NexoGUIController.TakePhoto", "wait 1");
		List<string> files = Player.GalleryFiles();
		Assert.Equal(2, files.Count);
		Assert.Single(files, f => f.EndsWith("_ARPhoto.png"));
		Assert.Single(files, f => f.EndsWith("_ARPhoto_THUMB.png"));
	}

	[Fact]
	public void SelectIsRefusedUntilThePowerIsDownloadedFromItsPage()
	{
		EnterNexoAndTrackShield();
		// Arrow Strike is the page selected on opening; it is not downloaded, so select is refused
		// and nothing is selected.
		SelectableNexoPower arrow = Page("Arrow Strike");
		Assert.Equal(arrow.transform, NexoGui.Scroller.selected);
		Assert.Contains("refused", Run("press NexoGUIController.SelectPower"));
		Assert.Null(Nexo.selectedCharacter);

		// The page's download button: Evt_ClickedDownload -> PowerDownloadButtonClicked.
		Run("press Power_Arrow Strike:SelectableNexoPower.PressedDownload");
		ARAssetDownload download = arrow.GetComponent<ARAssetDownload>();
		// WaitFor's result is asserted, so the test fails if the download never reaches
		// Downloaded.
		Assert.True(WaitFor(() => download.downloadStatus == NativeDownload.Status.Downloaded));
		Assert.True(arrow.DownloadView.installButton.activeInHierarchy);
		// Downloaded is not enough: the power counts once installed.
		Assert.Contains("refused", Run("press NexoGUIController.SelectPower"));

		Run("press Power_Arrow Strike:ARAssetDownload.PressedInstall");
		Assert.True(WaitFor(() => arrow.IsDownloaded));
		Run("wait 0.1");
		Assert.DoesNotContain("refused", Run("press NexoGUIController.SelectPower", "wait 1"));
		Assert.Same(arrow.Holder, Nexo.selectedCharacter);
		Assert.NotNull(arrow.Holder.animController);
		// Only the pressed page was fetched, so Hammer Slam is still not downloaded.
		Assert.False(Page("Hammer Slam").IsDownloaded);
	}

	[Fact]
	public void DownloadAllFetchesEveryPowerNotDownloaded()
	{
		EnterNexoAndTrackShield();
		// The list is read before the press; every listed download must reach Downloaded, after
		// which the download-all button hides and each page shows install.
		ARAssetDownload[] downloads = NexoGui.DownloadAllView.downloadables;
		Run("press DownloadAllView.PressedDownloadAll");
		Assert.True(WaitFor(() => downloads.All(d => d.downloadStatus == NativeDownload.Status.Downloaded)));
		Assert.False(NexoGui.DownloadAllView.downloadAllButton.activeInHierarchy);
		Assert.All(downloads, d => Assert.True(d.view.installButton.activeInHierarchy));
	}

	[Fact]
	public void TwoPartPosterIsReportedAsOneTargetWithItsContentUnderTheLastFound()
	{
		EnterNexoAndTrackShield();
		TrgMultiTrackableEventManager poster = Player.Find<TrgMultiTrackableEventManager>();
		Transform content = Player.Find<PsuedoChild>("nexo-poster-content").transform;
		List<string> events = new List<string>();
		// Found and lost events are recorded by target name, to check which names are reported and
		// how many times.
		MySingleton<TrgTrackableEventDispatcher>.instance.TrackingFound += t => events.Add("found " + t.name);
		MySingleton<TrgTrackableEventDispatcher>.instance.TrackingLost += t => events.Add("lost " + t.name);

		Run("track nexo-poster-a");
		// Finding the first part reports the whole poster as nexo-poster and parents the content
		// under that part's holder.
		Assert.Equal(new[] { "found nexo-poster" }, events);
		Assert.Same(poster.holderList[0], content.parent);
		Assert.True(poster.isTracking);
		// Finding the second part reports nothing new but moves the content under its own holder.
		Run("track nexo-poster-b");
		Assert.Equal(new[] { "found nexo-poster" }, events);
		Assert.Same(poster.holderList[1], content.parent);

		// Losing the earlier part reports nothing; losing the last one reports the poster lost.
		Run("lose nexo-poster-a");
		Assert.Single(events);
		Run("lose nexo-poster-b");
		Assert.Equal(new[] { "found nexo-poster", "lost nexo-poster" }, events);
		Assert.False(poster.isTracking);
		// After both parts are lost, the content stays under the last holder.
		Assert.Same(poster.holderList[1], content.parent);
	}

	[Fact]
	public void TargetManagerReportsShieldAndPosterTrackedTogether()
	{
		EnterNexoAndTrackShield();
		TargetManager targets = Player.Find<TargetManager>();
		// These count the manager's events; they are checked after each step below.
		int found = 0, lost = 0;
		targets.OnAllTargetsFound += () => found++;
		targets.OnAllTargetsLost += () => lost++;

		// Shield first, then the poster.
		Run("track nexo-poster-a");
		// The shield was tracked on entry, so finding the first poster part completes the pair and
		// counts once.
		Assert.Equal(1, found);
		// The second poster part does not count again while the pair is already found.
		Run("track nexo-poster-b");
		Assert.Equal(1, found);
		// Losing the shield breaks the pair, which counts one lost.
		Run("lose nexo-shield");
		Assert.Equal(1, lost);
		// Poster first, then the shield.
		Run("track nexo-shield");
		// found reaches 2 when the shield returns while the poster is still tracked.
		Assert.Equal(2, found);
	}

	[Fact]
	public void TextRecognitionLogsARecognisedPowerName()
	{
		Start();
		// The log from the word ORVIK holds VISA; lowercase orvik, another word and losing ORVIK
		// do not add it.
		Assert.Contains("VISA", Run("word ORVIK"));
		Assert.DoesNotContain("VISA", Run("word orvik", "word LEGO", "lose-word ORVIK"));
		// While isPlayingIntro is set, even ORVIK adds nothing to the log.
		Player.Find<TextEventHandler>().isPlayingIntro = true;
		Assert.DoesNotContain("VISA", Run("word ORVIK"));
	}
}
