using UnityEngine;
using System;
using System.Reflection;

public static class CopyComponent
{
	/// <summary>
	/// Moves a component to another object: adds one of the same runtime type to "to", copies every
	/// field declared by the component's own classes (MonoBehaviour and the engine's below it are not
	/// copied), destroys the original and returns the copy. Null gives null.
	/// </summary>
	public static T Move<T>(T component, GameObject to) where T : Component
	{
		if (component == null)
		{
			return null;
		}

		Type type = component.GetType();
		Component copy = to.AddComponent(type);
		for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				field.SetValue(copy, field.GetValue(component));
			}
		}

		UnityEngine.Object.Destroy(component);
		return copy as T;
	}
}
