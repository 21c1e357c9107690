// The player: the host's part of the engine. It sets the engine stand-in up (data folder, screen,
// the content server and the host mapping, reachability), builds the scene, runs the frame loop at a
// fixed game-time step and turns typed commands into what a user or the device does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Vuforia;

/// <summary>What the player needs from its host: arguments, environment, or a test.</summary>
public sealed class PlayerSettings
{
	/// <summary>Root of persistentDataPath, streamingAssetsPath, temporaryCachePath, the PlayerPrefs file and the device gallery; null: the engine's default.</summary>
	public string DataFolder;
	public int ScreenWidth = 1536;
	public int ScreenHeight = 2048;
	/// <summary>Start the content server (stubs/ContentServer) on 127.0.0.1 and map the app's hosts to it.</summary>
	public bool StartServer = true;
	/// <summary>The folder the content server serves; null: stubs/ContentServer/www.</summary>
	public string ServerRoot;
	/// <summary>Where the app's hosts go when no server is started ("127.0.0.1:port"); null: a closed port (server down).</summary>
	public string HostAddress;
	/// <summary>Application.internetReachability.</summary>
	public bool InternetReachable = true;
	/// <summary>The device's free space in bytes (null: the data folder's real free space).</summary>
	public long? FreeSpace;
	/// <summary>Milliseconds the content server holds each file's body (a slow connection).</summary>
	public int ServerDelay;
	/// <summary>Frames run after each command (other than wait and state).</summary>
	public int FramesAfterCommand = 2;
	/// <summary>Also print what the commands print (Execute returns it in any case).</summary>
	public bool Echo = true;

	/// <summary>The hosts that the app's code names, all mapped to the content server.</summary>
	public static readonly string[] Hosts = { "config.example" };

	/// <summary>PLAYER_DATA, PLAYER_SCREEN (WxH), PLAYER_NO_SERVER=1, PLAYER_OFFLINE=1, PLAYER_HOST (ip:port).</summary>
	public static PlayerSettings FromEnvironment()
	{
		PlayerSettings s = new PlayerSettings();
		string data = Environment.GetEnvironmentVariable("PLAYER_DATA");
		if (!string.IsNullOrEmpty(data))
		{
			s.DataFolder = data;
		}
		string screen = Environment.GetEnvironmentVariable("PLAYER_SCREEN");
		if (!string.IsNullOrEmpty(screen))
		{
			s.SetScreen(screen);
		}
		if (Environment.GetEnvironmentVariable("PLAYER_NO_SERVER") == "1")
		{
			s.StartServer = false;
		}
		if (Environment.GetEnvironmentVariable("PLAYER_OFFLINE") == "1")
		{
			s.InternetReachable = false;
		}
		string host = Environment.GetEnvironmentVariable("PLAYER_HOST");
		if (!string.IsNullOrEmpty(host))
		{
			s.HostAddress = host;
			s.StartServer = false;
		}
		return s;
	}

	/// <summary>"1536x2048".</summary>
	public void SetScreen(string size)
	{
		string[] parts = size.ToLowerInvariant().Split('x');
		if (parts.Length != 2 || !int.TryParse(parts[0], out ScreenWidth) || !int.TryParse(parts[1], out ScreenHeight))
		{
			throw new ArgumentException("screen size must be WIDTHxHEIGHT, e.g. 1536x2048: " + size);
		}
	}
}

public class Player : IDisposable
{
	/// <summary>The fixed game-time step of one frame.</summary>
	public const float FrameStep = 1f / 30f;
	/// <summary>Frames of a drag's Updated phase.</summary>
	public const int DragSteps = 5;

	public PlayerSettings Settings { get; private set; }
	/// <summary>The content server, when the player started one.</summary>
	public ContentServer Server { get; private set; }
	/// <summary>Set by `quit` or by the app quitting (Application.Quit).</summary>
	public bool QuitRequested { get { return quit || Engine.QuitRequested; } }

	bool quit;
	bool paused;

	public Player(PlayerSettings settings = null)
	{
		Settings = settings ?? new PlayerSettings();
	}

	/// <summary>
	/// Clears the engine, applies the settings, starts the content server, builds the scene and runs
	/// the first frames (Start). Returns what was printed.
	/// </summary>
	public string Start()
	{
		return Capture(() =>
		{
			Engine.Reset();
			if (Settings.DataFolder != null)
			{
				Directory.CreateDirectory(Settings.DataFolder);
				Engine.DataFolder = Path.GetFullPath(Settings.DataFolder);
			}
			Engine.ScreenWidth = Settings.ScreenWidth;
			Engine.ScreenHeight = Settings.ScreenHeight;
			Engine.InternetReachable = Settings.InternetReachable;
			NativeDownloadPlugin.FreeSpace = Settings.FreeSpace;
			string address = Settings.HostAddress ?? "127.0.0.1:9";
			if (Settings.StartServer)
			{
				Server = new ContentServer(0, Settings.ServerRoot);
				Server.Delay = Settings.ServerDelay;
				Server.Start();
				address = Server.Address;
			}
			foreach (string host in PlayerSettings.Hosts)
			{
				Engine.HostMap[host] = address;
			}
			Scene.Build();
			RunFrames(Settings.FramesAfterCommand);
			Console.WriteLine(StatusLine());
		});
	}

	public void Dispose()
	{
		if (Server != null)
		{
			Server.Stop();
			Server = null;
		}
	}

	// ================================================================ frames

	public void RunFrames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Engine.Tick(FrameStep);
		}
	}

	/// <summary>Runs the frame loop for that much game time.</summary>
	public void Wait(float seconds)
	{
		// While a download, an install or a fetch runs in the background, the frames keep pace with real time.
		for (int i = Mathf.RoundToInt(seconds / FrameStep); i > 0; i--)
		{
			RunFrames(1);
			if (NativeDownloadPlugin.Busy || WWW.Pending > 0)
				System.Threading.Thread.Sleep((int)(FrameStep * 1000f));
		}
	}

	// ================================================================ commands

	/// <summary>Runs one command line; returns what it printed (the app's log lines included).</summary>
	public string Execute(string line)
	{
		return Capture(() =>
		{
			string text = (line ?? "").Trim();
			if (text.Length == 0 || text.StartsWith("#"))
			{
				return;
			}
			string[] words = text.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
			string command = words[0].ToLowerInvariant();
			string rest = words.Length > 1 ? words[1].Trim() : "";
			bool frames = true;
			try
			{
				if (command is "back" or "drag" or "hold")
				{
					RefuseBehindAlert();
				}
				switch (command)
				{
					case "press":
						Press(rest);
						break;
					case "back":
						Engine.PressKeyUp(KeyCode.Escape);
						RunFrames(1);
						break;
					case "wait":
						Wait(ParseFloat(rest, "wait <seconds>"));
						frames = false;
						break;
					case "track":
					case "lose":
						FindPoster(rest).SetTracked(command == "track");
						break;
					case "anim":
						Anim(rest);
						break;
					case "word":
						Find<TextRecoBehaviour>().ReportWordDetected(new WordResult(new Word(rest), new OrientedBoundingBox(Vector2.zero, Vector2.one)));
						break;
					case "lose-word":
						Find<TextRecoBehaviour>().ReportWordLost(new Word(rest));
						break;
					case "network":
						Engine.InternetReachable = rest != "off";
						break;
					case "drag":
						Drag(rest);
						break;
					case "hold":
						Hold(rest);
						break;
					case "pause":
					case "resume":
						SendPause(command == "pause");
						break;
					case "state":
						Console.WriteLine(StateReport());
						return;
					case "quit":
					case "exit":
						quit = true;
						Console.WriteLine("quit");
						return;
					default:
						throw new CommandException("unknown command '" + words[0] + "' (press, back, wait, track, lose, anim, word, lose-word, network, drag, hold, pause, resume, state, quit)");
				}
			}
			catch (CommandException e)
			{
				Console.WriteLine("error: " + e.Message);
				frames = false;
			}
			catch (Exception e)
			{
				Console.WriteLine("Exception: " + ((e as TargetInvocationException)?.InnerException ?? e));
			}
			if (frames)
			{
				RunFrames(Settings.FramesAfterCommand);
			}
			Console.WriteLine(StatusLine());
		});
	}

	public class CommandException : Exception
	{
		public CommandException(string message) : base(message) { }
	}

	/// <summary>
	/// press [object:]Class.Method [arg]: calls that public method of the scene's object of that
	/// class, the argument converted to the parameter's type.
	/// </summary>
	void Press(string rest)
	{
		// The object's name may hold spaces and dots, never ':'; class and method are plain names.
		Match match = Regex.Match(rest, @"^(?:(?<obj>[^:]+):)?(?<cls>\w+)\.(?<method>\w+)(?:\s+(?<arg>.*))?$");
		if (!match.Success)
		{
			throw new CommandException("usage: press [object:]Class.Method [arg], not '" + rest + "'");
		}
		string objectName = match.Groups["obj"].Success ? match.Groups["obj"].Value.Trim().Trim('"') : null;
		string className = match.Groups["cls"].Value;
		string methodName = match.Groups["method"].Value;
		string arg = match.Groups["arg"].Success && match.Groups["arg"].Value.Trim().Length > 0 ? match.Groups["arg"].Value.Trim() : null;

		Component component = FindComponent(className, objectName);
		MethodInfo method = FindMethod(component.GetType(), methodName, arg != null, true);
		if (method == null)
		{
			throw new CommandException(className + " has no public method " + methodName +
				(arg != null ? " taking one argument" : " callable without an argument"));
		}
		// The device's callbacks (native messages to these objects) are not taps.
		if (!(component is MasterController || component is AudioFocusCallback))
		{
			RefuseBehindAlert();
			RefuseHiddenTap(component, className);
			List<GameObject> buttons = SceneComponents(typeof(ClickHandler)).Cast<ClickHandler>().Where(h => h.target == component && h.method == method.Name).Select(h => h.gameObject).ToList();
			if (buttons.Count > 0 && !buttons.Any(b => b.activeInHierarchy && (b.GetComponent<UIButton>() == null || b.GetComponent<UIButton>().isEnabled)))
			{
				throw new CommandException("refused: the button of " + className + "." + methodName + " is hidden or disabled");
			}
		}
		object[] args = Arguments(method, arg);
		Console.WriteLine("> " + component.gameObject.name + ":" + component.GetType().Name + "." + method.Name + (arg != null ? "(" + arg + ")" : "()"));
		object result = method.Invoke(component, args);
		if (result is IEnumerator routine && component is MonoBehaviour behaviour)
		{
			behaviour.StartCoroutine(routine);
		}
	}

	static void RefuseBehindAlert()
	{
		if (AndroidPlugins.NativeAlert.Blocking)
		{
			throw new CommandException("refused: the app is behind the native alert (" + AndroidPlugins.NativeAlert.LastAlert + ")");
		}
	}

	/// <summary>A tap reaches only what shows (a screen's holder, another object itself), and only the popup while one is open.</summary>
	static void RefuseHiddenTap(Component component, string className)
	{
		GUIModuleBaseController screen = component as GUIModuleBaseController;
		if (screen != null && screen.holder != null ? !screen.holder.activeInHierarchy : !component.gameObject.activeInHierarchy)
		{
			throw new CommandException("refused: " + className + " is not showing");
		}
		if (OpenPopup() != "none" && component.GetComponentInParent<PopupGUIController>() == null)
		{
			throw new CommandException("refused: the " + OpenPopup() + " popup is open");
		}
	}

	/// <summary>anim &lt;event&gt; [arg]: the animation event, sent to the scripts beside the active character's animator.</summary>
	void Anim(string rest)
	{
		string[] parts = rest.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0)
		{
			throw new CommandException("usage: anim <event> [arg]");
		}
		string arg = parts.Length > 1 ? parts[1].Trim() : null;
		ARCharacter character = ActiveCharacter();
		if (character == null)
		{
			throw new CommandException("no active character (track a poster in an AR state first)");
		}
		if (character.loader != null && !character.loader.IsLoaded())
		{
			throw new CommandException("refused: " + character.name + "'s pack is not loaded (it has no animator to fire the event)");
		}
		GameObject animated = AnimatorObject(character);
		bool received = false;
		foreach (MonoBehaviour behaviour in animated.GetComponents<MonoBehaviour>())
		{
			MethodInfo method = FindMethod(behaviour.GetType(), parts[0], arg != null, false);
			if (method == null)
			{
				continue;
			}
			received = true;
			try
			{
				object result = method.Invoke(behaviour, Arguments(method, arg));
				if (result is IEnumerator routine)
				{
					behaviour.StartCoroutine(routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
		}
		if (!received)
		{
			throw new CommandException("no script on " + animated.name + " receives " + parts[0]);
		}
		Console.WriteLine("> anim " + parts[0] + " -> " + animated.name);
	}

	/// <summary>drag &lt;[object:]Class&gt; &lt;dx&gt;: a one-finger horizontal drag through the object's DragRecognizer.</summary>
	void Drag(string rest)
	{
		string[] parts = SplitLast(rest, "drag <[object:]Class> <dx>");
		float dx = ParseFloat(parts[1], "drag <[object:]Class> <dx>");
		Component component = FindComponent(parts[0]);
		if (!FingerGestures.SimulateDrag(component.gameObject, dx, DragSteps))
		{
			throw new CommandException(component.gameObject.name + " has no enabled, active DragRecognizer");
		}
		RunFrames(DragSteps + 2);
	}

	/// <summary>hold &lt;[object:]Class&gt; &lt;seconds&gt;: NGUI's OnPress(true), that long, then OnPress(false).</summary>
	void Hold(string rest)
	{
		string[] parts = SplitLast(rest, "hold <[object:]Class> <seconds>");
		float seconds = ParseFloat(parts[1], "hold <[object:]Class> <seconds>");
		Component component = FindComponent(parts[0]);
		RefuseHiddenTap(component, parts[0]);
		component.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		Wait(seconds);
		component.gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>The app goes to the background (true) or comes back: OnApplicationPause to every active script.</summary>
	public void SendPause(bool pause)
	{
		paused = pause;
		HashSet<GameObject> objects = new HashSet<GameObject>();
		foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
		{
			objects.Add(behaviour.gameObject);
		}
		foreach (GameObject go in objects)
		{
			go.SendMessage("OnApplicationPause", pause, SendMessageOptions.DontRequireReceiver);
		}
	}

	// ================================================================ lookups

	/// <summary>Every component of the scene (inactive objects included, prefabs excluded), active ones first.</summary>
	public static List<Component> SceneComponents(Type type)
	{
		List<Component> all = UnityEngine.Object.FindObjectsOfType(type).Cast<Component>().ToList();
		if (Scene.Root != null)
		{
			HashSet<Component> seen = new HashSet<Component>(all);
			all.AddRange(SceneUtil.Components(type, new[] { Scene.Root }).Where(seen.Add));
		}
		return all;
	}

	/// <summary>The scene's object of class T (the active one first).</summary>
	public static T Find<T>(string objectName = null) where T : Component
	{
		return (T)FindComponent(typeof(T).Name, objectName);
	}

	/// <summary>"[object:]Class" as the commands name an object.</summary>
	public static Component FindComponent(string spec)
	{
		int colon = spec.LastIndexOf(':');
		return FindComponent(spec.Substring(colon + 1), colon >= 0 ? spec.Substring(0, colon) : null);
	}

	/// <summary>
	/// The scene's object of the named class: with objectName, the one so named (exactly, then
	/// ignoring case, then under a parent so named, then containing it; a number picks by position). Otherwise the active one,
	/// a screen whose holder is showing before the others, the full-screen view's current image for
	/// FullScreenImage.
	/// </summary>
	public static Component FindComponent(string className, string objectName)
	{
		Type type = FindType(className);
		List<Component> candidates = SceneComponents(type);
		if (candidates.Count == 0)
		{
			throw new CommandException("no " + className + " in the scene");
		}
		if (objectName != null)
		{
			List<Component> named = candidates.Where(c => c.gameObject.name == objectName).ToList();
			if (named.Count == 0)
				named = candidates.Where(c => string.Equals(c.gameObject.name, objectName, StringComparison.OrdinalIgnoreCase)).ToList();
			if (named.Count == 0)
				named = candidates.Where(c => Ancestors(c.transform).Any(t => string.Equals(t.name, objectName, StringComparison.OrdinalIgnoreCase))).ToList();
			if (named.Count == 0)
				named = candidates.Where(c => c.gameObject.name.IndexOf(objectName, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
			if (named.Count == 0 && int.TryParse(objectName, out int index) && index >= 0 && index < candidates.Count)
				named = new List<Component> { candidates[index] };
			if (named.Count == 0)
			{
				throw new CommandException("no " + className + " named '" + objectName + "' (there are: " +
					string.Join(", ", candidates.Select(c => c.gameObject.name).Distinct()) + ")");
			}
			candidates = named;
		}
		if (type == typeof(FullScreenImage) && objectName == null)
		{
			FullScreenView view = candidates.Select(c => c.GetComponentInParent<FullScreenView>()).FirstOrDefault(v => v != null);
			if (view != null && view.currentImage != null)
			{
				return view.currentImage;
			}
		}
		return candidates.OrderBy(c => Rank(c)).First();
	}

	static IEnumerable<Transform> Ancestors(Transform t)
	{
		for (Transform p = t.parent; p != null; p = p.parent)
		{
			yield return p;
		}
	}

	static int Rank(Component c)
	{
		if (c is GUIModuleBaseController screen && screen.holder != null)
		{
			return screen.holder.activeInHierarchy ? 0 : c.gameObject.activeInHierarchy ? 1 : 2;
		}
		return c.gameObject.activeInHierarchy ? 0 : 2;
	}

	static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

	public static Type FindType(string className)
	{
		if (!types.TryGetValue(className, out Type type))
		{
			type = new[] { typeof(MasterController).Assembly, typeof(GameObject).Assembly }.SelectMany(a => a.GetTypes())
				.FirstOrDefault(t => t.Name == className && typeof(Component).IsAssignableFrom(t));
			if (type == null)
			{
				throw new CommandException("unknown class " + className);
			}
			types[className] = type;
		}
		return type;
	}

	/// <summary>A poster target by its trackable name or object name.</summary>
	public static TrackableBehaviour FindPoster(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			throw new CommandException("usage: track|lose <poster>");
		}
		List<TrackableBehaviour> posters = SceneComponents(typeof(TrackableBehaviour)).Cast<TrackableBehaviour>().ToList();
		TrackableBehaviour poster = posters.FirstOrDefault(p => string.Equals(p.TrackableName, name, StringComparison.OrdinalIgnoreCase))
			?? posters.FirstOrDefault(p => string.Equals(p.gameObject.name, name, StringComparison.OrdinalIgnoreCase));
		if (poster == null)
		{
			throw new CommandException("no poster '" + name + "' (posters: " + string.Join(", ", PosterNames()) + ")");
		}
		return poster;
	}

	public static IEnumerable<string> PosterNames()
	{
		return SceneComponents(typeof(TrackableBehaviour)).Cast<TrackableBehaviour>()
			.Select(p => string.IsNullOrEmpty(p.TrackableName) ? p.gameObject.name : p.TrackableName);
	}

	/// <summary>The AR section of the current state (minifig, make-a-wish or Nexo), else null.</summary>
	public static ARPhotoController CurrentSection()
	{
		MasterController master = MySingleton<MasterController>.instance;
		return master == null ? null : master.currentStateController as ARPhotoController;
	}

	/// <summary>The current section's selected character, else its active one.</summary>
	public static ARCharacter ActiveCharacter()
	{
		ARPhotoController section = CurrentSection();
		if (section == null)
		{
			return null;
		}
		if (section.selectedCharacter != null)
		{
			return section.selectedCharacter;
		}
		// Only a character on a tracked poster animates.
		return !section.isTracking || section.characters == null ? null : section.characters.FirstOrDefault(c => c != null && c.gameObject.activeInHierarchy);
	}

	/// <summary>The object holding the character's AnimatorController (the loaded pack's prefab once loaded).</summary>
	public static GameObject AnimatorObject(ARCharacter character)
	{
		if (character.animController != null)
		{
			return character.animController.gameObject;
		}
		AnimatorController controller = character.GetComponentInChildren<AnimatorController>(true);
		if (controller != null)
		{
			return controller.gameObject;
		}
		Animator animator = character.animator != null ? character.animator : character.GetComponentInChildren<Animator>(true);
		return animator != null ? animator.gameObject : character.gameObject;
	}

	/// <summary>
	/// The method of that name (public only, or any for animation events), preferring the one that
	/// takes the argument when there is one, else one callable without.
	/// </summary>
	static MethodInfo FindMethod(Type type, string name, bool hasArg, bool publicOnly)
	{
		BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | (publicOnly ? 0 : BindingFlags.NonPublic);
		List<MethodInfo> methods = new List<MethodInfo>();
		for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
		{
			methods.AddRange(t.GetMethods(flags | BindingFlags.DeclaredOnly).Where(m => m.Name == name && !m.IsGenericMethod));
		}
		Func<MethodInfo, int> required = m => m.GetParameters().Count(p => !p.IsOptional);
		Func<MethodInfo, int> count = m => m.GetParameters().Length;
		if (hasArg)
		{
			return methods.FirstOrDefault(m => count(m) >= 1 && required(m) <= 1) ?? methods.FirstOrDefault(m => count(m) == 0);
		}
		return methods.FirstOrDefault(m => required(m) == 0);
	}

	static object[] Arguments(MethodInfo method, string arg)
	{
		ParameterInfo[] parameters = method.GetParameters();
		object[] args = new object[parameters.Length];
		for (int i = 0; i < parameters.Length; i++)
		{
			if (i == 0 && arg != null)
			{
				args[i] = Convert(arg, parameters[i].ParameterType);
			}
			else
			{
				args[i] = parameters[i].IsOptional ? parameters[i].DefaultValue : null;
			}
		}
		return args;
	}

	/// <summary>A typed argument: text, number, bool or enum name.</summary>
	public static object Convert(string text, Type type)
	{
		try
		{
			if (type == typeof(string) || type == typeof(object))
				return text;
			if (type.IsEnum)
				return Enum.Parse(type, text, true);
			if (type == typeof(bool))
				return text == "1" || bool.Parse(text);
			return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}
		catch (Exception)
		{
			string hint = type.IsEnum ? " (" + string.Join(", ", Enum.GetNames(type)) + ")" : "";
			throw new CommandException("cannot read '" + text + "' as " + type.Name + hint);
		}
	}

	/// <summary>"object name:Class 12" -> { "object name:Class", "12" }.</summary>
	static string[] SplitLast(string text, string usage)
	{
		int space = text.TrimEnd().LastIndexOf(' ');
		if (space <= 0)
		{
			throw new CommandException("usage: " + usage);
		}
		return new[] { text.Substring(0, space).Trim().Trim('"'), text.Substring(space + 1).Trim() };
	}

	static float ParseFloat(string text, string usage)
	{
		if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
		{
			throw new CommandException("usage: " + usage);
		}
		return value;
	}

	// ================================================================ reports

	/// <summary>"state=&lt;AppState&gt; popup=&lt;PopupType or none&gt;", printed after each command.</summary>
	public static string StatusLine()
	{
		MasterController master = MySingleton<MasterController>.instance;
		if (master == null)
		{
			return "state=none popup=none";
		}
		return "state=" + master.currentState + " popup=" + OpenPopup();
	}

	/// <summary>The open popup's type name, or "none".</summary>
	public static string OpenPopup()
	{
		GUIController gui = MySingleton<GUIController>.instance;
		PopupGUIController popups = gui == null ? null : gui.popupGUIControler;
		return popups != null && popups.holder != null && popups.holder.activeInHierarchy ? popups.currentPopupType.ToString() : "none";
	}

	/// <summary>The screens whose holder is showing (by class name).</summary>
	public static List<string> ActiveScreens()
	{
		return SceneComponents(typeof(GUIModuleBaseController)).Cast<GUIModuleBaseController>()
			.Where(s => !(s is PopupGUIController) && s.holder != null && s.holder.activeInHierarchy)
			.Select(s => s.GetType().Name).ToList();
	}

	/// <summary>The file names in the gallery folder, sorted.</summary>
	public static List<string> GalleryFiles()
	{
		string folder = Path.Combine(Application.persistentDataPath, Scene.GalleryFolder);
		if (!Directory.Exists(folder))
		{
			return new List<string>();
		}
		return Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToList();
	}

	/// <summary>The `state` report: state, previous state, active screen, open popup, selected character, gallery files.</summary>
	public string StateReport()
	{
		MasterController master = MySingleton<MasterController>.instance;
		StringBuilder text = new StringBuilder();
		List<string> screens = ActiveScreens();
		ARCharacter character = ActiveCharacter();
		ARPhotoController section = CurrentSection();
		text.Append(StatusLine());
		text.Append(" previous=" + (master == null ? "none" : master.previousState.ToString()));
		text.Append(" screen=" + (screens.Count == 0 ? "none" : string.Join(",", screens)));
		text.Append(" character=" + (character == null ? "none" : character.gameObject.name));
		text.Append(paused ? " paused" : "");
		text.AppendLine();
		if (section != null)
		{
			text.AppendLine("section=" + section.gameObject.name + " tracking=" + section.isTracking +
				" selected=" + (section.selectedCharacter == null ? "none" : section.selectedCharacter.gameObject.name));
		}
		List<string> files = GalleryFiles();
		text.Append("gallery=" + files.Count + (files.Count > 0 ? " " + string.Join(" ", files) : ""));
		return text.ToString();
	}

	// ================================================================ output

	/// <summary>Runs action with Console output copied into the returned text (and still printed if Echo).</summary>
	string Capture(Action action)
	{
		TextWriter original = Console.Out;
		StringWriter captured = new StringWriter();
		TextWriter tee = TextWriter.Synchronized(new TeeWriter(Settings.Echo ? original : null, captured));
		Console.SetOut(tee);
		try
		{
			action();
		}
		finally
		{
			tee.Flush();
			Console.SetOut(original);
		}
		return captured.ToString();
	}

	sealed class TeeWriter : TextWriter
	{
		readonly TextWriter first;
		readonly TextWriter second;

		public TeeWriter(TextWriter first, TextWriter second)
		{
			this.first = first;
			this.second = second;
		}

		public override Encoding Encoding { get { return Encoding.UTF8; } }

		public override void Write(char value)
		{
			if (first != null) first.Write(value);
			second.Write(value);
		}

		public override void Write(string value)
		{
			if (first != null) first.Write(value);
			second.Write(value);
		}

		public override void WriteLine(string value)
		{
			if (first != null) first.WriteLine(value);
			second.WriteLine(value);
		}

		public override void Flush()
		{
			if (first != null) first.Flush();
		}
	}
}
