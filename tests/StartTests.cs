/*
 * Boots the game through restarts with prepared player prefs, language and market version, then
 * checks the logo, story, daily check, notice, update prompt, sound setting, menu buttons, service
 * screens, back key and error reporting. Prefs such as LaunchFirst are set before Restart because
 * boot reads them, and a wait of about seven seconds covers the logo and loading up to the menu.
 * Day builds the date key the daily check reads.
 */
using System;
using System.Linq;
using System.Text;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	/// <summary>
	/// Keys are the local date as year.month.day, offset by the given days; −1 gives yesterday's
	/// key.
	/// </summary>
	static string Day(int daysFromToday) { return DateTime.Now.AddDays(daysFromToday).ToString("yyyy.MM.dd"); }

	[Fact]
	public void BootGoesThroughTheLogoToTheMenu()
	{
		// With LaunchFirst set, the story is skipped.
		PlayerPrefs.SetInt("LaunchFirst", 1);
		Host.Language = SystemLanguage.Korean;
		Restart();
		Wait(1f);
		Assert.Equal(StringData.Scene.Logo, Application.loadedLevelName);
		Assert.Equal("BGM_Logo", Find<AudioSource>().clip.name);
		Assert.False(PlayGamesPlatform.Instance.IsAuthenticated());
		// The language set on the host chooses the text table that GetText reads.
		Assert.Equal("레버를 당기세요!", XmlLoader.Instance.GetText(Strings.Jackpot_SubTitle));

		Wait(3f);
		// About three seconds into the logo, full-screen ads are requested, and by 6.5 seconds the
		// menu is up with only MainMenu on the stack.
		Assert.Contains("LoadFullScreenAds", InmobiManager.asked);
		Wait(2.5f);
		Assert.Equal(StringData.Scene.MainMenu, Application.loadedLevelName);
		Assert.Equal(new[] { GameState.MainMenu }, States);
	}

	[Fact]
	public void FirstLaunchPlaysTheStoryThenTheMenu()
	{
		// Without LaunchFirst, the story plays after the logo, then its second part, then the
		// menu; the second boot goes straight to the menu, so the first launch is recorded.
		Restart();
		Wait(6.5f);
		Assert.True(Shown("Story"));
		Assert.False(Shown("Main"));
		Wait(3f);
		Assert.True(Shown("Story2"));
		Wait(4f);
		Assert.True(Shown("Main"));
		Assert.False(Shown("Story"));

		Restart();
		Wait(6.5f);
		Assert.True(Shown("Main"));
	}

	[Fact]
	public void DailyCheckCountsTheStreakAndGivesAFreeSpin()
	{
		PlayerPrefs.SetInt("LaunchFirst", 1);
		Restart();
		Wait(7f);
		// A first daily check shows day 1 and grants one free spin, whose mark blinks, changing
		// state within 0.9 seconds.
		Assert.True(Shown("DailyCheck"));
		Assert.True(Shown("Check1"));
		Assert.False(Shown("Check2"));
		Assert.Equal(1, UserData.FreeJackpotCount);

		bool blinked = Shown("JackpotFree");
		Wait(0.9f);
		Assert.NotEqual(blinked, Shown("JackpotFree"));

		Click("DailyCheck.ClickOK");
		Assert.False(Shown("DailyCheck"));
		Assert.True(Shown("Notice"));
		Click("MainMenuManager.ClickPopupOFF");
		Assert.False(Shown("Notice"));
	}

	/// <summary>
	/// Streak 3 checked yesterday shows day 4 with no rubies; streak 6 shows day 7 and gives 2
	/// rubies; without yesterday's check, the streak starts over at day 1.
	/// </summary>
	[Theory]
	[InlineData(true, 3, 4, 0)]
	[InlineData(true, 6, 7, 2)]
	[InlineData(false, 4, 1, 0)]
	public void DailyStreakFollowsYesterdaysCheck(bool checkedYesterday, int streak, int shownDay, int rubies)
	{
		PlayerPrefs.SetInt("LaunchFirst", 1);
		PlayerPrefs.SetInt("DailyCheck", streak);
		if (checkedYesterday) PlayerPrefs.SetInt(Day(-1), 1);
		Restart();
		Wait(7f);
		Assert.True(Shown("Check" + shownDay));
		Assert.False(Shown("Check" + (shownDay + 1)));
		Assert.Equal(rubies, UserData.Ruby);
		// The stored streak becomes the day shown, except that day 7 stores 0.
		Assert.Equal(shownDay == 7 ? 0 : shownDay, PlayerPrefs.GetInt("DailyCheck"));
	}

	[Fact]
	public void NoticeNotTodayIsKeptUntilTheNextDay()
	{
		StartAtMenu();
		Assert.False(Shown("Notice"));

		// Announce_01 at 0 shows the notice; Not Today stores 1, and the next boot hides it.
		PlayerPrefs.SetInt("Announce_01", 0);
		Restart();
		Wait(7f);
		Assert.True(Shown("Notice"));
		// With the default language, the notice uses its English texture.
		Assert.Equal("notice_eng", Find<UITexture>().mainTexture.name);
		Click("MainMenuManager.ClickNotToday");
		Click("MainMenuManager.ClickPopupOFF");
		Assert.Equal(1, PlayerPrefs.GetInt("Announce_01"));

		Restart();
		Wait(7f);
		Assert.False(Shown("Notice"));
	}

	[Fact]
	public void NewMarketVersionAsksForTheUpdate()
	{
		StartAtMenu();
		Assert.Equal("1.0", GameData.LocalVersion);
		Assert.False(Shown("NewVersion"));

		// A newer market version shows the update prompt with its animation; OK hides it, clears
		// isNewVersion and opens the store page.
		Host.MarketVersion = "1.1";
		Restart();
		for (int i = 0; i < 400 && !Shown("NewVersion"); i++) Host.Step();
		Assert.Equal("NewVersionAni", Obj("NewVersion").animation.playingClip);
		Wait(1f);
		Assert.True(Shown("NewVersion"));
		Click("Alarm.ClickOK");
		Assert.False(Shown("NewVersion"));
		Assert.False(GameData.isNewVersion);
		Assert.Contains("https://play.google.com/store/apps/details?id=com.Obnotix.GhostNightmare", Application.openedURLs);
	}

	[Fact]
	public void SoundChoiceMutesAndSurvivesARestart()
	{
		StartAtMenu();
		// Muting from the menu sets the volume to 0 and turns the toggle off, and both survive a
		// restart.
		Click("MainMenuManager.ClickSound");
		Assert.False(GameData.isSoundOn);
		Assert.Equal(0f, AudioListener.volume);
		Assert.False(Find<UIToggle>().value);

		Restart();
		Wait(7f);
		Assert.Equal(0f, AudioListener.volume);
		Assert.False(Find<UIToggle>().value);
	}

	[Fact]
	public void MenuButtonsReachReviewAnnounceSignInAndTheServiceScreens()
	{
		StartAtMenu();
		Assert.False(Shown("JackpotFree"));
		// The review button grants 5 rubies.
		Click("MainMenuManager.ClickReview");
		Assert.Equal(5, UserData.Ruby);
		Click("MainMenuManager.ClickAnnounce");
		Assert.Contains("https://www.facebook.com/ghostsnightmare", Application.openedURLs);

		Assert.True(Shown("SignInButton"));
		// Signing in hides the sign-in button, and the leaderboard and achievement screens open in
		// the order clicked.
		Click("MainMenuManager.GoogleSignIn");
		Assert.False(Shown("SignInButton"));
		Click("MainMenuManager.ClickLeaderBoard");
		Click("MainMenuManager.ClickAchievement");
		Assert.Equal(new[] { "Leaderboard", "Achievements" }, PlayGamesPlatform.Instance.screens);

		// Sign-in is restored on the next boot.
		Restart();
		Wait(1f);
		Assert.True(PlayGamesPlatform.Instance.IsAuthenticated());
		Assert.True(GamePlay.GameManager.isGoogleSigned);
	}

	/// <summary>A room another screen opened; connecting it leaves the listener's screen where it is.</summary>
	class OpenRoom : GooglePlayGames.BasicApi.Multiplayer.RealTimeMultiplayerListener
	{
		public void OnRoomSetupProgress(float percent) { }
		public void OnRoomConnected(bool success) { }
		public void OnLeftRoom() { }
		public void OnPeersConnected(string[] ids) { }
		public void OnPeersDisconnected(string[] ids) { }
		public void OnRealTimeMessageReceived(bool reliable, string senderId, byte[] data) { }
	}

	[Fact]
	public void ServiceScreensFromTheShopAndTheJackpot()
	{
		StartAtMenu();
		Click("MainMenuManager.ClickShop");
		Wait(1f);
		Click("ShopManager.ClickLeaderBoard");
		Click("ShopManager.ClickJackpot");
		Wait(1f);
		// A room is created and connected outside the jackpot, and opening achievements from the
		// jackpot must leave no room connected.
		PlayGamesPlatform.Instance.RealTime.CreateQuickGame(3, 3, 0, new OpenRoom());
		PlayGamesPlatform.Instance.RealTime.Connect();
		Click("JackpotManager.ClickAchievement");
		Assert.False(GooglePlay.Google.IsRoomConnected());
		Assert.Equal(new[] { "Leaderboard", "Achievements" }, PlayGamesPlatform.Instance.screens);
	}

	[Fact]
	public void BackKeyIsIgnoredInPlayAndWhileLoadingAndQuitsFromTheMenu()
	{
		StartAtMenu();
		Click("MainMenuManager.ClickSinglePlay");
		Wait(1f);
		// Escape during play leaves SinglePlay on top, and SetGameState then returns to the menu.
		Host.Key(KeyCode.Escape);
		Wait(0.1f);
		Assert.Equal(GameState.SinglePlay, States[0]);
		Click("WholeGameManager.SetGameState", "MainMenu");
		Wait(1f);

		// While a load is marked in progress, Escape does nothing; after SetLoadEnd, it asks the
		// application to quit.
		GamePlay.SceneManager.LoadScene(StringData.Scene.MainMenu, true);
		Wait(0.1f);
		Host.Key(KeyCode.Escape);
		Wait(0.1f);
		Assert.False(Application.quitRequested);

		GamePlay.SceneManager.SetLoadEnd();
		Wait(0.1f);
		Host.Key(KeyCode.Escape);
		Wait(0.1f);
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void LoggedErrorPostsTheSavedLogAndQuits()
	{
		StartAtMenu();
		// SendMsg posts its text as the request body.
		Find<ErrorReport>().SendMsg("hello");
		Wait(0.5f);
		Assert.Equal("hello", Encoding.UTF8.GetString(WWW.Posts[0].postData));
		Assert.False(Application.quitRequested);

		Debug.Log("before the fault");
		// A logged error posts the saved log, with earlier lines prefixed Log and ending on the
		// Error line, and then quits within 250 frames.
		Debug.LogError("the fault");
		for (int i = 0; i < 250 && !Application.quitRequested; i++) Host.Step();
		Assert.True(Application.quitRequested);
		WWW report = WWW.Posts.Last();
		string body = Encoding.UTF8.GetString(report.postData);
		Assert.Equal("http://reports.example/Mobile/GhostNightmare/test.php", report.url);
		Assert.Contains("Log : before the fault", body);
		Assert.EndsWith("Error : the fault\r\n\r\n", body);
	}

	[Fact]
	public void EyesBlinkAndTheReviewFollowsTheLanguage()
	{
		PlayerPrefs.SetInt("LaunchFirst", 1);
		PlayerPrefs.SetInt(Day(0), 1);
		Restart();
		// The language is changed after the restart but before the menu loads.
		Application.systemLanguage = SystemLanguage.Korean;
		Wait(7f);
		Assert.False(Shown("Review4") || Shown("Review5") || Shown("Review6"));
		Assert.Equal(UIWidget.Pivot.Left, Obj("Review2").GetComponent<UILabel>().pivot);

		bool closed = false;
		// Frames are stepped until any eye renderer turns off, which marks a blink, for at most
		// 100 frames.
		for (int i = 0; i < 100 && !closed; i++) { Host.Step(); closed = Find<BlinkEyes>().eyes.Any(e => !e.enabled); }
		Assert.True(closed);
	}
}
