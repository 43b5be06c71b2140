/*
 * Drives the shop and jackpot screens through simulated clicks and frame steps, then checks the
 * item grid, the dressed preview character, ruby balances and the screen-state stack. Each test
 * starts at the menu and seeds saved item states, rubies or free spins through UserData before
 * entering a screen, because entering builds the grid and prize pool from that saved data.
 * EnterShop and EnterJackpot click the menu button and wait one second before reading the manager
 * from GamePlay. Spin and WaitStop step frames until the lever can be pulled again. The shop grid
 * is read as 15 rows by 3 slots (body, head, accessory), and the last two rows hold rare items.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
	/// <summary>
	/// The one-second wait lets the shop scene load before GamePlay.Shop is read, and callers keep
	/// the returned manager for the rest of the test.
	/// </summary>
	static ShopManager EnterShop()
	{
		Click("MainMenuManager.ClickShop");
		Wait(1f);
		return GamePlay.Shop;
	}

	static JackpotManager EnterJackpot()
	{
		Click("MainMenuManager.ClickJackpot");
		Wait(1f);
		return GamePlay.Jackpot;
	}

	/// <summary>
	/// Clicks the lever and then blocks until the reels stop, so callers can read the final reel
	/// sprites right after it returns.
	/// </summary>
	static void Spin(JackpotManager jackpot)
	{
		Click("JackpotManager.StartJackpot");
		WaitStop(jackpot);
	}

	static void WaitStop(JackpotManager jackpot)
	{
		// The lever's collider being enabled again marks the end of a spin, and single frames are
		// stepped until then; the cap of 1000 frames keeps a spin that never stops from looping
		// forever.
		for (int i = 0; i < 1000 && !jackpot.SlotBtn.collider.enabled; i++) Host.Step();
	}

	/// <summary>
	/// An entry's price counts as shown when the parent object of its price label is active, not
	/// the label itself.
	/// </summary>
	static bool PriceShown(ItemInfo entry) { return entry.priceLabel.transform.parent.gameObject.activeSelf; }

	[Fact]
	public void ShopListsEverySetWithIconPriceAndMarks()
	{
		StartAtMenu();
		// Body of set 4 is owned but not worn, and head of set 2 is worn; both are saved before
		// the shop opens so the grid reflects them.
		UserData.SetItemState(4, ItemType.Body, ItemStatus.Buy, false);
		UserData.SetItemState(2, ItemType.Head, ItemStatus.Equip, false);
		ShopManager shop = EnterShop();

		// 45 entries is the full 15 by 3 grid, which the loop below walks row by row.
		Assert.Equal(45, Engine.FindAll<ItemInfo>().Count());
		for (int row = 0; row < 15; row++)
			for (int slot = 0; slot < 3; slot++)
			{
				ItemInfo entry = shop.itemInstances[row, slot];
				// Rows 13 and 14 are rare, so their icon comes from Rare_Items at row minus 13;
				// for example, row 14 slot 2 reads Rare_Items[1, 2]. Owned matches the two entries
				// seeded above: row 4 slot 0 and row 2 slot 1.
				bool rare = row >= 13, owned = row == 4 && slot == 0 || row == 2 && slot == 1;
				Assert.Equal(rare ? StringData.ItemName.Rare_Items[row - 13, slot] : StringData.ItemName.Nor_Item[row, slot], entry.icons.spriteName);
				Assert.Equal(rare, entry.rareItemMark != null && entry.rareItemMark.activeSelf);
				Assert.Equal(rare, entry.rareItemPrice != null && entry.rareItemPrice.activeSelf);
				Assert.Equal(row <= 2, entry.newMark != null && entry.newMark.activeSelf);
				// The price is hidden for rare entries and for owned ones, and shown for every
				// other entry.
				Assert.Equal(!rare && !owned, PriceShown(entry));
				// Only the worn head at row 2 slot 1 has its toggle on; the owned but unworn body
				// at row 4 stays off.
				Assert.Equal(row == 2 && slot == 1, entry.GetComponent<UIToggle>().value);
			}
		Assert.Equal("65", shop.itemInstances[5, 1].priceLabel.text);
		// The equipped bar shows head, body and accessory in that order, with the placeholder
		// sprites body and acc where nothing is worn.
		Assert.Equal(new[] { "002_police_head", "body", "acc" }, shop.equipedItem.Select(s => s.spriteName));
		Assert.Equal("002_police_head", shop.character.head.spriteName);
		Assert.True(shop.character.head.renderer.enabled);
		// Owning body 4 does not put it on the preview; only the worn head renders.
		Assert.False(shop.character.body.renderer.enabled);
	}

	[Fact]
	public void SelectingDressesThePreviewAndBuyingSurvivesARestart()
	{
		StartAtMenu();
		// With 100 rubies, the 55-ruby hat leaves 45 after buying, which the ruby label and the
		// restart check below both expect.
		UserData.Ruby = 100;
		ShopManager shop = EnterShop();
		ItemInfo hat = shop.itemInstances[3, 1];
		hat.SelectItem();
		// Selecting a locked item shows its price and tries it on the preview, but the equipped
		// bar keeps the placeholder until it is bought.
		Assert.Equal("55", shop.itemPrice.text);
		Assert.Equal("003_baseball_head", shop.character.head.spriteName);
		Assert.Equal("head", shop.equipedItem[0].spriteName);
		Assert.True(shop.buyButton.collider.enabled);

		// Buying takes the price off the balance (100 − 55 = 45) and saves the item straight as
		// Equip, not just Buy, so its price disappears and the buy button turns off.
		Click("ShopManager.ClickBuyButton");
		Assert.Equal(45, UserData.Ruby);
		Assert.Equal("45", shop.currRuby.text);
		Assert.Equal(ItemStatus.Equip, GameData.GetItemState(3, ItemType.Head));
		Assert.False(PriceShown(hat));
		Assert.Equal("003_baseball_head", shop.equipedItem[0].spriteName);
		Assert.False(shop.buyButton.collider.enabled);

		// A restart followed by seven seconds passes the boot sequence back to the menu, so the
		// balance, the toggle and the preview must come back from saved data.
		Restart();
		Wait(7f);
		shop = EnterShop();
		Assert.Equal("45", shop.currRuby.text);
		Assert.True(shop.itemInstances[3, 1].GetComponent<UIToggle>().value);
		Assert.Equal("003_baseball_head", shop.character.head.spriteName);
	}

	[Fact]
	public void RareItemsAreNotForRubiesAndTooFewRubiesOpenTheInAppShop()
	{
		StartAtMenu();
		// Ten rubies is less than the 30 the first body costs, so buying it below opens the in-app
		// shop instead.
		UserData.Ruby = 10;
		ShopManager shop = EnterShop();
		// A rare entry can be tried on, but its buy button is disabled and shows the grey sprite.
		shop.itemInstances[14, 2].SelectItem();
		Assert.False(shop.buyButton.collider.enabled);
		Assert.Equal("buyBtn_g", shop.buyButton.GetComponentInChildren<UISprite>().spriteName);
		Assert.Equal("102_knight_acc", shop.character.acce.spriteName);

		shop.itemInstances[0, 0].SelectItem();
		Assert.True(shop.buyButton.collider.enabled);
		Click("ShopManager.ClickBuyButton");
		Wait(0.1f);
		// States lists the screen stack newest first: the in-app shop over the shop over the menu.
		Assert.Equal(new[] { GameState.InGameShop, GameState.Shop, GameState.MainMenu }, States);
		Assert.True(Shown("IABManager"));
		// The failed purchase charges nothing and leaves the body unbought.
		Assert.Equal(10, UserData.Ruby);
		Assert.Equal(ItemStatus.NotBuy, GameData.GetItemState(0, ItemType.Body));
	}

	[Fact]
	public void WearTakeOffRefreshAndChangeColour()
	{
		StartAtMenu();
		// Body 4 starts worn and accessory 7 owned but not worn, giving Refresh below a state to
		// return to.
		UserData.SetItemState(4, ItemType.Body, ItemStatus.Equip, false);
		UserData.SetItemState(7, ItemType.Accessory, ItemStatus.Buy, false);
		ShopManager shop = EnterShop();
		Char_Info c = shop.character;

		// Selecting an owned item wears it at once with no buy step; accessory 7 is two-piece, so
		// its main piece hangs on the second hand and acce2 carries its second sprite.
		shop.itemInstances[7, 2].SelectItem();
		Assert.Equal(ItemStatus.Equip, GameData.GetItemState(7, ItemType.Accessory));
		Assert.Equal("005_cheerleader_hand", shop.equipedItem[2].spriteName);
		Assert.Same(c.o_hand2.transform, c.acce.transform.parent);
		Assert.Equal("005_cheerleader_hand_002", c.acce2.spriteName);

		// Taking off the body empties its slot and its renderer but sets its status back to Buy,
		// so ownership is kept.
		Click("ShopManager.UnEquipBody");
		Assert.Equal("body", shop.equipedItem[1].spriteName);
		Assert.False(c.body.renderer.enabled);
		Assert.Equal(ItemStatus.Buy, GameData.GetItemState(4, ItemType.Body));

		// Refresh restores what was worn when the shop opened: body 4 back on, and accessory 7 off
		// again and back to Buy.
		Click("ShopManager.ClickRefreshButton");
		Assert.Equal(new[] { "head", "004_pierrot_body", "acc" }, shop.equipedItem.Select(s => s.spriteName));
		Assert.True(c.body.renderer.enabled);
		Assert.False(c.acce.renderer.enabled);
		Assert.Equal(ItemStatus.Equip, GameData.GetItemState(4, ItemType.Body));
		Assert.Equal(ItemStatus.Buy, GameData.GetItemState(7, ItemType.Accessory));

		// Worn again after it was taken off, a two-piece accessory shows both pieces.
		shop.itemInstances[7, 2].SelectItem();
		// The second piece must be both rendered and active in the hierarchy.
		Assert.True(c.acce2.renderer.enabled && c.acce2.gameObject.activeInHierarchy);

		// Wearing an owned head after a locked one was tried on takes off the head worn before.
		UserData.SetItemState(2, ItemType.Head, ItemStatus.Buy, false);
		// Head 2 is worn, head 5 (locked) is only tried on, then head 3 is worn; head 2 must fall
		// back to Buy even with the locked try-on between them, and head 5 stays NotBuy.
		UserData.SetItemState(3, ItemType.Head, ItemStatus.Buy, false);
		shop.itemInstances[2, 1].SelectItem();
		shop.itemInstances[5, 1].SelectItem();
		shop.itemInstances[3, 1].SelectItem();
		Assert.Equal(new[] { ItemStatus.Buy, ItemStatus.Equip, ItemStatus.NotBuy }, new[] { 2, 3, 5 }.Select(set => GameData.GetItemState(set, ItemType.Head)));

		// The second colour button swaps the base body and hand sprites, shows the pink tail in
		// place of the blue one, and reorders the icons of the colour choices.
		Click("ShopManager.ClickChangeBtn_2");
		Assert.Equal(new[] { "3", "3a2", "3a" }, new[] { c.o_body, c.o_hand1, c.o_hand2 }.Select(s => s.spriteName));
		Assert.True(c.tail_pink.gameObject.activeSelf);
		Assert.False(c.tail_blue.gameObject.activeSelf);
		Assert.Equal(new[] { "sc2", "sc1", "sc4" }, shop.charList.Select(s => s.spriteName));
	}

	[Fact]
	public void EquipTableGivesWhatEachShopEntryWouldDress()
	{
		StartAtMenu();
		ShopManager shop = EnterShop();
		for (int row = 0; row < 15; row++)
			for (int slot = 0; slot < 3; slot++)
			{
				// GetClone of each grid entry must match GameData.itemEquipInfo at the same row
				// and slot, field by field; comparing tuples reports every differing field in one
				// failure.
				ItemEquipInfo entry = shop.itemInstances[row, slot].GetClone(), table = GameData.itemEquipInfo[row][slot];
				Assert.Equal((entry.itemType, entry.itemSpriteName, entry.itemPos, entry.depth, entry.isChild, entry.twoPiece),
					(table.itemType, table.itemSpriteName, table.itemPos, table.depth, table.isChild, table.twoPiece));
			}

		Char_Info c = shop.character;
		// EquipCostumes takes head, body and accessory numbers; body 101 gives the rare knight
		// body placed at rareItemPosition[1][0], head 11 adds a child sprite, and accessory 7
		// sorts at order 10 with its second piece on the first hand.
		c.EquipCostumes(11, 101, 7);
		Assert.Equal("011_devil_head_02", c.head.transform.GetChild(0).GetComponent<tk2dSprite>().spriteName);
		Assert.Equal("102_knight_body", c.body.spriteName);
		Assert.Equal(XmlLoader.Instance.rareItemPosition[1][0], c.body.transform.localPosition);
		Assert.Equal(10, c.acce.SortingOrder);
		Assert.Same(c.o_hand1.transform, c.acce2.transform.parent);
	}

	[Fact]
	public void InAppShopAsksTheBillingAndBackLeavesTheShopAsItWas()
	{
		StartAtMenu();
		ShopManager shop = EnterShop();
		// With no rubies, buying the first body opens the in-app shop over the shop.
		shop.itemInstances[0, 0].SelectItem();
		Click("ShopManager.ClickBuyButton");
		Wait(0.1f);

		// Each pack button sends its product to billing, and none is approved, so the balance
		// stays 0.
		foreach (string pack in new[] { "10", "30", "70", "150", "400", "850" }) Click("IABManager.BuyRuby_" + pack);
		Assert.Equal(new[] { "gn_01", "gn_30", "gn_70", "gn_150", "gn_400", "gn_850" }, IAP.purchases);
		Assert.Equal(0, UserData.Ruby);
		// Only the next purchase is approved, crediting 150 and also updating the ruby label of
		// the shop still loaded underneath.
		IAP.ApproveNextPurchase();
		Click("IABManager.BuyRuby_150");
		Assert.Equal(150, UserData.Ruby);
		Assert.Equal("150", shop.currRuby.text);

		// Back closes the in-app overlay and leaves the same shop manager, with the 30-ruby
		// selection and its preview unchanged.
		Click("IABManager.ClickBackButton");
		Wait(0.1f);
		Assert.Null(Obj("InAppShop"));
		Assert.Equal(new[] { GameState.Shop, GameState.MainMenu }, States);
		Assert.Same(shop, GamePlay.Shop);
		Assert.Equal("30", shop.itemPrice.text);
		Assert.Equal("001_indian_body", shop.character.body.spriteName);
	}

	[Fact]
	public void JackpotPoolSpinCostsAndPrizeList()
	{
		StartAtMenu();
		// Every normal body but set 5 is owned, so the pool's body prize must be the one unowned
		// body.
		for (int set = 0; set < 13; set++)
			if (set != 5) UserData.SetItemState(set, ItemType.Body, ItemStatus.Buy, false);
		// One free spin makes the FreePlay mark show and is used before any ruby.
		UserData.FreeJackpotCount = 1;
		JackpotManager jackpot = EnterJackpot();
		var pool = jackpot.prizeList.prizeList;
		// The pool holds eight names: four fixed prizes, a normal body, head and accessory, then a
		// rare piece whose name starts with 10.
		Assert.Equal(new[] { "spin_1", "ruby1", "ruby10", "ruby30", "006_frankenstein_body" }, pool.Take(5));
		Assert.Equal(8, pool.Count);
		// The head and accessory are picked at random, so only their presence in the normal item
		// list is checked.
		for (int slot = 1; slot < 3; slot++)
			Assert.Contains(pool[4 + slot], Enumerable.Range(0, 13).Select(set => StringData.ItemName.Nor_Item[set, slot]));
		Assert.StartsWith("10", pool[7]);
		// The prize list sprites show the four item prizes, from pool index 4 on.
		Assert.Equal(pool.Skip(4), jackpot.prizeList.prizeListSprite.Select(s => s.spriteName));
		Assert.True(Shown("FreePlay"));

		Click("JackpotPrizeList.ClickPrizeListOpen");
		Assert.Equal("PrizeListAniOpen", jackpot.prizeList.animation.playingClip);
		Click("JackpotPrizeList.ClickPrizeListClose");
		Assert.Equal("PrizeListAniClose", jackpot.prizeList.animation.playingClip);

		// Pulling the lever uses the free spin before any ruby.
		Click("JackpotManager.StartJackpot");
		Assert.Equal(0, UserData.FreeJackpotCount);
		Wait(2f);
		Assert.Equal("Lever_Down", jackpot.SlotBtn.spriteName);
		// Two seconds in, the lever is down and the third reel has moved away from its resting
		// height of 100.
		Assert.NotEqual(100f, jackpot.slot3[0].transform.parent.localPosition.y);
		WaitStop(jackpot);
		Assert.Equal("Lever_Up", jackpot.SlotBtn.spriteName);
		// Once stopped, each reel's three sprites sit at −80, 20 and 120 in some order, so the
		// heights are sorted before comparing.
		foreach (UISprite[] reel in new[] { jackpot.slot1, jackpot.slot2, jackpot.slot3 })
			Assert.Equal(new[] { -80f, 20f, 120f }, reel.Select(s => s.transform.parent.localPosition.y).OrderBy(y => y));

		// Without a free spin a pull costs one ruby; with neither rubies nor a free spin, the
		// in-app shop opens and the lever stays up.
		UserData.FreeJackpotCount = 0;
		UserData.Ruby = 1;
		Click("JackpotManager.StartJackpot");
		Assert.Equal(0, UserData.Ruby);
		WaitStop(jackpot);
		UserData.Ruby = 0;
		UserData.FreeJackpotCount = 0;
		Click("JackpotManager.StartJackpot");
		Wait(0.1f);
		Assert.Equal(GameState.InGameShop, States[0]);
		Assert.True(Shown("IABManager"));
		Assert.Equal("Lever_Up", jackpot.SlotBtn.spriteName);
	}

	[Fact]
	public void JackpotLinePaysItsPrizeElseAFailLineBlinks()
	{
		StartAtMenu();
		JackpotManager jackpot = EnterJackpot();
		UILabel subtitle = jackpot.subtitle.GetComponent<UILabel>();
		// A losing spin shows one of these three subtitles.
		string[] fails = { XmlLoader.Instance.GetText(Strings.Jackpot_Fail1), XmlLoader.Instance.GetText(Strings.Jackpot_Fail2), XmlLoader.Instance.GetText(Strings.Jackpot_Fail3) };
		string wonItem = null;
		bool lost = false;
		// The game seeds Random from the clock; each spin gets its own seed so spins differ.
		for (int seed = 0; seed < 60 && (wonItem == null || !lost); seed++)
		{
			// Each spin starts from exactly one ruby, which the spin spends, so afterwards the
			// balance equals the prize: 1 for ruby1, 10 for ruby10, 30 for ruby30, and 0
			// otherwise.
			UserData.Ruby = 1;
			UserData.FreeJackpotCount = 0;
			Random.seed = seed;
			Spin(jackpot);
			string top = jackpot.slot1[0].spriteName;
			// A winning line is the top sprite matching on all three reels, and only then is the
			// highlight on.
			bool line = top == jackpot.slot2[0].spriteName && top == jackpot.slot3[0].spriteName;
			Assert.Equal(line, jackpot.go_highlight.activeSelf);
			if (line)
			{
				Assert.True(Obj("Camera_").GetComponentInChildren<ParticleSystem>().isPlaying);
				Assert.Equal(top == "ruby1" ? 1 : top == "ruby10" ? 10 : top == "ruby30" ? 30 : 0, UserData.Ruby);
				Assert.Equal(top == "spin_1" ? 1 : 0, UserData.FreeJackpotCount);
				// An item prize, neither rubies nor a free spin, is kept so the shop can later be
				// checked for its ownership.
				if (!top.StartsWith("ruby") && top != "spin_1") wonItem = top;
				continue;
			}
			Assert.Equal(0, UserData.Ruby);
			Assert.Contains(subtitle.text, fails);
			// The fail subtitle blinks, so 0.1 seconds later its alpha is below 1.
			Wait(0.1f);
			Assert.True(subtitle.alpha < 1f);
			// Only the first loss waits 3.1 seconds for the subtitle to return to the usual text;
			// later losses skip that wait.
			if (lost) continue;
			lost = true;
			Wait(3.1f);
			Assert.Equal(XmlLoader.Instance.GetText(Strings.Jackpot_SubTitle), subtitle.text);
		}
		Assert.True(lost);
		Assert.NotNull(wonItem);

		Click("JackpotManager.ClickBackButton");
		Wait(1f);
		EnterShop();
		// The won item's shop entry hides its price, as owned items do.
		Assert.False(PriceShown(Engine.FindAll<ItemInfo>().Single(e => e.icons.spriteName == wonItem)));
	}

	[Fact]
	public void TheRareBandPaysTheRarePieceOnThePrizeList()
	{
		StartAtMenu();
		JackpotManager jackpot = EnterJackpot();
		// Index 7 of the pool is the rare piece.
		string rare = jackpot.prizeList.prizeList[7];
		UserData.Ruby = 1;
		// The first draw passes the fail chance, the second lands in the rare band.
		Random.seed = 4;
		Spin(jackpot);
		Assert.Equal(new[] { rare, rare, rare }, new[] { jackpot.slot1, jackpot.slot2, jackpot.slot3 }.Select(reel => reel[0].spriteName));
		// The rare name gives its set and slot: a name starting with 101 is rare set 0, otherwise
		// set 1; ending in body, head or anything else gives slot 0, 1 or 2. For example,
		// 102_knight_acc gives set 1, slot 2.
		int set = rare.StartsWith("101") ? 0 : 1, slot = rare.EndsWith("body") ? 0 : rare.EndsWith("head") ? 1 : 2;
		Assert.Equal(ItemStatus.Buy, UserData.GetItemState(set, slot, true).status);

		// Every body owned, the rare ones too: rubies fill the body slot, the rare pieces left are
		// still offered, and the rare band still pays one.
		for (int body = 0; body < 13; body++) UserData.SetItemState(body, ItemType.Body, ItemStatus.Buy, false);
		// Both rare bodies are marked owned as well as all 13 normal ones.
		for (int body = 0; body < 2; body++) UserData.SetItemState(body, ItemType.Body, ItemStatus.Buy, true);
		Click("JackpotManager.ClickBackButton");
		Wait(1f);
		jackpot = EnterJackpot();
		// With no unowned normal body, index 4 of the pool holds spin_1.
		Assert.Equal("spin_1", jackpot.prizeList.prizeList[4]);
		Assert.True(jackpot.rareStar.enabled);
		rare = jackpot.prizeList.prizeList[7];
		// Both rare bodies are owned, so the rare prize has to be a head or accessory.
		Assert.DoesNotContain("body", rare);
		UserData.Ruby = 1;
		Random.seed = 4;
		Spin(jackpot);
		Assert.Equal(new[] { rare, rare, rare }, new[] { jackpot.slot1, jackpot.slot2, jackpot.slot3 }.Select(reel => reel[0].spriteName));
	}

	[Fact]
	public void BackAndTheBackKeyReturnToTheScreenBeforeAndSoundFollows()
	{
		StartAtMenu();
		EnterShop();
		Assert.True(Obj("SoundToggle").GetComponent<UIToggle>().value);
		// Muting in the shop sets the volume to 0, and the jackpot's toggle then shows off, so the
		// setting is shared across screens.
		Click("ShopManager.ClickSound");
		Assert.Equal(0f, AudioListener.volume);
		Click("ShopManager.ClickJackpot");
		Wait(1f);
		Assert.Equal(new[] { GameState.Jackpot, GameState.Shop, GameState.MainMenu }, States);
		Assert.False(Obj("SoundToggle").GetComponent<UIToggle>().value);
		Click("JackpotManager.ClickSound");
		Assert.Equal(1f, AudioListener.volume);

		// Escape from a jackpot opened from the shop returns to the shop, whose toggle shows the
		// sound turned back on in the jackpot.
		Host.Key(KeyCode.Escape);
		Wait(1f);
		Assert.Equal(StringData.Scene.Shop, Application.loadedLevelName);
		Assert.True(Obj("SoundToggle").GetComponent<UIToggle>().value);
		Click("ShopManager.ClickBackButton");
		Wait(1f);
		Assert.Equal(StringData.Scene.MainMenu, Application.loadedLevelName);

		// Opened from the menu, both the back button and Escape return to the menu, leaving only
		// MainMenu on the stack.
		EnterJackpot();
		Click("JackpotManager.ClickBackButton");
		Wait(1f);
		Assert.Equal(StringData.Scene.MainMenu, Application.loadedLevelName);
		EnterShop();
		Host.Key(KeyCode.Escape);
		Wait(1f);
		Assert.Equal(StringData.Scene.MainMenu, Application.loadedLevelName);
		Assert.Equal(new[] { GameState.MainMenu }, States);
	}
}
