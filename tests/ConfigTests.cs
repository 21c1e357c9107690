// Remote config: LegoConfigService with the content server, its PlayerPrefs cache, the
// kill-switch / minimum-version alert and the sunset popup.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ConfigTests : AppTest
{
	/// <summary>
	/// Every config fetch logs this prefix followed by a locale path such as
	/// en-us/go/18/2/android?format=json.
	/// </summary>
	const string Fetch = "Fetching config file [https://config.example/";
	/// <summary>
	/// The built-in Santa link; V2Santa is the link a served config puts in assetLinks.
	/// </summary>
	const string BuiltInSanta = "https://config.example/packs/santa.xz";
	const string V2Santa = "https://config.example/packs/v2/santa.xz";

	/// <summary>A config file; fields in single quotes, e.g. "'killSwitch':true".</summary>
	static string Config(string fields)
	{
		// Swaps single quotes for double ones and always appends the kill-switch and
		// minimum-version alert texts; for example "'killSwitch':true" becomes
		// {"configuration":{"killSwitch":true,"alerts":{…}}}.
		return ("{'configuration':{" + fields + (fields.Length > 0 ? "," : "") +
			"'alerts':{'killSwitch':{'header':'KS','text':'Gone'},'minimumVersion':{'header':'MV','text':'Update'}}}}").Replace('\'', '"');
	}

	/// <summary>A content-server folder with config.json, and da-dk/config.json when given.</summary>
	string Root(string config, string danish = null)
	{
		string root = Path.Combine(Data, "www");
		// The da-dk folder is created even when no Danish config is written.
		Directory.CreateDirectory(Path.Combine(root, "da-dk"));
		File.WriteAllText(Path.Combine(root, "config.json"), config);
		if (danish != null)
			File.WriteAllText(Path.Combine(root, "da-dk", "config.json"), danish);
		return root;
	}

	static void Cache(string config, DateTime expires, int version = 8)
	{
		PlayerPrefs.SetInt("ConfigVersion", version);
		PlayerPrefs.SetString("DownloadConfig", config);
		// The expiry is stored as the string of DateTime.ToBinary, and the version defaults to 8.
		PlayerPrefs.SetString("ExpirationDate", expires.ToBinary().ToString());
	}

	static bool Cached { get { return PlayerPrefs.GetString("DownloadConfig") != ""; } }
	static string SantaUrl { get { return Player.Find<ARAssetDownload>("DownloadSanta").loader.GetAssetUrl(); } }

	/// <summary>Starts on a valid cached config (server down) and returns the alert shown, or null.</summary>
	string AlertWith(string fields)
	{
		// With the server down, only the cached config can raise an alert, and an expiry one hour
		// away keeps it valid.
		Start(server: false, prefs: () => Cache(Config(fields), DateTime.UtcNow.AddHours(1)));
		return AndroidPlugins.NativeAlert.LastAlert;
	}

	[Fact]
	public void ConfigIsFetchedCachedAndUsedWithinMaxAge()
	{
		string root = Root(Config("'assetLinks':{'android-santa':'" + V2Santa + "'}"));
		Start(serverRoot: root);
		Assert.True(WaitFor(() => Cached));
		Assert.Contains(Fetch + "en-us/go/18/2/android?format=json]", Printed);
		Assert.Equal(V2Santa, SantaUrl);
		double maxAge = (DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("ExpirationDate"))) - DateTime.UtcNow).TotalSeconds;
		// The server's max-age puts the stored expiry about 3600 s ahead.
		Assert.InRange(maxAge, 3500, 3600);

		Start(serverRoot: root);
		Run("wait 1");
		// A second start within max-age reuses the cache and does not fetch.
		Assert.DoesNotContain(Fetch, Printed);
		Assert.Equal(V2Santa, SantaUrl);
	}

	[Fact]
	public void ServerDownKeepsTheBuiltInOrCachedConfig()
	{
		Start(server: false);
		Assert.True(WaitFor(() => Printed.Contains("Manifest download error")));
		Assert.Equal(BuiltInSanta, SantaUrl);
		Assert.False(Cached);
		Run("press AppStartGUIController.StartBtnPressed", "wait 1");
		// With no server and no cache the built-in link stays, nothing is cached, and the app
		// still moves past AppStart.
		Assert.Equal(AppState.PickCameraMode, State);

		Start(server: false, prefs: () => Cache(Config("'assetLinks':{'android-santa':'" + V2Santa + "'}"), DateTime.UtcNow.AddSeconds(-1)));
		Assert.True(WaitFor(() => Printed.Contains("Manifest download error")));
		// An expired cache triggers a fetch, and when that fails its links are still used.
		Assert.Contains(Fetch, Printed);
		Assert.Equal(V2Santa, SantaUrl);
	}

	[Fact]
	public void AMalformedExpiryDateFetchesAgain()
	{
		// An expiry that cannot be parsed counts as expired and triggers a fetch.
		Assert.Contains(Fetch, Start(server: false, prefs: () => { Cache(Config(""), DateTime.UtcNow.AddHours(1)); PlayerPrefs.SetString("ExpirationDate", "soon"); }));
	}

	[Fact]
	public void ConfigVersionBelow6DeletesDownloadsBelow8DropsTheCache()
	{
		Start();
		Run("press AppStartGUIController.StartSantaBtnPressed", "wait 1");
		Install("DownloadSanta");
		string pack = NativeDownload.GetInstallPath(BuiltInSanta);
		Assert.True(Cached && File.Exists(pack));

		// A stored version of 7 drops the cached config but keeps installed packs, and the version
		// is rewritten as 8.
		Assert.Contains(Fetch, Start(server: false, prefs: () => PlayerPrefs.SetInt("ConfigVersion", 7)));
		Assert.False(Cached);
		Assert.Equal(8, PlayerPrefs.GetInt("ConfigVersion"));
		Assert.Equal(NativeDownload.Status.Installed, NativeDownload.GetStatus(BuiltInSanta));

		// A version of 5 also removes the download's status and its installed file.
		Start(server: false, prefs: () => PlayerPrefs.SetInt("ConfigVersion", 5));
		Assert.Equal(NativeDownload.Status.None, NativeDownload.GetStatus(BuiltInSanta));
		Assert.False(File.Exists(pack));
		Assert.Equal(8, PlayerPrefs.GetInt("ConfigVersion"));
	}

	[Fact]
	public void KillSwitchShowsTheInescapableAlert()
	{
		Start(serverRoot: Root(Config("'killSwitch':true")));
		Assert.True(WaitFor(() => AndroidPlugins.NativeAlert.LastAlert != null));
		Assert.Equal("KS: Gone", AndroidPlugins.NativeAlert.LastAlert);
		// Under the kill switch, pressing Start is refused and the state stays at AppStart.
		Assert.Contains("refused", Run("press AppStartGUIController.StartBtnPressed"));
		Assert.Equal(AppState.AppStart, State);
	}

	[Fact]
	public void KillSwitchComesBeforeAMinimumVersionComparedNumberByNumber()
	{
		Assert.Equal("KS: Gone", AlertWith("'killSwitch':true,'minimumVersion':'1.9'"));
		// Against CurrentBundleVersion 1.8.1: shorter, longer, equal, empty.
		Assert.Equal("MV: Update", AlertWith("'minimumVersion':'1.9'"));
		Assert.NotNull(AlertWith("'minimumVersion':'1.10'"));
		Assert.Null(AlertWith("'killSwitch':false,'minimumVersion':'1.8'"));
		Assert.NotNull(AlertWith("'minimumVersion':'1.8.1.1'"));
		Assert.Null(AlertWith("'minimumVersion':'1.8.1.0'"));
		Assert.Null(AlertWith("'minimumVersion':'1.8.1'"));
		Assert.Null(AlertWith("'minimumVersion':''"));
	}

	[Fact]
	public void GetMaxAgeReadsCacheControl()
	{
		// The server always sends max-age (read through the test above); absent and malformed only here.
		Start(server: false);
		// GetMaxAge is private, so it is called through reflection with a header dictionary keyed
		// CACHE-CONTROL.
		MethodInfo method = typeof(LegoConfigService).GetMethod("GetMaxAge", BindingFlags.Instance | BindingFlags.NonPublic);
		Func<string, long> maxAge = value => (long)method.Invoke(Service<LegoConfigService>.I, new object[] {
			value == null ? new Dictionary<string, string>() : new Dictionary<string, string> { { "CACHE-CONTROL", value } } });
		Assert.Equal(120, maxAge("public, max-age=120"));
		Assert.Equal(0, maxAge(null));
		Assert.Equal(0, maxAge("no-cache"));
		// A missing header, a header without max-age, and a value too large for a long all yield
		// 0.
		Assert.Equal(0, maxAge("max-age=99999999999999999999"));
	}

	[Fact]
	public void SunsetPopupOpensEachTimeAppStartIsEntered()
	{
		string root = Root(Config("'sunsetMessage':true"));
		Start(serverRoot: root);
		Assert.True(WaitFor(() => Cached));
		Run("press AppStartGUIController.SettingsBtnPressed", "wait 1", "back", "wait 1");
		Assert.Equal(AppState.AppStart, State);
		Assert.Equal("SunsetMessage", Popup);
		// The popup reopens on every return to AppStart, even after it has been closed.
		Run("press PopupGUIController.PressedClose", "press AppStartGUIController.CatalogBtnPressed", "wait 1", "back", "wait 1");
		Assert.Equal(AppState.AppStart, State);
		Assert.Equal("SunsetMessage", Popup);

		Start(serverRoot: root);
		// A fresh start shows the popup again.
		Assert.Equal("SunsetMessage", Popup);
	}

	[Fact]
	public void AnotherLanguageReloadsTheConfigFromItsLocale()
	{
		string root = Root(Config(""), Config("'assetLinks':{'android-santa':'" + V2Santa + "'}"));
		Start(serverRoot: root);
		Assert.True(WaitFor(() => Cached));
		Assert.NotEqual(V2Santa, SantaUrl);
		Run("press AppStartGUIController.SettingsBtnPressed", "wait 1", "press SettingsGUIController.PressedLanguage", "wait 1",
			"press LanguageSelectGUIController.PressedDanish");
		Assert.True(WaitFor(() => SantaUrl == V2Santa));
		// Choosing Danish fetches again from the da-dk path and adopts the link found in that
		// config.
		Assert.Contains(Fetch + "da-dk/go/18/2/android?format=json]", Printed);
	}
}
