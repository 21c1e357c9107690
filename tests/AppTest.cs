// Test base: every test starts the player on a fresh data folder, as a user would start the app,
// and drives it with the player's commands.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class AppTest : IDisposable
{
	protected readonly string Data = Path.Combine(Path.GetTempPath(), "app-test-" + Guid.NewGuid().ToString("N"));
	protected Player App;

	/// <summary>All that was printed since the last Start.</summary>
	protected string Printed = "";

	/// <summary>Starts the app; prefs are PlayerPrefs written before the scene wakes; serverRoot: the folder the content server serves; screen: "WxH".</summary>
	protected string Start(bool server = true, Action prefs = null, string serverRoot = null, string screen = null)
	{
		App?.Dispose();
		App = new Player(new PlayerSettings { DataFolder = Data, StartServer = server, ServerRoot = serverRoot, Echo = false });
		if (screen != null) App.Settings.SetScreen(screen);
		if (prefs != null)
		{
			Engine.DataFolder = Data;
			prefs();
		}
		return Printed = App.Start();
	}

	/// <summary>Starts with the instructions seen and enters the AR photo screen from AppStart.</summary>
	protected void StartAR(Action prefs = null)
	{
		Start(prefs: () => { SeenInstructions(); prefs?.Invoke(); });
		Run("press AppStartGUIController.StartBtnPressed", "wait 1", "press PickCameraModeGUIController.PressedARButton", "wait 1");
	}

	protected static void SeenInstructions()
	{
		PlayerPrefs.SetInt("hasSeenARInstructionsBefore", 1);
		PlayerPrefs.SetInt("hasSeenNonARInstructionsBefore", 1);
	}

	/// <summary>Runs the commands in order and returns what they printed.</summary>
	protected string Run(params string[] lines)
	{
		string output = "";
		foreach (var line in lines) output += App.Execute(line);
		Printed += output;
		return output;
	}

	/// <summary>The character beckons, and the user taps play: the countdown starts and the pause button shows.</summary>
	protected void Play()
	{
		Run("anim StartedBeckon", "wait 0.3", "press ARPhotoGUIController.PlayButtonPressed");
	}

	/// <summary>The minifig poster tracked and its poses played, so that the photo button shows.</summary>
	protected void PlayPoses()
	{
		Run("track minifig-poster", "wait 1");
		Play();
		Run("wait 5");
	}

	/// <summary>A first visit's instructions: paged to the last page, where their close button shows, then closed.</summary>
	protected void CloseFirstRunInstructions()
	{
		while (Gui.instructionsGUIController.rightButton.activeInHierarchy) Run("press InstructionsGUIController.PressedRight", "wait 1");
		Run("press InstructionsGUIController.PressedCloseButton", "wait 1");
	}

	/// <summary>A user downloading the pack of the ARAssetDownload on that object once its link has come: download, then install.</summary>
	protected void Install(string owner)
	{
		ARAssetDownload download = Player.Find<ARAssetDownload>(owner);
		ARAssetLoader loader = download.loader;
		Assert.True(WaitFor(() => loader.GetAssetUrl().StartsWith("http")));
		Run("press " + owner + ":ARAssetDownload.PressedDownload");
		Assert.True(WaitFor(() => download.view.installButton.activeInHierarchy, 10));
		Run("press " + owner + ":ARAssetDownload.PressedInstall");
		Assert.True(WaitFor(() => NativeDownload.GetStatus(loader.GetAssetUrl()) == NativeDownload.Status.Installed, 10));
		// The pack's poll reports the finished download in a later frame.
		Run("wait 0.1");
	}

	/// <summary>Runs `wait 0.1` until the condition holds or that much real time passed (downloads run in real time).</summary>
	protected bool WaitFor(Func<bool> condition, float seconds = 5f)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		while (!condition() && DateTime.UtcNow < end)
		{
			Run("wait 0.1");
			System.Threading.Thread.Sleep(20);
		}
		return condition();
	}

	protected static GUIController Gui { get { return MySingleton<GUIController>.instance; } }
	protected static MasterController Master { get { return MySingleton<MasterController>.instance; } }
	protected static string GalleryFolder { get { return Path.Combine(Application.persistentDataPath, Scene.GalleryFolder); } }
	protected AppState State { get { return Master.currentState; } }
	protected string Popup { get { return Player.OpenPopup(); } }

	public void Dispose()
	{
		App?.Dispose();
		Engine.Reset();
		try { Directory.Delete(Data, true); } catch (IOException) { }
	}
}
