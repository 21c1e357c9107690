// Stand-ins for the device-OS Java classes and the app's small Java plugins that src reaches through
// AndroidJavaClass (UnityPlayer's activity, android.net.Uri, android.content.Intent, the native alert,
// locale and share plugins). They print what the device would show and keep files in a device-gallery folder.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace AndroidPlugins
{
	[AndroidJavaPlugin("com.unity3d.player.UnityPlayer")]
	public static class UnityPlayer
	{
		public static readonly Activity currentActivity = new Activity();
	}

	[AndroidJavaPlugin("android.app.Activity")]
	public class Activity
	{
		public Context getApplicationContext() { return new Context(); }

		public void setImmersiveMode() { }

		public void sendBroadcast(Intent intent) { Debug.Log("BROADCAST: " + intent.Action + " " + intent.Data); }
	}

	[AndroidJavaPlugin("android.content.Context")]
	public class Context
	{
		public string getPackageName() { return "com.cymenex.app"; }
	}

	[AndroidJavaPlugin("android.net.Uri")]
	public class Uri
	{
		readonly string text;

		Uri(string text) { this.text = text; }

		public static Uri parse(string text) { return new Uri(text); }

		public override string ToString() { return text; }
	}

	[AndroidJavaPlugin("android.content.Intent")]
	public class Intent
	{
		public Intent(string action, Uri data) { Action = action; Data = data; }

		public string Action { get; }
		public Uri Data { get; }
	}

	/// <summary>An alert with no button: once shown, the app stays behind it.</summary>
	[AndroidJavaPlugin("com.cymenex.alert.NativeAlert")]
	public static class NativeAlert
	{
		public static string LastAlert { get; private set; }
		public static bool Blocking { get { return LastAlert != null; } }

		internal static void Reset() { LastAlert = null; }

		public static void ShowInescapableAlert(Activity activity, string header, string message)
		{
			LastAlert = header + ": " + message;
			Debug.Log("ALERT: " + LastAlert);
		}
	}

	[AndroidJavaPlugin("com.cymenex.locale.NativeLocale")]
	public static class NativeLocale
	{
		/// <summary>The system locale, e.g. "en-US" (also when the culture is invariant).</summary>
		public static string GetLocale()
		{
			string name = CultureInfo.CurrentCulture.Name;
			return name.Length > 0 ? name : "en-US";
		}
	}

	[AndroidJavaPlugin("com.cymenex.NativeShare")]
	public static class NativeShare
	{
		static string GalleryFolder { get { return Path.Combine(Engine.DataFolder, "DeviceGallery"); } }

		/// <summary>Host side: the next that many saves fail (the device reports false).</summary>
		public static int FailingSaves;

		public static bool savePhoto(byte[] bytes)
		{
			if (FailingSaves > 0) { FailingSaves--; return false; }
			string path = NewGalleryPath("IMG_", ".jpg");
			File.WriteAllBytes(path, bytes);
			Debug.Log("Device gallery: saved photo " + path);
			return true;
		}

		/// <summary>Copies the video into the gallery; false when the file is missing.</summary>
		public static bool saveVideo(string path)
		{
			if (!File.Exists(path)) return false;
			if (FailingSaves > 0) { FailingSaves--; return false; }
			string target = NewGalleryPath("VID_", ".mp4");
			File.Copy(path, target);
			Debug.Log("Device gallery: saved video " + target);
			return true;
		}

		public static void sharePhoto(byte[] bytes, string caption)
		{
			Debug.Log("SHARE: photo of " + bytes.Length + " bytes, caption \"" + caption + "\"");
		}

		public static void playShutterSound() { Debug.Log("SHUTTER"); }

		/// <summary>The first free name, e.g. IMG_0001.jpg, IMG_0002.jpg ...</summary>
		internal static string NewGalleryPath(string prefix, string extension)
		{
			Directory.CreateDirectory(GalleryFolder);
			for (int i = 1; ; i++)
			{
				string path = Path.Combine(GalleryFolder, prefix + i.ToString("D4") + extension);
				if (!File.Exists(path)) return path;
			}
		}
	}
}
