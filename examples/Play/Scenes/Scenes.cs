// The scene table: one builder per scene name, found by its [Scene] mark.
using System;
using System.Reflection;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method)]
public class SceneAttribute : Attribute
{
	public readonly string name;
	public SceneAttribute(string name) { this.name = name; }
}

public static partial class Scenes
{
	public static void Register()
	{
		foreach (MethodInfo m in typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		{
			SceneAttribute scene = m.GetCustomAttribute<SceneAttribute>();
			if (scene != null) Engine.RegisterScene(scene.name, (Action)m.CreateDelegate(typeof(Action)));
		}
	}

	/// <summary>The one UIToggle of a screen: its sound switch.</summary>
	static UIToggle SoundToggle(Transform parent)
	{
		return Build.Add<UIToggle>("SoundToggle", parent);
	}
}
