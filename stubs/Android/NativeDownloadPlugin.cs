// Stand-in for the Android download plugin "com.cymenex.download.NativeDownload" (Java, reached
// through AndroidJavaClass.CallStatic): downloads a URL over HTTP in the background into
// Engine.DataFolder/downloads, installs it by decompressing the .xz to the app's install path, and
// keeps each URL's status in Engine.DataFolder/downloads/state.txt so that it survives a restart.
// A transfer or install still running at a restart is resumed; one that fails vanishes (None).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using SharpCompress.Compressors.Xz;
using UnityEngine;

[AndroidJavaPlugin("com.cymenex.download.NativeDownload")]
public static class NativeDownloadPlugin
{
	// The values of NativeDownload.Status.
	const int None = 0, Queued = 1, Downloading = 2, Downloaded = 3, Installing = 4, Installed = 5;

	class Download
	{
		public string url;
		public int status;
		public float progress;
		public readonly CancellationTokenSource cancel = new CancellationTokenSource();
	}

	static readonly object sync = new object();
	static readonly HttpClient client = new HttpClient();
	static Dictionary<string, Download> downloads;
	static string loadedFolder;

	public static void startDownload(string url, string desc, string alert)
	{
		lock (sync)
		{
			if (State().ContainsKey(url))
				return;
			Download download = new Download { url = url, status = Queued };
			downloads[url] = download;
			Save();
			Transfer(download);
		}
	}

	public static void startInstall(string url)
	{
		lock (sync)
		{
			Download download;
			if (!State().TryGetValue(url, out download) || download.status != Downloaded)
				return;
			download.status = Installing;
			Save();
			Install(download);
		}
	}

	public static void cancelDownload(string url)
	{
		lock (sync)
		{
			Download download;
			if (State().TryGetValue(url, out download) && IsTransferring(download))
				Remove(download);
		}
	}

	/// <summary>
	/// Drops the download of url: its state, its downloaded file and its installed file.
	/// </summary>
	public static void deleteDownload(string url)
	{
		lock (sync)
		{
			Download download;
			if (State().TryGetValue(url, out download))
				Remove(download);
			string installed = InstallPath(url);
			if (installed != null)
				File.Delete(installed);
		}
	}

	/// <summary>
	/// Drops every transfer under way (the app calls it while the network is lost).
	/// </summary>
	public static void resetSession()
	{
		lock (sync)
		{
			foreach (Download download in new List<Download>(State().Values))
			{
				if (IsTransferring(download))
					Remove(download);
			}
		}
	}

	public static int getStatus(string url)
	{
		lock (sync)
		{
			Download download;
			return State().TryGetValue(url, out download) ? download.status : None;
		}
	}

	public static float getProgress(string url)
	{
		lock (sync)
		{
			Download download;
			return State().TryGetValue(url, out download) ? download.progress : 0f;
		}
	}

	/// <summary>Host side: true while a transfer or an install runs in the background (real time).</summary>
	public static bool Busy
	{
		get
		{
			lock (sync)
			{
				foreach (Download download in State().Values)
					if (IsTransferring(download) || download.status == Installing)
						return true;
				return false;
			}
		}
	}

	/// <summary>Host side: the free space the device reports, in bytes (null: the data folder's real free space).</summary>
	public static long? FreeSpace;

	public static bool isSpaceAvailable(int size)
	{
		Directory.CreateDirectory(Engine.DataFolder);
		return (FreeSpace ?? new DriveInfo(Path.GetFullPath(Engine.DataFolder)).AvailableFreeSpace) >= size;
	}

	static string Folder
	{
		get { return Path.Combine(Engine.DataFolder, "downloads"); }
	}

	/// <summary>
	/// The downloads of the current data folder, read from its state file the first time (and again
	/// when the data folder changes, dropping the old folder's transfers).
	/// </summary>
	static Dictionary<string, Download> State()
	{
		if (downloads != null && loadedFolder == Engine.DataFolder)
			return downloads;

		if (downloads != null)
		{
			foreach (Download old in downloads.Values)
				old.cancel.Cancel();
		}
		downloads = new Dictionary<string, Download>();
		loadedFolder = Engine.DataFolder;

		string stateFile = Path.Combine(Folder, "state.txt");
		if (!File.Exists(stateFile))
			return downloads;

		foreach (string line in File.ReadAllLines(stateFile))
		{
			string[] parts = line.Split('\t');
			Download download = new Download { url = parts[1], status = int.Parse(parts[0]) };
			downloads[download.url] = download;
			if (IsTransferring(download))
			{
				download.status = Queued;
				Transfer(download);
			}
			else if (download.status == Installing)
			{
				Install(download);
			}
			else
			{
				download.progress = 1f;
			}
		}
		return downloads;
	}

	static void Save()
	{
		Directory.CreateDirectory(Folder);
		List<string> lines = new List<string>();
		foreach (Download download in downloads.Values)
			lines.Add(download.status + "\t" + download.url);
		File.WriteAllLines(Path.Combine(Folder, "state.txt"), lines);
	}

	static bool IsTransferring(Download download)
	{
		return download.status == Queued || download.status == Downloading;
	}

	/// <summary>
	/// True while download is the one kept for its URL (false once it was removed); called under the lock.
	/// </summary>
	static bool IsCurrent(Download download)
	{
		Download current;
		return downloads != null && downloads.TryGetValue(download.url, out current) && current == download;
	}

	/// <summary>
	/// Changes a download that is still current; false once it was removed.
	/// </summary>
	static bool Set(Download download, int status, float progress)
	{
		lock (sync)
		{
			if (!IsCurrent(download))
				return false;
			bool changed = download.status != status;
			download.status = status;
			download.progress = progress;
			if (changed)
				Save();
			return true;
		}
	}

	/// <summary>
	/// Stops a download and forgets it (called under the lock).
	/// </summary>
	static void Remove(Download download)
	{
		download.cancel.Cancel();
		downloads.Remove(download.url);
		Save();
		File.Delete(DownloadPath(download.url));
	}

	static void Fail(Download download, Exception e)
	{
		lock (sync)
		{
			if (IsCurrent(download))
			{
				Console.WriteLine("NativeDownload: " + download.url + " failed: " + e.Message);
				Remove(download);
			}
		}
	}

	/// <summary>
	/// Starts the transfer in the background. The host comes from Engine.HostMap when mapped
	/// (https becomes http there).
	/// </summary>
	static void Transfer(Download download)
	{
		string file = DownloadPath(download.url);
		string source = download.url;
		Uri uri;
		string mapped;
		if (Uri.TryCreate(source, UriKind.Absolute, out uri) && Engine.HostMap.TryGetValue(uri.Host, out mapped))
			source = "http://" + mapped + uri.PathAndQuery;
		CancellationToken token = download.cancel.Token;

		Task.Run(async () =>
		{
			try
			{
				using (HttpResponseMessage response = await client.GetAsync(source, HttpCompletionOption.ResponseHeadersRead, token))
				{
					response.EnsureSuccessStatusCode();
					long total = response.Content.Headers.ContentLength ?? -1;
					if (!Set(download, Downloading, 0f))
						return;
					Directory.CreateDirectory(Folder);
					using (Stream input = await response.Content.ReadAsStreamAsync(token))
					using (FileStream output = File.Create(file))
					{
						byte[] buffer = new byte[81920];
						long done = 0;
						int read;
						while ((read = await input.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
						{
							output.Write(buffer, 0, read);
							done += read;
							if (total > 0 && !Set(download, Downloading, (float)done / total))
								return;
						}
						if (done < total)
							throw new IOException("the connection closed after " + done + " of " + total + " bytes");
					}
				}
				Set(download, Downloaded, 1f);
			}
			catch (Exception e)
			{
				Fail(download, e);
			}
		});
	}

	/// <summary>
	/// Decompresses the downloaded .xz in the background to the install path, then deletes it.
	/// </summary>
	static void Install(Download download)
	{
		string file = DownloadPath(download.url);
		string target = InstallPath(download.url);

		Task.Run(() =>
		{
			try
			{
				using (FileStream input = File.OpenRead(file))
				using (XZStream xz = new XZStream(input))
				using (FileStream output = File.Create(target))
					xz.CopyTo(output);
				File.Delete(file);
				Set(download, Installed, 1f);
			}
			catch (Exception e)
			{
				Fail(download, e);
			}
		});
	}

	static string DownloadPath(string url)
	{
		Uri uri;
		string name = Uri.TryCreate(url, UriKind.Absolute, out uri) ? Path.GetFileName(uri.AbsolutePath) : Path.GetFileName(url);
		return Path.Combine(Folder, name);
	}

	/// <summary>
	/// The rule of NativeDownload.GetInstallPath: the URL's file name up to its last ".xz", under
	/// persistentDataPath; null without ".xz".
	/// </summary>
	static string InstallPath(string url)
	{
		Match match = Regex.Match(Path.GetFileName(url), "(.*)\\.xz.*");
		return match.Success ? Path.Combine(Application.persistentDataPath, match.Groups[1].Value) : null;
	}
}
