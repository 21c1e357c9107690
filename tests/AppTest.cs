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

	/// <summary>Starts the app; prefs are PlayerPrefs written before the scene wakes.</summary>
	protected string Start(bool server = true, bool online = true, Action prefs = null)
	{
		App?.Dispose();
		App = new Player(new PlayerSettings { DataFolder = Data, StartServer = server, InternetReachable = online, Echo = false });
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

	protected AppState State { get { return MySingleton<MasterController>.instance.currentState; } }
	protected string Popup { get { return Player.OpenPopup(); } }

	public void Dispose()
	{
		App?.Dispose();
		Engine.Reset();
		try { Directory.Delete(Data, true); } catch (IOException) { }
	}
}
