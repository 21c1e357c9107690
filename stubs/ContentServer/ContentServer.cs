// Stand-in for the app's remote content server (config file and downloadable packs): a small HTTP
// server on 127.0.0.1 serving the files of a folder (by default stubs/ContentServer/www/) with a
// Cache-Control max-age header. A path <locale>/go/18/2/android (the config URL of a locale) is
// served www/<locale>/config.json when there is one, else www/config.json; other paths map to files
// under the folder; anything else is 404.
// Point the app at it with Engine.HostMap["config.example"] = server.Address.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public class ContentServer
{
	/// <summary>The folder served.</summary>
	readonly string Root;
	/// <summary>The max-age, in seconds, sent in every file's Cache-Control header.</summary>
	const int MaxAge = 3600;
	/// <summary>Milliseconds the server waits between a file's headers and its body (slow transfers).</summary>
	public int Delay;
	/// <summary>"127.0.0.1:port", the value for Engine.HostMap.</summary>
	public string Address { get { return "127.0.0.1:" + port; } }

	/// <summary>The listening port; the free port chosen once started when 0 was given.</summary>
	int port;

	TcpListener listener;
	readonly List<TcpClient> clients = new List<TcpClient>();

	public ContentServer(int port = 0, string root = null)
	{
		this.port = port;
		Root = Path.TrimEndingDirectorySeparator(Path.GetFullPath(root ?? DefaultRoot()));
	}

	/// <summary>
	/// stubs/ContentServer/www/, found from the program's folder upwards.
	/// </summary>
	static string DefaultRoot()
	{
		for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
		{
			foreach (string candidate in new[] { "ContentServer/www", "stubs/ContentServer/www" })
			{
				string path = Path.Combine(dir.FullName, candidate);
				if (Directory.Exists(path))
					return path;
			}
		}
		throw new DirectoryNotFoundException("stubs/ContentServer/www not found from " + AppContext.BaseDirectory);
	}

	/// <summary>
	/// Listens on 127.0.0.1:port (the same port again after a Stop).
	/// </summary>
	public void Start()
	{
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		port = ((IPEndPoint)listener.LocalEndpoint).Port;
		TcpListener current = listener;
		Task.Run(() => AcceptLoop(current));
	}

	/// <summary>
	/// Stops listening and drops the connections being served (their transfers fail).
	/// </summary>
	public void Stop()
	{
		if (listener == null)
			return;
		listener.Stop();
		listener = null;
		lock (clients)
		{
			foreach (TcpClient client in clients)
				client.Close();
			clients.Clear();
		}
	}

	async Task AcceptLoop(TcpListener current)
	{
		while (true)
		{
			TcpClient client;
			try
			{
				client = await current.AcceptTcpClientAsync();
			}
			catch (Exception)
			{
				return;
			}
			lock (clients)
				clients.Add(client);
			_ = Task.Run(() => Serve(client));
		}
	}

	void Serve(TcpClient client)
	{
		try
		{
			using (client)
			{
				NetworkStream stream = client.GetStream();
				StreamReader reader = new StreamReader(stream, Encoding.ASCII);
				string[] request = (reader.ReadLine() ?? "").Split(' ');
				while (!string.IsNullOrEmpty(reader.ReadLine()))
				{
				}

				string file = request.Length > 1 ? FindFile(request[1]) : null;
				if (file == null)
				{
					WriteHead(stream, "404 Not Found", "text/plain", 0, "");
					return;
				}

				byte[] body = File.ReadAllBytes(file);
				string type = file.EndsWith(".json") ? "application/json" : "application/octet-stream";
				WriteHead(stream, "200 OK", type, body.Length, "Cache-Control: max-age=" + MaxAge + "\r\n");
				if (Delay > 0)
					Thread.Sleep(Delay);
				stream.Write(body, 0, body.Length);
			}
		}
		catch (Exception)
		{
		}
		finally
		{
			lock (clients)
				clients.Remove(client);
		}
	}

	string FindFile(string target)
	{
		string path = Uri.UnescapeDataString(target.Split('?')[0]);
		if (path.EndsWith("/go/18/2/android"))
		{
			string locale = path.TrimStart('/').Split('/')[0];
			path = File.Exists(Path.Combine(Root, locale, "config.json")) ? locale + "/config.json" : "config.json";
		}

		string file = Path.GetFullPath(Path.Combine(Root, path.TrimStart('/')));
		if (!file.StartsWith(Root + Path.DirectorySeparatorChar) || !File.Exists(file))
			return null;
		return file;
	}

	static void WriteHead(NetworkStream stream, string status, string type, int length, string extra)
	{
		string head = "HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + length +
			"\r\n" + extra + "Connection: close\r\n\r\n";
		byte[] bytes = Encoding.ASCII.GetBytes(head);
		stream.Write(bytes, 0, bytes.Length);
		stream.Flush();
	}
}
