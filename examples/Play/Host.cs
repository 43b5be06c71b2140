// The host does Unity's part and no more: it registers the scene table, loads the boot scene, steps
// the frames, plays the Android plug-in's Java side, and turns the typed steps into input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using GooglePlayGames;
using UnityEngine;

public static class Host
{
	public const string Boot = "00_Boot";
	const string JavaClass = "com.obnotix.ghostnightmare.Manager";

	/// <summary>The version the market reports to AndroidManager (MARKET_VERSION, default 1.0).</summary>
	public static string MarketVersion = Environment.GetEnvironmentVariable("MARKET_VERSION") ?? "1.0";
	/// <summary>The phone's language (SYSTEM_LANGUAGE, default English).</summary>
	public static SystemLanguage Language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), Environment.GetEnvironmentVariable("SYSTEM_LANGUAGE") ?? "English");
	static int answeredThread, answeredVersion;

	/// <summary>A fresh world and service, the scene table registered, the boot scene loaded.</summary>
	public static void Start()
	{
		Engine.Reset();
		Application.systemLanguage = Language;
		PlayGamesPlatform.Reset();
		InmobiManager.asked.Clear();
		IAP.purchases.Clear();
		GameData.isNewVersion = false;
		answeredThread = answeredVersion = 0;
		Scenes.Register();
		Engine.LoadScene(Boot);
	}

	public static void Step()
	{
		Engine.Step();
		AnswerJava();
	}

	public static void Wait(float seconds)
	{
		int frames = (int)Math.Round(seconds / Time.deltaTime);
		for (int i = 0; i < frames && !Application.quitRequested; i++) Step();
	}

	/// <summary>The plug-in's Java side: the version thread has ended, and the market has MarketVersion.</summary>
	static void AnswerJava()
	{
		AndroidManager android = Engine.FindAll<AndroidManager>().FirstOrDefault();
		if (android == null) return;
		if (Count("IsEndedThread") > answeredThread) { answeredThread = Count("IsEndedThread"); android.SetEndedThreadResult("true"); }
		if (Count("GetVersion") > answeredVersion) { answeredVersion = Count("GetVersion"); android.SetVersion(MarketVersion); }
	}

	static int Count(string method)
	{
		int n;
		AndroidJavaClass.Calls.TryGetValue(JavaClass + "." + method, out n);
		return n;
	}

	/// <summary>A press on the object named JumpCollider, through its UIEventTrigger.</summary>
	public static void Tap()
	{
		EventDelegate.Execute(GameObject.Find("JumpCollider").GetComponent<UIEventTrigger>().onPress);
	}

	public static void Key(KeyCode key) { Input.PressKey(key); }

	/// <summary>
	/// What a button does: calls a public method on the live component, e.g. "MainMenuManager.ClickShop",
	/// or on the n-th shown one of its type as `show Type` numbers them, e.g. "ItemInfo#16.SelectItem".
	/// An exception it throws is logged as one thrown in a frame.
	/// </summary>
	public static object Click(string target, string argument = null)
	{
		string[] parts = target.Split('.');
		Component component = Live(parts[0]);
		if (component == null) throw new ArgumentException("no live " + parts[0]);
		MethodInfo method = component.GetType().GetMethods().FirstOrDefault(m => m.Name == parts[parts.Length - 1] && m.GetParameters().Length == (argument == null ? 0 : 1));
		if (method == null) throw new ArgumentException("no method " + target);
		object[] args = argument == null ? null : new object[] { Parse(argument, method.GetParameters()[0].ParameterType) };
		try { return method.Invoke(component, args); }
		catch (TargetInvocationException e) { Engine.Report(e.InnerException); return null; }
	}

	static Component Live(string name)
	{
		string[] parts = name.Split('#');
		if (parts.Length > 1) return Shown(parts[0]).ElementAtOrDefault(int.Parse(parts[1]));
		return Shown(name).FirstOrDefault() ?? Engine.FindAll<Component>().FirstOrDefault(c => c.GetType().Name == name);
	}

	static IEnumerable<Component> Shown(string typeName)
	{
		return Engine.FindAll<Component>().Where(c => c.GetType().Name == typeName && c.gameObject.activeInHierarchy);
	}

	static object Parse(string text, Type type)
	{
		if (type.IsEnum) return Enum.Parse(type, text);
		return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	/// <summary>Runs one typed step; returns what it prints.</summary>
	public static string Do(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return null;
		string arg = words.Length > 1 ? words[1] : null;
		switch (words[0])
		{
			case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); return null;
			case "tap": Tap(); return null;
			case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), arg)); return null;
			case "pause": Engine.ApplicationPause(true); return null;
			case "resume": Engine.ApplicationPause(false); return null;
			case "show": return arg == null ? Show() : ShowAll(arg);
			case "click":
				string[] call = (arg ?? "").Split(new[] { ' ' }, 2);
				try { Click(call[0], call.Length > 1 ? call[1] : null); }
				catch (Exception e) when (e is ArgumentException || e is FormatException) { break; }
				return null;
		}
		return "unknown step: " + line + "\n";
	}

	/// <summary>Each shown component of a type, numbered as a click names it, with the shown labels and sprites under it.</summary>
	static string ShowAll(string typeName)
	{
		StringBuilder sb = new StringBuilder();
		int n = 0;
		foreach (Component c in Shown(typeName))
			sb.AppendLine("#" + n++ + " " + c.name + ": " + string.Join(" | ", c.GetComponentsInChildren<UIWidget>()
				.Select(w => w is UILabel ? ((UILabel)w).text : w is UISprite ? ((UISprite)w).spriteName : "").Where(t => t != "")));
		return sb.ToString();
	}

	/// <summary>The loaded scene, the state stack top first, the saved counts, and every active label and sprite.</summary>
	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("scene: " + Application.loadedLevelName);
		sb.AppendLine("states: " + string.Join(", ", GamePlay.GameManager.gameState));
		sb.AppendLine("Ruby: " + UserData.Ruby + "  free spins: " + UserData.FreeJackpotCount + "  HISCORE: " + PlayerPrefs.GetInt("HISCORE"));
		sb.AppendLine("labels: " + string.Join(" | ", Active<UILabel>().Where(l => l.text != "").Select(l => l.text)));
		sb.AppendLine("sprites: " + string.Join(", ", Active<UISprite>().Select(s => s.spriteName)
			.Concat(Active<tk2dSprite>().Where(s => s.renderer.enabled).Select(s => s.spriteName)).Where(n => !string.IsNullOrEmpty(n))));
		return sb.ToString();
	}

	public static IEnumerable<T> Active<T>() where T : Behaviour
	{
		return Engine.FindAll<T>().Where(c => c.enabled && c.gameObject.activeInHierarchy);
	}
}
