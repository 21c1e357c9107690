/*
 * Thin wrappers over an Android Java download helper, keyed by URL, that queue, install, cancel or
 * delete downloads and query status, progress and free space. The two path helpers work locally,
 * stripping an .xz suffix from the URL's file name and rooting the result in the persistent-data
 * or streaming-assets folder.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.IO;

public static class NativeDownload
{
	private static readonly AndroidJavaClass JavaClass = new AndroidJavaClass("com.cymenex.download.NativeDownload");

	/// <summary>
	/// The int from getStatus is cast straight to this enum, so 0 maps to None and 5 to Installed;
	/// other ints cast without error but name no member.
	/// </summary>
	public enum Status
	{
		None,
		Queued,
		Downloading,
		Downloaded,
		Installing,
		Installed
	}

	public static void StartDownload(String url, String desc, String alert)
	{
		JavaClass.CallStatic("startDownload", url, desc, alert);
	}

	public static void StartInstall(String url)
	{
		JavaClass.CallStatic("startInstall", url);
	}

	public static void CancelDownload(string url)
	{
		JavaClass.CallStatic("cancelDownload", url);
	}

	public static void DeleteDownload(string url)
	{
		JavaClass.CallStatic("deleteDownload", url);
	}

	public static void ResetSession()
	{
		JavaClass.CallStatic("resetSession");
	}

	public static Status GetStatus(string url)
	{
		// A null or empty URL yields None without calling Java.
		if (!String.IsNullOrEmpty(url)) {
			return (Status)JavaClass.CallStatic<int>("getStatus", url);
		}
		return Status.None;
	}

	public static float GetProgress(string url)
	{
		return JavaClass.CallStatic<float>("getProgress", url);
	}

	public static bool IsSpaceAvailable(int size)
	{
		return JavaClass.CallStatic<bool>("isSpaceAvailable", size);
	}

	public static string GetInstallPath(string url)
	{
		String filename = Path.GetFileName(url);
		if (filename == null)
			return null;
		
		// The greedy group keeps everything before the last ".xz": "maps.xz" gives "maps",
		// "a.xz.b.xz" gives "a.xz.b"; a name with no ".xz" returns null.
		Regex regex = new Regex("(.*)\\.xz.*");
		Match match = regex.Match (filename);

		if (!match.Success || match.Groups.Count < 2)
			return null;
		
		string file = match.Groups [1].Value;
		return Path.Combine (Application.persistentDataPath, file);
	}

	public static string GetInstallStreamingPath(string url)
	{
		String filename = Path.GetFileName(url);
		if (filename == null)
			return null;
		
		Regex regex = new Regex("(.*)\\.xz.*");
		Match match = regex.Match (filename);

		if (!match.Success || match.Groups.Count < 2)
			return null;
		
		string file = match.Groups [1].Value;
		return Path.Combine (Application.streamingAssetsPath, file);
	}
}
