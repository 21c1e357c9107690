// Stand-in for the Unity engine's WWW (UnityEngine): fetches a URL in the background. http(s) goes
// through HttpClient, with hosts rewritten through Engine.HostMap (https becomes http when mapped);
// file:// URLs (two, three or four slashes) and plain paths are read from disk. A coroutine that yields
// it waits until isDone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient();

		volatile bool done;
		byte[] data = new byte[0];
		Dictionary<string, string> headers = new Dictionary<string, string>();
		string failure;
		Texture2D decoded;
		AssetBundle bundle;

		/// <summary>Host side: the http(s) fetches not yet done.</summary>
		public static int Pending;

		public string url { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				Interlocked.Increment(ref Pending);
				Task.Run(() => Fetch(url));
			}
			else
			{
				ReadFile(FilePath(url));
			}
		}

		public override bool keepWaiting { get { return !done; } }
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0f; } }

		/// <summary>Null on success; the failure otherwise (an HTTP error status included).</summary>
		public string error { get { return done ? failure : null; } }
		public byte[] bytes { get { return done ? data : new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

		/// <summary>Header names upper-cased, as Unity gives them on Android.</summary>
		public Dictionary<string, string> responseHeaders { get { return done ? headers : new Dictionary<string, string>(); } }

		/// <summary>The downloaded image (an 8x8 blank texture when the bytes are no image).</summary>
		public Texture2D texture
		{
			get
			{
				if (decoded == null)
				{
					decoded = new Texture2D(8, 8, TextureFormat.RGBA32, false);
					decoded.LoadImage(bytes);
				}
				return decoded;
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (bundle == null && done && failure == null) bundle = AssetBundle.FromBytes(data);
				return bundle;
			}
		}

		public void Dispose() { }

		static string MapHost(string url)
		{
			var uri = new Uri(url);
			if (!Engine.HostMap.TryGetValue(uri.Host, out string mapped)) return url;
			return "http://" + mapped + uri.PathAndQuery;
		}

		/// <summary>"file://", "file:///" or "file:////" before an absolute path, or a plain path.</summary>
		static string FilePath(string url)
		{
			if (!url.StartsWith("file:", StringComparison.OrdinalIgnoreCase)) return url;
			string path = url.Substring(5).TrimStart('/');
			bool drive = path.Length > 1 && path[1] == ':';
			return drive ? path : "/" + path;
		}

		void ReadFile(string path)
		{
			try { data = File.ReadAllBytes(path); }
			catch (Exception) { failure = "Couldn't open file " + path; }
			done = true;
		}

		async Task Fetch(string target)
		{
			try
			{
				if (!Engine.InternetReachable) throw new HttpRequestException("Cannot resolve destination host");
				using (var response = await client.GetAsync(MapHost(target)))
				{
					var found = new Dictionary<string, string>();
					found["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (var h in response.Headers) found[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					foreach (var h in response.Content.Headers) found[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					data = await response.Content.ReadAsByteArrayAsync();
					headers = found;
					if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception ex)
			{
				failure = ex.Message;
			}
			done = true;
			Interlocked.Decrement(ref Pending);
		}
	}
}
