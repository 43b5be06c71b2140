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

	/// <summary>
	/// A ghost that Char_Info dresses, on go with its parts under parts: body and hands by ghost
	/// number (1 to 4, the names ChangeCharacter sets), costume sprites hidden until worn, the head's
	/// second piece, and the four tails with tail (0 blue, 1 yellow, 2 pink, 3 white) on.
	/// </summary>
	static Char_Info Character(GameObject go, Transform parts, int ghost, int tail)
	{
		Char_Info c = go.AddComponent<Char_Info>();
		c.o_body = Build.Tk("o_body", parts, ghost.ToString());
		Transform body = c.o_body.transform;
		c.o_hand1 = Build.Tk("o_hand1", body, ghost + "a2");
		c.o_hand2 = Build.Tk("o_hand2", body, ghost + "a");
		c.body = Build.Tk("body", body, "");
		c.head = Build.Tk("head", body, "");
		Build.Tk("head_02", c.head.transform, "", false);
		c.acce = Build.Tk("acce", body, "");
		c.acce2 = Build.Tk("acce2", c.acce.transform, "", false);
		// The second pieces of head and accessory are hidden by their object, as the game shows them.
		foreach (tk2dSprite costume in new[] { c.body, c.head, c.acce }) costume.renderer.enabled = false;
		ParticleSystem[] tails = Build.Array(4, t => Build.Add<ParticleSystem>(new[] { "tail_blue", "tail_yellow", "tail_pink", "tail_white" }[t], go.transform, t == tail));
		c.tail_blue = tails[0];
		c.tail_yellow = tails[1];
		c.tail_pink = tails[2];
		c.tail_white = tails[3];
		return c;
	}

	/// <summary>A screen's sound switch, the only UIToggle when its manager wakes and finds it.</summary>
	static UIToggle SoundToggle(Transform parent)
	{
		return Build.Add<UIToggle>("SoundToggle", parent);
	}
}
