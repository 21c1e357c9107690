// The player's command line: reads the settings from the arguments and the environment, builds the
// scene and runs the commands of standard input (or of a file) until quit or the end of input.
//   dotnet run --project player -- [--data DIR] [--screen 1536x2048] [--no-server] [--offline] [--free-space BYTES] [--server-delay MS] [--host IP:PORT] [commands.txt]
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		PlayerSettings settings = PlayerSettings.FromEnvironment();
		string commandFile = null;
		try
		{
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					case "--data":
						settings.DataFolder = Next(args, ref i);
						break;
					case "--screen":
						settings.SetScreen(Next(args, ref i));
						break;
					case "--no-server":
						settings.StartServer = false;
						break;
					case "--offline":
						settings.InternetReachable = false;
						break;
					case "--free-space":
						settings.FreeSpace = long.Parse(Next(args, ref i));
						break;
					case "--server-delay":
						settings.ServerDelay = int.Parse(Next(args, ref i));
						break;
					case "--host":
						settings.HostAddress = Next(args, ref i);
						settings.StartServer = false;
						break;
					case "-h":
					case "--help":
						Console.WriteLine("usage: Player [--data DIR] [--screen WxH] [--no-server] [--offline] [--free-space BYTES] [--server-delay MS] [--host IP:PORT] [commands.txt]");
						Console.WriteLine("commands: press [object:]Class.Method [arg] | back | wait <s> | track <poster> | lose <poster> |");
						Console.WriteLine("          anim <event> [arg] | word <text> | lose-word <text> | network on|off |");
						Console.WriteLine("          drag <Class> <dx> | hold <Class> <s> | pause | resume | state | quit");
						return 0;
					default:
						if (args[i].StartsWith("--"))
							throw new ArgumentException("unknown option " + args[i]);
						commandFile = args[i];
						break;
				}
			}
		}
		catch (ArgumentException e)
		{
			Console.Error.WriteLine("error: " + e.Message);
			return 2;
		}

		using (Player player = new Player(settings))
		{
			player.Start();
			TextReader input = commandFile != null ? new StreamReader(commandFile) : Console.In;
			string line;
			while (!player.QuitRequested && (line = input.ReadLine()) != null)
			{
				player.Execute(line);
			}
			if (commandFile != null)
				input.Dispose();
		}
		return 0;
	}

	static string Next(string[] args, ref int i)
	{
		if (i + 1 >= args.Length)
			throw new ArgumentException(args[i] + " needs a value");
		return args[++i];
	}
}
