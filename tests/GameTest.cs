using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the host does, from a fresh world and fresh PlayerPrefs; Restart
/// starts it again on the same PlayerPrefs. A script exception fails the test.
/// </summary>
public abstract class GameTest : IDisposable
{
	readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefs);
		Engine.Reset();
	}

	public void Dispose()
	{
		File.Delete(prefs);
		Host.MarketVersion = "1.0";
		Host.Language = SystemLanguage.English;
		Assert.Empty(Engine.Exceptions);
	}

	protected static void Restart() { Host.Start(); }

	/// <summary>Started, with the launch story and today's daily check already behind.</summary>
	protected static void StartAtMenu()
	{
		PlayerPrefs.SetInt("LaunchFirst", 1);
		PlayerPrefs.SetInt(DateTime.Now.ToString("yyyy.MM.dd"), 1);
		PlayerPrefs.SetInt("Announce_01", 1);
		Host.Start();
		Host.Wait(7f);
	}

	/// <summary>From the menu: buys the item of that set and column in the shop (it is then worn) and goes back.</summary>
	protected static void BuyInTheShop(int set, int column)
	{
		UserData.Ruby = 100;
		Click("MainMenuManager.ClickShop");
		Wait(0.5f);
		Find<ShopManager>().itemInstances[set, column].SelectItem();
		Click("ShopManager.ClickBuyButton");
		Click("ShopManager.ClickBackButton");
		Wait(0.5f);
	}

	protected static void Wait(float seconds) { Host.Wait(seconds); }
	protected static void Click(string target, string argument = null) { Host.Click(target, argument); }
	protected static T Find<T>() where T : Component { return Engine.FindAll<T>().FirstOrDefault(); }
	protected static GameObject Obj(string name) { return Engine.Live().FirstOrDefault(go => go.name == name); }
	protected static bool Shown(string name) { GameObject go = Obj(name); return go != null && go.activeInHierarchy; }
	protected static GameState[] States { get { return GamePlay.GameManager.gameState.ToArray(); } }
}
