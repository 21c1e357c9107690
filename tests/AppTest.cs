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

	/// <summary>Starts the app; prefs are PlayerPrefs written before the scene wakes; serverRoot: the folder the content server serves.</summary>
	protected string Start(bool server = true, bool online = true, Action prefs = null, string serverRoot = null)
	{
		App?.Dispose();
		App = new Player(new PlayerSettings { DataFolder = Data, StartServer = server, InternetReachable = online, ServerRoot = serverRoot, Echo = false });
		if (prefs != null)
		{
			Engine.DataFolder = Data;
			prefs();
		}
		return App.Start();
	}

	/// <summary>Runs the commands in order and returns what they printed.</summary>
	protected string Run(params string[] lines)
	{
		string output = "";
		foreach (var line in lines) output += App.Execute(line);
		return output;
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

	protected AppState State { get { return MySingleton<MasterController>.instance.currentState; } }
	protected string Popup { get { return Player.OpenPopup(); } }

	public void Dispose()
	{
		App?.Dispose();
		Engine.Reset();
		try { Directory.Delete(Data, true); } catch (IOException) { }
	}
}
