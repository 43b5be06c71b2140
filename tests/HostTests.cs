/*
 * Drives the game through typed host steps. A shop entry is bought by its listed number, and a
 * restart on the same PlayerPrefs keeps it bought. A handler that throws ends in a quit request
 * and a posted report.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class HostTests : GameTest
{
	[Fact]
	public void TypedStepsBuyTheNthShopEntryAndAClickedFaultIsReported()
	{
		StartAtMenu();
		UserData.Ruby = 100;
		Host.Do("click MainMenuManager.ClickShop");
		Host.Do("wait 1");
		Assert.Contains("#16 Item(Clone): 003_baseball_head | ruby_s | 55\n", Host.Do("show ItemInfo"));
		Host.Do("click ItemInfo#16.SelectItem");
		Host.Do("click ShopManager.ClickBuyButton");
		Restart();
		Host.Do("wait 7");
		Host.Do("click MainMenuManager.ClickShop");
		Host.Do("wait 1");
		// After the purchase the entry's listing drops its trailing columns and ends at the item
		// name.
		Assert.Contains("#16 Item(Clone): 003_baseball_head\n", Host.Do("show ItemInfo"));
		Assert.Equal("unknown step: click ShopManager.Nothing\n", Host.Do("click ShopManager.Nothing"));

		// With nothing selected the buy button's handler throws.
		Host.Do("click ShopManager.ClickBuyButton");
		Host.Do("wait 5");
		Assert.True(Application.quitRequested);
		Assert.Contains("IndexOutOfRangeException", Encoding.UTF8.GetString(WWW.Posts.Last().postData));
		Engine.Exceptions.Clear();
	}
}
