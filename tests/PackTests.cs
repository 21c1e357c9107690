/*
 * Drives one downloadable AR pack through its life in the app: download, install, cancel and
 * restart, reachability and space checks, deletion from Settings, and loading when its poster is
 * tracked. Each test opens the pack's layout with StartSanta, then sends scripted commands through
 * Run and polls with WaitFor. The properties look up the controller, view, status and loader again
 * on every read, so each assert and WaitFor lambda sees the current state. Setting
 * App.Server.Delay holds a transfer open long enough to see its in-progress states.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class PackTests : AppTest
{
	/// <summary>
	/// The same URL keys both the download status and the install path. By the rule tested below,
	/// its file lands as "santa" under persistentDataPath.
	/// </summary>
	const string SantaUrl = "https://config.example/packs/santa.xz";
	/// <summary>
	/// Press-command prefix; a handler name such as PressedDownload is appended to it to form the
	/// full command.
	/// </summary>
	const string Pack = "DownloadSanta:ARAssetDownload.";

	PickCameraModeGUIController Pick { get { return Gui.pickCameraModeGUIController; } }
	DownloadView View { get { return Pick.DownloadSanta.view; } }
	NativeDownload.Status Status { get { return NativeDownload.GetStatus(SantaUrl); } }
	ARAssetLoader SantaLoader { get { return Player.Find<ARAssetLoader>("santa"); } }

	void StartSanta()
	{
		// Applies the SeenInstructions prefs at start, then opens the pick-camera screen that
		// holds the DownloadSanta panel.
		Start(prefs: SeenInstructions);
		Run("press AppStartGUIController.StartSantaBtnPressed");
	}

	[Fact]
	public void SantaLayoutDownloadsAndInstallsItsPackThenOffersScanNow()
	{
		StartSanta();
		Assert.True(Pick.DownloadSanta.gameObject.activeSelf);
		Assert.True(View.downloadButton.activeSelf);
		Assert.False(Pick.ScanNowButton.gameObject.activeSelf);
		int finished = 0;
		// Counts finish events. The count is checked after install and a one-frame wait, and must
		// be exactly 1.
		Pick.DownloadSanta.Evt_DownloadFinished += () => finished++;

		App.Server.Delay = 2000;
		Run("press " + Pack + "PressedDownload");
		Assert.True(WaitFor(() => View.progressHolder.activeSelf));
		Assert.True(Status == NativeDownload.Status.Queued || Status == NativeDownload.Status.Downloading);
		Assert.True(View.cancelButton.activeSelf);
		Assert.EndsWith("%", View.progressLabel.text);
		Assert.False(View.downloadButton.activeSelf);
		Assert.True(WaitFor(() => View.installButton.activeSelf));
		Assert.Equal(NativeDownload.Status.Downloaded, Status);
		Assert.False(View.progressHolder.activeSelf);

		Run("press " + Pack + "PressedInstall");
		// Install is complete only when the status reads Installed and the download panel is
		// hidden. The file at the install path then holds the served text.
		Assert.True(WaitFor(() => Status == NativeDownload.Status.Installed && !Pick.DownloadSanta.gameObject.activeSelf));
		Assert.Equal("santa", File.ReadAllText(NativeDownload.GetInstallPath(SantaUrl)));
		Assert.True(Pick.ScanNowButton.gameObject.activeSelf);
		Assert.Equal("none", Popup);
		Run("wait 1");
		Assert.Equal(1, finished);

		// The layout keeps scan now once downloaded.
		Run("back", "wait 1", "press AppStartGUIController.StartSantaBtnPressed");
		// Once installed, reopening the layout leaves the download panel hidden.
		Assert.False(Pick.DownloadSanta.gameObject.activeSelf);
	}

	[Fact]
	public void ADownloadDeletedBeforeItsInstallCanBeDownloadedAgain()
	{
		StartSanta();
		Run("press " + Pack + "PressedDownload");
		Assert.True(WaitFor(() => View.installButton.activeSelf));
		// Deletes the downloads from Settings while the pack is Downloaded but not installed. The
		// status must then reset to None, and downloading must be offered again.
		Run("wait 1", "back", "wait 1", "press AppStartGUIController.SettingsBtnPressed", "wait 1", "press SettingsGUIController.PressedDeleteDownloads", "wait 1",
			"press SettingsGUIController.PressedClose", "wait 1", "press AppStartGUIController.StartSantaBtnPressed", "wait 1");
		Assert.Equal(NativeDownload.Status.None, Status);
		Assert.True(View.downloadButton.activeSelf);
		Run("press " + Pack + "PressedDownload");
		Assert.True(WaitFor(() => View.installButton.activeSelf));
		Assert.Equal(NativeDownload.Status.Downloaded, Status);
	}

	[Fact]
	public void CancelStopsOnlyATransferAndRestartStartsAgain()
	{
		StartSanta();
		App.Server.Delay = 2000;
		Run("press " + Pack + "PressedDownload");
		// Cancel is pressed only once the transfer is really Downloading, not while it is merely
		// queued.
		Assert.True(WaitFor(() => Status == NativeDownload.Status.Downloading && View.cancelButton.activeSelf));
		Run("press " + Pack + "PressedCancel");
		Assert.Equal(NativeDownload.Status.None, Status);
		Assert.True(View.restartButton.activeSelf);
		Assert.False(View.downloadButton.activeSelf || View.progressHolder.activeSelf);
		// The cancelled transfer does not come back when the server answers.
		System.Threading.Thread.Sleep(2200);
		Run("wait 1");
		Assert.Equal(NativeDownload.Status.None, Status);
		Assert.Equal("none", Popup);

		App.Server.Delay = 0;
		Run("press " + Pack + "PressedRestart");
		Assert.True(WaitFor(() => View.installButton.activeSelf));
		// Once downloaded, cancel is not offered.
		Assert.Contains("refused", Run("press " + Pack + "PressedCancel"));
		Assert.Equal(NativeDownload.Status.Downloaded, Status);
		Assert.True(View.installButton.activeSelf);
	}

	[Fact]
	public void StartDownloadChecksReachabilityThenSpace()
	{
		StartSanta();
		Run("network off");
		// Both failures are set at once. The first attempt must report no internet, which shows
		// reachability is checked before free space. The second attempt, with the network back,
		// must report memory full. Neither attempt may change the status.
		NativeDownloadPlugin.FreeSpace = 0;
		Run("press " + Pack + "PressedDownload", "wait 2");
		Assert.Equal("NoInternetError", Popup);
		Assert.Equal(NativeDownload.Status.None, Status);

		Run("press PopupGUIController.PressedClose", "wait 1", "network on");
		Run("press " + Pack + "PressedDownload", "wait 2");
		Assert.Equal("MemoryFullError", Popup);
		Assert.Equal(NativeDownload.Status.None, Status);
		Assert.True(View.downloadButton.activeSelf);
	}

	[Fact]
	public void ServerStoppedMidTransferShowsDownloadInterrupted()
	{
		StartSanta();
		// A 3000 ms delay keeps the transfer open. Stopping the server mid-transfer must show
		// DownloadInterrupted, reset the status to None and offer restart.
		App.Server.Delay = 3000;
		Run("press " + Pack + "PressedDownload");
		Assert.True(WaitFor(() => Status == NativeDownload.Status.Downloading));
		App.Server.Stop();
		Assert.True(WaitFor(() => Popup == "DownloadInterrupted"));
		Assert.Equal(NativeDownload.Status.None, Status);
		Assert.True(View.restartButton.activeSelf);
	}

	[Fact]
	public void InstallPathStripsXzAndWhatFollows()
	{
		Start();
		// The last ".xz" and everything after it are dropped: "a.xz.b.xz?v=2" becomes "a.xz.b",
		// and "pack.xz.part" becomes "pack". A URL with no ".xz" gives null.
		Assert.Equal(Path.Combine(Application.persistentDataPath, "pack.bundle"), NativeDownload.GetInstallPath("https://h/packs/pack.bundle.xz"));
		Assert.Equal(Path.Combine(Application.persistentDataPath, "a.xz.b"), NativeDownload.GetInstallPath("https://h/a.xz.b.xz?v=2"));
		Assert.Equal(Path.Combine(Application.streamingAssetsPath, "pack"), NativeDownload.GetInstallStreamingPath("https://h/pack.xz.part"));
		Assert.Null(NativeDownload.GetInstallPath("https://h/pack.zip"));
		Assert.Null(NativeDownload.GetInstallStreamingPath("pack.unity3d"));
	}

	[Fact]
	public void TrackingAnInstalledPacksPosterLoadsItAndLeavingUnloadsIt()
	{
		StartSanta();
		Install("DownloadSanta");
		ARAssetLoader loader = SantaLoader;
		Run("press PickCameraModeGUIController.PressedARButton", "wait 1", "track santa-poster");
		// While the pack is loaded, its prefab is parented under the loader and drives the
		// character's animation. The loader's own AnimatorController is removed, and its audio and
		// particle controllers point at the prefab's holders.
		Assert.True(WaitFor(() => loader.IsLoaded()));
		GameObject prefab = loader.AssetTransform.gameObject;
		ARCharacter character = loader.GetComponent<ARCharacter>();
		Assert.Same(loader.transform, prefab.transform.parent);
		Assert.Same(prefab, character.animController.gameObject);
		Assert.Null(loader.GetComponent<AnimatorController>());
		Assert.Same(prefab.GetComponent<AudioHolder>(), loader.GetComponent<AudioController>().holder);
		Assert.Same(prefab.GetComponent<ParticleHolder>(), loader.GetComponent<ParticleController>().holder);
		Assert.NotNull(prefab.GetComponent<AudioHolder>());

		// Losing the poster and going home unloads the pack: the prefab is destroyed, the loader's
		// AnimatorController comes back, and the audio holder is cleared.
		Run("lose santa-poster", "press ARPhotoGUIController.PressedHomeButton", "wait 1");
		Assert.False(loader.IsLoaded());
		// Uses == rather than Assert.Null because Unity's overloaded equality reports a destroyed
		// object as null.
		Assert.True(prefab == null);
		Assert.NotNull(loader.GetComponent<AnimatorController>());
		Assert.Null(loader.GetComponent<AudioController>().holder);
	}

	[Fact]
	public void OnlyBundledOrInstalledPacksWithTheirFileAreOnDisk()
	{
		StartSanta();
		// The bundled santa-2016 pack counts as on disk; santa counts only while its installed
		// file exists. With that file deleted, tracking its poster must not load it.
		Assert.True(Player.Find<ARAssetLoader>("santa-2016").IsOnDisk());
		Assert.False(SantaLoader.IsOnDisk());
		Install("DownloadSanta");
		Assert.True(SantaLoader.IsOnDisk());
		File.Delete(NativeDownload.GetInstallPath(SantaUrl));
		Assert.False(SantaLoader.IsOnDisk());
		Run("press PickCameraModeGUIController.PressedARButton", "wait 1", "track santa-poster", "wait 1");
		Assert.False(SantaLoader.IsLoaded());
	}

	[Fact]
	public void DeleteDownloadsRemovesFilesAndStatesAndHidesTheButton()
	{
		StartSanta();
		Install("DownloadSanta");
		string extra = "https://config.example/packs/minifig-extra.xz";
		// The friends page of the minifig selector.
		Run("wait 1", "back", "wait 1", "press AppStartGUIController.StartBtnPressed", "wait 1", "press PickCameraModeGUIController.PressedARButton", "wait 1",
			"track minifig-poster", "wait 1", "anim FinishedPoseLoop", "wait 1", "drag ScrollView -2000", "wait 1", "press page-friends:ARAssetDownload.PressedDownload");
		Assert.True(WaitFor(() => NativeDownload.GetStatus(extra) == NativeDownload.Status.Downloaded));
		// Downloaded files are kept as .xz files in the downloads folder under Data.
		Assert.NotEmpty(Directory.GetFiles(Path.Combine(Data, "downloads"), "*.xz"));
		Run("press ARPhotoGUIController.PressedHomeButton", "wait 1", "press AppStartGUIController.SettingsBtnPressed", "wait 1");
		SettingsGUIController settings = Gui.settingsGUIController;
		Assert.True(settings.DeleteDownloadsButton.activeInHierarchy);

		Run("press SettingsGUIController.PressedDeleteDownloads", "wait 1");
		Assert.False(settings.DeleteDownloadsButton.activeSelf);
		Assert.Equal(NativeDownload.Status.None, Status);
		Assert.Equal(NativeDownload.Status.None, NativeDownload.GetStatus(extra));
		Assert.False(File.Exists(NativeDownload.GetInstallPath(SantaUrl)));
		Assert.Empty(Directory.GetFiles(Path.Combine(Data, "downloads"), "*.xz"));
		// Deleting also empties the state.txt file that records download states.
		Assert.Empty(File.ReadAllLines(Path.Combine(Data, "downloads", "state.txt")));
		// With nothing downloaded, Settings no longer shows it.
		Run("press SettingsGUIController.PressedClose", "wait 1", "press AppStartGUIController.SettingsBtnPressed", "wait 1");
		// The button stays hidden when Settings is reopened.
		Assert.False(settings.DeleteDownloadsButton.activeSelf);
	}
}
