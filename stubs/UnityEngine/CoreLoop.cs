// Stand-in for the Unity engine's player loop (UnityEngine): the frame loop that sends the lifecycle
// messages, coroutines and yield instructions, deferred destroys, Instantiate, and the static engine
// services that src/ reads (Time, Input, Screen, Application, PlayerPrefs, Debug, SystemInfo,
// Resources, TextAsset). `Engine` is the host's side: the player and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Component> pendingStart = new List<Component>();
		static readonly HashSet<Component> started = new HashSet<Component>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static string dataFolder;

		public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>();
		public static bool InternetReachable = true;
		public static bool QuitRequested;
		public static int ScreenWidth = 1536, ScreenHeight = 2048;
		public static event Action<string, LogType> Log = delegate { };
		internal static KeyCode? keyUp, keyUpNext;

		/// <summary>Root under which the Application folders, the PlayerPrefs file and the device gallery live.</summary>
		public static string DataFolder
		{
			get { return dataFolder ?? (dataFolder = Path.Combine(Path.GetTempPath(), "unity-player-data")); }
			set { dataFolder = value; PlayerPrefs.Unload(); }
		}

		/// <summary>The key is up during the next frame only, as Input.GetKeyUp reports it.</summary>
		public static void PressKeyUp(KeyCode key) { keyUpNext = key; }

		internal static void RaiseLog(string message, LogType type) { Log(message, type); }

		/// <summary>Destroys the whole scene and clears the engine's statics.</summary>
		public static void Reset()
		{
			foreach (var g in roots.ToArray()) DestroyNow(g);
			roots.Clear(); coroutines.Clear(); pendingStart.Clear(); started.Clear(); pendingDestroy.Clear();
			Time.time = Time.deltaTime = 0f; Time.frameCount = 0;
			keyUp = keyUpNext = null; QuitRequested = false;
			EngineParts.Reset();
			PlayerPrefs.Unload();
		}

		/// <summary>One frame: Start, Update, coroutines, LateUpdate, end of frame, destroys.</summary>
		public static void Tick(float dt)
		{
			// One Tick is one frame of the length the host passes. Unlike Unity's player loop, no
			// FixedUpdate or physics step runs.
			Time.deltaTime = dt;
			Time.time += dt;
			Time.frameCount++;
			keyUp = keyUpNext; keyUpNext = null;
			RunStarts();
			foreach (var c in Live()) if (started.Contains(c)) Message(c, "Update");
			RunStarts();
			ResumeCoroutines(false);
			foreach (var c in Live()) if (started.Contains(c)) Message(c, "LateUpdate");
			ResumeCoroutines(true);
			FlushDestroys();
		}

		static void RunStarts()
		{
			while (pendingStart.Count > 0)
			{
				var list = pendingStart.ToArray();
				pendingStart.Clear();
				foreach (var c in list)
				{
					if (c.destroyed || started.Contains(c)) continue;
					if (!((Behaviour)c).isActiveAndEnabled) { pendingStart.Add(c); continue; }
					started.Add(c);
					Message(c, "Start");
				}
				if (list.Length == pendingStart.Count) break;
			}
		}

		static List<Component> Live()
		{
			var list = new List<Component>();
			foreach (var g in roots.ToArray()) Walk(g, go =>
			{
				if (!go.activeInHierarchy) return false;
				foreach (var c in go.components) if (c is Behaviour b && b.enabled) list.Add(c);
				return true;
			});
			return list;
		}

		internal static IEnumerable<Component> ActiveComponents(Type type)
		{
			var list = new List<Component>();
			foreach (var g in roots.ToArray()) Walk(g, go =>
			{
				if (!go.activeInHierarchy) return false;
				foreach (var c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
				return true;
			});
			return list;
		}

		/// <summary>Visits g and its descendants depth first; visit returns false to skip a subtree.</summary>
		internal static void Walk(GameObject g, Func<GameObject, bool> visit)
		{
			if (!visit(g)) return;
			foreach (var t in g.transform.children.ToArray()) Walk(t.gameObject, visit);
		}

		// ---- messages ----

		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			var key = (type, name, args);
			if (methods.TryGetValue(key, out var found)) return found;
			for (var t = type; t != null && t != typeof(Component); t = t.BaseType)
			{
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethod) { found = m; break; }
				}
				if (found != null) break;
			}
			methods[key] = found;
			return found;
		}

		internal static bool Message(Component c, string name) { return Message(c, name, null, false); }

		/// <summary>Calls the named method if the component has one; exceptions are logged as Unity does.</summary>
		internal static bool Message(Component c, string name, object arg, bool withArg)
		{
			var m = withArg ? FindMethod(c.GetType(), name, 1) : null;
			var args = m != null ? new[] { arg } : null;
			m = m ?? FindMethod(c.GetType(), name, 0);
			if (m == null) return false;
			try
			{
				var result = m.Invoke(c, args);
				if (result is IEnumerator e && c is MonoBehaviour mb && (name == "Start" || withArg)) StartCoroutine(mb, e, null);
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
			return true;
		}

		/// <summary>Awake then OnEnable for a component whose object is active in the hierarchy.</summary>
		internal static void Wake(Component c)
		{
			if (c.destroyed) return;
			if (!c.awoken) { c.awoken = true; Message(c, "Awake"); }
			if (c.destroyed || !c.go.activeInHierarchy) return;
			if (c is Behaviour b && b.enabled) Message(c, "OnEnable");
			if (c is Behaviour && !started.Contains(c) && !pendingStart.Contains(c)) pendingStart.Add(c);
		}

		internal static void ActivationChanged(GameObject g, bool wasActive)
		{
			bool now = g.activeInHierarchy;
			if (now == wasActive) return;
			var list = new List<Component>();
			Walk(g, go =>
			{
				if (go != g && !go.isActive) return false;
				list.AddRange(go.components);
				return true;
			});
			foreach (var c in list)
			{
				if (now) Wake(c);
				else if (c.awoken)
				{
					if (c is Behaviour b && b.enabled) Message(c, "OnDisable");
					StopCoroutines(c, co => true);
				}
			}
		}

		internal static void AttachTransform(GameObject g, Transform t)
		{
			t.go = g;
			g.transform = t;
			g.components.Insert(0, t);
		}

		internal static void ReplaceTransform(GameObject g, Transform t)
		{
			var old = g.transform;
			t.localPosition = old.localPosition; t.localRotation = old.localRotation; t.localScale = old.localScale;
			t.parentTransform = old.parentTransform;
			if (old.parentTransform != null) old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = t;
			foreach (var child in old.children) { child.parentTransform = t; t.children.Add(child); }
			g.components.Remove(old);
			AttachTransform(g, t);
		}

		// ---- destroy ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (ReferenceEquals(obj, null)) return;
			pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void FlushDestroys()
		{
			var due = pendingDestroy.Where(p => p.Value <= Time.time).ToList();
			foreach (var p in due) { pendingDestroy.Remove(p); DestroyNow(p.Key); }
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (obj is GameObject g)
			{
				if (g.activeInHierarchy) { bool was = true; g.isActive = false; ActivationChanged(g, was); g.isActive = true; }
				var all = new List<GameObject>();
				Walk(g, x => { all.Add(x); return true; });
				foreach (var x in all)
					foreach (var c in x.components.ToArray()) { if (c.awoken) Message(c, "OnDestroy"); c.destroyed = true; StopCoroutines(c, co => true); }
				foreach (var x in all) x.destroyed = true;
				if (g.transform.parentTransform != null) g.transform.parentTransform.children.Remove(g.transform);
				else roots.Remove(g);
			}
			else if (obj is Component c)
			{
				if (c is Transform) { DestroyNow(c.go); return; }
				if (c.awoken && c.go.activeInHierarchy && c is Behaviour b && b.enabled) Message(c, "OnDisable");
				if (c.awoken) Message(c, "OnDestroy");
				StopCoroutines(c, co => true);
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		// ---- instantiate ----

		internal static Object Clone(Object original, Transform parent, Action<Transform> place)
		{
			if (original is Component comp && !(original is Transform))
			{
				var map = CloneTree(comp.go, parent, place);
				return map[comp];
			}
			if (original is GameObject || original is Transform)
			{
				var g = original as GameObject ?? ((Transform)original).go;
				var map = CloneTree(g, parent, place);
				return map[original];
			}
			var copy = original.ShallowCopy();
			ResetCopy(copy, original.name + "(Clone)");
			return copy;
		}

		static readonly FieldInfo idField = typeof(Object).GetField("id", BindingFlags.Instance | BindingFlags.NonPublic);
		static int cloneIds = int.MaxValue / 2;
		static void ResetCopy(Object copy, string name)
		{
			idField.SetValue(copy, ++cloneIds);
			copy.destroyed = false;
			if (!(copy is Component)) copy.name = name;
		}

		static Dictionary<Object, Object> CloneTree(GameObject source, Transform parent, Action<Transform> place)
		{
			var map = new Dictionary<Object, Object>();
			var rootCopy = CopyObject(source, map);
			rootCopy.name = source.name + "(Clone)";
			roots.Remove(rootCopy);
			if (parent != null)
			{
				rootCopy.transform.parentTransform = parent;
				parent.children.Add(rootCopy.transform);
			}
			else roots.Add(rootCopy);
			foreach (var pair in map.ToArray())
			{
				if (pair.Value is Component c && !(c is Transform)) Remap(c, typeof(Component), map);
			}
			place?.Invoke(rootCopy.transform);
			if (rootCopy.activeInHierarchy) ActivationChanged(rootCopy, false);
			return map;
		}

		static GameObject CopyObject(GameObject source, Dictionary<Object, Object> map)
		{
			var g = new GameObject(source.name);
			roots.Remove(g);
			g.isActive = source.isActive;
			g.tag = source.tag;
			g.layer = source.layer;
			var st = source.transform;
			var t = (Transform)Activator.CreateInstance(st.GetType());
			g.components.Clear();
			AttachTransform(g, t);
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			if (st is RectTransform srt) ((RectTransform)t).sizeDelta = srt.sizeDelta;
			map[source] = g;
			map[st] = t;
			foreach (var c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)c.ShallowCopy();
				ResetCopy(copy, null);
				copy.go = g;
				copy.awoken = false;
				g.components.Add(copy);
				map[c] = copy;
			}
			foreach (var child in st.children)
			{
				var cg = CopyObject(child.go, map);
				cg.transform.parentTransform = t;
				t.children.Add(cg.transform);
			}
			return g;
		}

		/// <summary>As Unity's serialisation: references into the clone are remapped, and [Serializable]
		/// objects, arrays, Lists and Dictionaries are copied, so the clone shares none of them with the original.</summary>
		static void Remap(object target, Type stop, Dictionary<Object, Object> map)
		{
			for (var type = target.GetType(); type != stop && type != typeof(Behaviour) && type != typeof(Component) && type != null; type = type.BaseType)
			{
				// Every reference field that is not readonly is remapped or copied, including
				// private fields without SerializeField. Unity's Instantiate carries over only
				// serialised fields.
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.FieldType.IsValueType && !f.IsInitOnly) f.SetValue(target, CopyValue(f.GetValue(target), map));
				}
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (value is Array arr && IsCopied(arr.GetType().GetElementType()))
			{
				var copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map), i);
				return copy;
			}
			var generic = value != null && value.GetType().IsGenericType ? value.GetType().GetGenericArguments() : null;
			if (value is IList list && generic != null && (IsCopied(generic[0]) || IsPlain(generic[0])))
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (var e in list) copy.Add(CopyValue(e, map));
				return copy;
			}
			if (value is IDictionary && generic != null && generic.All(IsPlain)) return Activator.CreateInstance(value.GetType(), value);
			if (value != null && IsSerializableClass(value.GetType()))
			{
				var copy = MemberwiseCloneOf(value);
				Remap(copy, typeof(object), map);
				return copy;
			}
			return value;
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsArray && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
				&& !(t.Namespace ?? "").StartsWith("System") && !typeof(Delegate).IsAssignableFrom(t);
		}
		static bool IsCopied(Type t) { return typeof(Object).IsAssignableFrom(t) || IsSerializableClass(t); }
		/// <summary>Entries a copied List or Dictionary shares with the original: values, strings, boxed values.</summary>
		static bool IsPlain(Type t) { return t.IsValueType || t == typeof(string) || t == typeof(object); }
		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static object MemberwiseCloneOf(object o) { return memberwiseClone.Invoke(o, null); }

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(Component owner, Func<Coroutine, bool> match)
		{
			foreach (var co in coroutines.ToArray())
				if (co.owner == (object)owner && match(co)) { co.done = true; coroutines.Remove(co); }
		}

		static void Step(Coroutine co)
		{
			object current;
			try
			{
				if (!co.routine.MoveNext()) { co.done = true; coroutines.Remove(co); return; }
				current = co.routine.Current;
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
				co.done = true; coroutines.Remove(co); return;
			}
			co.wait = current;
			co.frame = Time.frameCount;
			if (current is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
			else if (current is IEnumerator nested && !(current is CustomYieldInstruction)) co.wait = StartCoroutine(co.owner, nested, null);
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.done) continue;
				bool ready;
				if (co.wait is WaitForEndOfFrame) ready = endOfFrame;
				else if (endOfFrame) ready = false;
				else if (co.wait is WaitForSeconds) ready = Time.time >= co.resumeAt - 1e-5f;
				else if (co.wait is Coroutine inner) ready = inner.done;
				else if (co.wait is CustomYieldInstruction cy) ready = !cy.keepWaiting;
				else ready = Time.frameCount > co.frame;
				if (ready) Step(co);
			}
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal object wait;
		internal int frame;
		internal float resumeAt;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
		/// <summary>
		/// This follows the game time that Tick advances, not a clock, so it stands still between
		/// ticks. Unity gives real time since startup.
		/// </summary>
		public static float realtimeSinceStartup { get { return time; } }
		/// <summary>
		/// This never restarts here, as no level is ever loaded. Unity counts from the last level
		/// load.
		/// </summary>
		public static float timeSinceLevelLoad { get { return time; } }
	}

	/// <summary>
	/// Only five keys exist here. Unity's KeyCode lists every keyboard, mouse and joystick key.
	/// </summary>
	public enum KeyCode { None, Escape, Return, Space, Backspace }

	public static class Input
	{
		/// <summary>
		/// There is no device input. Only the key passed to Engine.PressKeyUp reads as up, and only
		/// during the next Tick.
		/// </summary>
		public static bool GetKeyUp(KeyCode key) { return Engine.keyUp == key; }
	}

	public static class Screen
	{
		/// <summary>
		/// This is the size the host sets on Engine, not the size of a real display or window.
		/// </summary>
		public static int width { get { return Engine.ScreenWidth; } }
		public static int height { get { return Engine.ScreenHeight; } }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		static readonly HashSet<string> made = new HashSet<string>();
		static string Folder(string name)
		{
			string path = Path.Combine(Engine.DataFolder, name);
			if (made.Add(path)) Directory.CreateDirectory(path);
			return path;
		}
		/// <summary>
		/// These are folders under Engine.DataFolder, created on first read, rather than the
		/// platform paths Unity gives.
		/// </summary>
		public static string persistentDataPath { get { return Folder("persistent"); } }
		public static string streamingAssetsPath { get { return Folder("streaming"); } }
		public static string temporaryCachePath { get { return Folder("cache"); } }
		/// <summary>
		/// The host sets this through Engine.InternetReachable. It never reports a carrier network.
		/// </summary>
		public static NetworkReachability internetReachability
		{
			get { return Engine.InternetReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}
		/// <summary>
		/// The process keeps running: this only sets a flag and logs a line, where Unity closes the
		/// player.
		/// </summary>
		public static void Quit() { Engine.QuitRequested = true; Debug.Log("Application.Quit"); }
	}

	/// <summary>Kept in a JSON file under the data folder (read on first use), written on every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> loaded;
		static string FilePath { get { return Path.Combine(Engine.DataFolder, "PlayerPrefs.json"); } }

		static Dictionary<string, JsonElement> values
		{
			get
			{
				return loaded ?? (loaded = File.Exists(FilePath)
					? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
					: new Dictionary<string, JsonElement>());
			}
		}

		/// <summary>Forgets the values read, so the next use reads the (new) data folder's file.</summary>
		internal static void Unload() { loaded = null; }
		static void Set(string key, object value)
		{
			values[key] = JsonSerializer.SerializeToElement(value);
			Save();
		}
		public static void Save()
		{
			Directory.CreateDirectory(Engine.DataFolder);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			return values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
		}
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			return values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
		}
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void DeleteKey(string key) { values.Remove(key); Save(); }
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		static void Write(string text, LogType type)
		{
			Console.WriteLine(text);
			Engine.RaiseLog(text, type);
		}
		public static void Log(object message) { Write(message == null ? "Null" : message.ToString(), LogType.Log); }
		public static void Log(object message, Object context) { Log(message); }
		/// <summary>
		/// Warnings and errors get a text prefix that Unity's console does not add, and the context
		/// argument is ignored.
		/// </summary>
		public static void LogWarning(object message) { Write("Warning: " + message, LogType.Warning); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Write("Error: " + message, LogType.Error); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Write("Exception: " + exception, LogType.Exception); }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// This is fixed at 2048 MB here. Unity reports the device's memory.
		/// </summary>
		public static int systemMemorySize { get { return 2048; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	/// <summary>Assets shipped with the main code: files under the build output's Resources folder.</summary>
	public static class Resources
	{
		/// <summary>
		/// This reads a loose file with one of four extensions and builds only a TextAsset or a
		/// Texture2D. Any other type gives null, whereas Unity loads any asset type from its built
		/// Resources.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			string baseName = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			foreach (var ext in new[] { ".json", ".txt", ".png", ".jpg" })
			{
				string file = baseName + ext;
				if (!File.Exists(file)) continue;
				if (typeof(T) == typeof(TextAsset)) return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
				if (typeof(T) == typeof(Texture2D))
				{
					var tex = new Texture2D(2, 2) { name = Path.GetFileName(path) };
					tex.LoadImage(File.ReadAllBytes(file));
					return (T)(Object)tex;
				}
			}
			return null;
		}
		/// <summary>
		/// This does nothing. Unity's version frees unused assets and returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}
}
