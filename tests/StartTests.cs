using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void BootGoesThroughTheLogoToTheMenu()
	{
		PlayerPrefs.SetInt("LaunchFirst", 1);
		Restart();
		Application.systemLanguage = SystemLanguage.Korean;
		Wait(1f);
		Assert.Equal(StringData.Scene.Logo, Application.loadedLevelName);
		Assert.Equal("BGM_Logo", Find<AudioSource>().clip.name);
		Assert.False(PlayGamesPlatform.Instance.IsAuthenticated());
		Assert.Equal("레버를 당기세요!", XmlLoader.Instance.GetText(Strings.Jackpot_SubTitle));

		Wait(3f);
		Assert.Contains("LoadFullScreenAds", InmobiManager.asked);
		Wait(2.5f);
		Assert.Equal(StringData.Scene.MainMenu, Application.loadedLevelName);
		Assert.Equal(new[] { GameState.MainMenu }, States);
	}
}
