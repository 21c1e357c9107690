// Stand-in for the Unity engine's Java bridge (UnityEngine.AndroidJavaObject / AndroidJavaClass): no Java VM;
// calls are dispatched by reflection to C# classes marked [AndroidJavaPlugin("java.class.Name")] that stand in
// for the Java plugins. Unknown classes or members log a warning and give default values; nothing throws.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	/// <summary>Marks a C# class as the stand-in for the named Java class.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AndroidJavaPluginAttribute : Attribute
	{
		public AndroidJavaPluginAttribute(string className) { ClassName = className; }
		public string ClassName { get; }
	}

	public class AndroidJavaObject : IDisposable
	{
		static readonly Dictionary<string, Type> plugins = new Dictionary<string, Type>();
		static readonly ConcurrentDictionary<(Type, string, bool), MethodInfo[]> methods = new ConcurrentDictionary<(Type, string, bool), MethodInfo[]>();

		readonly string className;
		Type type;
		readonly object instance;

		/// <summary>Creates an instance of the class's stand-in with the constructor matching args.</summary>
		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			if (PluginType == null) return;
			args = args ?? new object[0];
			var ctor = Pick(type.GetConstructors(), args, out object[] converted);
			if (ctor == null)
			{
				Debug.LogWarning("AndroidJavaObject: " + className + " has no constructor for " + args.Length + " argument(s)");
				return;
			}
			try { instance = ((ConstructorInfo)ctor).Invoke(converted); }
			catch (TargetInvocationException ex) { Debug.LogWarning("AndroidJavaObject: new " + className + " failed: " + ex.InnerException.Message); }
		}

		/// <summary>A class (instance null) or a plugin object handed back to the caller.</summary>
		internal AndroidJavaObject(string className, Type type, object instance)
		{
			this.className = className;
			this.type = type;
			this.instance = instance;
		}

		Type PluginType
		{
			get
			{
				if (type == null && (type = FindPlugin(className)) == null)
					Debug.LogWarning("AndroidJavaObject: no stand-in for Java class " + className);
				return type;
			}
		}

		public void Call(string methodName, params object[] args) { Invoke(methodName, false, args); }

		public T Call<T>(string methodName, params object[] args) { return ToResult<T>(Invoke(methodName, false, args)); }

		public void CallStatic(string methodName, params object[] args) { Invoke(methodName, true, args); }

		public T CallStatic<T>(string methodName, params object[] args) { return ToResult<T>(Invoke(methodName, true, args)); }

		public T GetStatic<T>(string fieldName)
		{
			if (PluginType == null) return default(T);
			var field = type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
			if (field != null) return ToResult<T>(field.GetValue(null));
			var property = type.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Static);
			if (property != null) return ToResult<T>(property.GetValue(null));
			Debug.LogWarning("AndroidJavaObject: " + className + " has no static field " + fieldName);
			return default(T);
		}

		/// <summary>Nothing to release: there is no Java reference behind the object.</summary>
		public void Dispose() { }

		object Invoke(string methodName, bool isStatic, object[] args)
		{
			if (PluginType == null) return null;
			if (!isStatic && instance == null)
			{
				Debug.LogWarning("AndroidJavaObject: " + methodName + " called on " + className + " without an instance");
				return null;
			}
			args = args ?? new object[0];
			var candidates = methods.GetOrAdd((type, methodName, isStatic), key => Array.FindAll(
				key.Item1.GetMethods(BindingFlags.Public | (key.Item3 ? BindingFlags.Static : BindingFlags.Instance)), m => m.Name == key.Item2));
			var method = Pick(candidates, args, out object[] converted);
			if (method == null)
			{
				Debug.LogWarning("AndroidJavaObject: " + className + " has no " + (isStatic ? "static " : "") + "method " + methodName + " for " + args.Length + " argument(s)");
				return null;
			}
			try { return method.Invoke(isStatic ? null : instance, converted); }
			catch (TargetInvocationException ex) { ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); throw; }
		}

		/// <summary>The first candidate whose parameters the arguments convert to; null when none does.</summary>
		static MethodBase Pick(MethodBase[] candidates, object[] args, out object[] converted)
		{
			foreach (var candidate in candidates)
				if (TryConvertArgs(candidate.GetParameters(), args, out converted)) return candidate;
			converted = null;
			return null;
		}

		/// <summary>Java objects passed as arguments are unwrapped to their stand-in; numbers are widened or narrowed.</summary>
		static bool TryConvertArgs(ParameterInfo[] parameters, object[] args, out object[] converted)
		{
			converted = new object[args.Length];
			if (parameters.Length != args.Length) return false;
			for (int i = 0; i < args.Length; i++)
			{
				Type p = parameters[i].ParameterType;
				object a = args[i];
				if (a is AndroidJavaObject javaObject && !p.IsInstanceOfType(a)) a = javaObject.instance;
				if (a == null ? !p.IsValueType : p.IsInstanceOfType(a)) converted[i] = a;
				else if (p.IsPrimitive && a.GetType().IsPrimitive) converted[i] = Convert.ChangeType(a, p, CultureInfo.InvariantCulture);
				else return false;
			}
			return true;
		}

		static T ToResult<T>(object value)
		{
			if (value == null) return default(T);
			if (value is T same) return same;
			Type t = typeof(T);
			if (t == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(JavaName(value.GetType()), value.GetType(), value);
			try
			{
				if (t.IsEnum) return (T)Enum.ToObject(t, value);
				return (T)Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				Debug.LogWarning("AndroidJavaObject: cannot convert " + value.GetType().Name + " to " + t.Name);
				return default(T);
			}
		}

		static string JavaName(Type type)
		{
			var attribute = type.GetCustomAttribute<AndroidJavaPluginAttribute>();
			return attribute != null ? attribute.ClassName : type.FullName;
		}

		/// <summary>Looks the class up among every loaded assembly's marked types (again on a miss).</summary>
		static Type FindPlugin(string className)
		{
			lock (plugins)
			{
				Type found;
				if (plugins.TryGetValue(className, out found)) return found;
				foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = assembly.GetTypes(); }
					catch (ReflectionTypeLoadException ex) { types = ex.Types; }
					foreach (var t in types)
					{
						var attribute = t == null ? null : t.GetCustomAttribute<AndroidJavaPluginAttribute>();
						if (attribute != null) plugins[attribute.ClassName] = t;
					}
				}
				plugins.TryGetValue(className, out found);
				return found;
			}
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, (Type)null, null) { }
	}
}
