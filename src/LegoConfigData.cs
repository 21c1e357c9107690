/// <summary>
/// The "configuration" object of a config file. Every key is optional: killSwitch and
/// sunsetMessage default to false, minimumVersion to "" (no minimum), assetLinks maps
/// "android-" + AssetBundleId to a pack's URL, and alerts holds the killSwitch and minimumVersion
/// alerts as {header, text}.
/// </summary>
public class LegoConfigData
{
	public enum AlertType
	{
		KILLSWITCH,
		MINVERSION
	}

	public class AlertData
	{
		public string header = "";
		public string labelText = "";
	}

	public bool KillSwitch { get; private set; }
	public string MinimumVersion { get; private set; }
	public bool SunsetMessage { get; private set; }

	JSON assetLinks;
	JSON alerts;

	public LegoConfigData(JSON json)
	{
		this.KillSwitch = json.ToBoolean("killSwitch");
		this.MinimumVersion = json.ToString("minimumVersion") ?? "";
		this.SunsetMessage = json.ToBoolean("sunsetMessage");
		this.assetLinks = json.ToJSON("assetLinks");
		this.alerts = json.ToJSON("alerts");
	}

	/// <summary>
	/// The pack URL under key, or null when the config has none.
	/// </summary>
	public string GetAssetLink(string key)
	{
		return this.assetLinks.ToString(key);
	}

	/// <summary>
	/// Missing texts are empty strings.
	/// </summary>
	public AlertData GetAlertData(AlertType type)
	{
		JSON alert = this.alerts.ToJSON(type == AlertType.KILLSWITCH ? "killSwitch" : "minimumVersion");
		AlertData data = new AlertData();
		data.header = alert.ToString("header") ?? "";
		data.labelText = alert.ToString("text") ?? "";
		return data;
	}
}
