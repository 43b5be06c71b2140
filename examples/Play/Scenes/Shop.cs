// The shop, the in-app ruby shop (loaded additively over the shop or the jackpot) and the jackpot
// scenes, with the shop's item entry prefab and the jackpot's firework prefab.
using UnityEngine;
using static Build;

public static partial class Scenes
{
	[Scene(StringData.Scene.Shop)]
	static void BuildShop()
	{
		Transform root = Obj("UI Root").transform;
		ShopManager shop = Add<ShopManager>("ShopManager");
		// The entry prefab is built inactive, so every clone of it starts inactive too.
		shop.item = ItemEntryPrefab();
		Transform scroll = Obj("ScrollView", root).transform;
		shop.ScrollParent = Obj("Grid", scroll).transform;
		// The rare bar starts hidden.
		shop.rareBar = Sprite("RareBar", scroll, "rare_bar", false).transform;
		shop.currRuby = Label("RubyLabel", root);
		shop.itemPrice = Label("PriceLabel", root);
		// The equipped slots run head, body, accessory.
		shop.equipedItem = new[] { Sprite("EquipHead", root, "head"), Sprite("EquipBody", root, "body"), Sprite("EquipAcc", root, "acc") };
		shop.charBack = Sprite("CharBack", root, "ShopBoard_1");
		GameObject preview = Obj("Character", shop.charBack.transform);
		// The preview is ghost 1 with only the blue tail on.
		shop.character = Character(preview, preview.transform, 1, 0);
		// Three character choices, CharList1 to CharList3, drawn with sprites sc2, sc3 and sc4.
		shop.charList = Array(3, i => Sprite("CharList" + (i + 1), root, "sc" + (i + 2)));
		foreach (UISprite sprite in shop.charList) sprite.gameObject.AddComponent<BoxCollider>();

		GameObject buy = Obj("BuyButton", root);
		// The buy button is built by hand: it has a UIButton, its collider starts disabled, its
		// picture is the child BuyBack and its label is grey.
		shop.buyButton = buy.AddComponent<UIButton>();
		buy.AddComponent<BoxCollider>().enabled = false;
		Sprite("BuyBack", buy.transform, "buyBtn_g");
		Label("BuyLabel", buy.transform, "BUY").color = Color.gray;

		// The free-spin mark is a child of the jackpot button.
		shop.spinFree = Sprite("SpinFree", Button("JackpotButton", root).transform, "spin_free");
		foreach (string name in new[] { "BackButton", "RefreshButton", "LeaderBoardButton", "AchievementButton" })
			Button(name, root);
		SoundToggle(root);
	}

	/// <summary>One shop entry: icon, price under its tag, rare price and mark, new mark.</summary>
	static GameObject ItemEntryPrefab()
	{
		return Prefab("Item", go =>
		{
			ItemInfo info = go.AddComponent<ItemInfo>();
			go.AddComponent<UIToggle>();
			go.AddComponent<BoxCollider>();
			info.icons = Sprite("Icon", go.transform, "");
			info.priceLabel = Label("Price", Sprite("PriceTag", go.transform, "ruby_s", false).transform);
			info.rareItemPrice = Sprite("RarePrice", go.transform, "rare_price", false).gameObject;
			info.rareItemMark = Sprite("RareMark", go.transform, "rare_mark", false).gameObject;
			info.newMark = Sprite("NewMark", go.transform, "new", false).gameObject;
		}, false);
	}

	[Scene(StringData.Scene.InAppShop)]
	static void BuildInAppShop()
	{
		GameObject parent = Obj("InAppShop");
		IABManager iab = Add<IABManager>("IABManager", parent.transform);
		// The scene's root object is the one the IAB manager is given as its shop parent.
		iab.GameShopParent = parent;
		// Six ruby packs, RubyPack1 to RubyPack6, each with a price label that starts as a dash.
		iab.itemPrice = Array(6, i => Label("Price", Button("RubyPack" + (i + 1), parent.transform).transform, "-"));
		Button("BackButton", parent.transform);
	}

	[Scene(StringData.Scene.Jackpot)]
	static void BuildJackpot()
	{
		Transform root = Obj("UI Root").transform;
		Obj("Camera_");
		JackpotManager jackpot = Add<JackpotManager>("JackpotManager");

		JackpotPrizeList prizes = Add<JackpotPrizeList>("PrizeList", root);
		Anim(prizes.gameObject, "PrizeListAniClose");
		// Anim reuses the Animation from the first call, so the list has one Animation whose clip
		// ends as PrizeListAniOpen, with both clips one second long.
		Anim(prizes.gameObject, "PrizeListAniOpen");
		prizes.prizeListSprite = Array(4, i => Sprite("Prize" + (i + 1), prizes.transform, ""));
		Button("PrizeListButton", root);
		jackpot.prizeList = prizes;

		jackpot.SlotBtn = Button("SlotButton", root).GetComponent<UISprite>();
		// The slot button's sprite name is set over the one Button gave it, SlotButton.
		jackpot.SlotBtn.spriteName = "Lever_Up";
		jackpot.slot1 = Reel("Reel1", root);
		jackpot.slot2 = Reel("Reel2", root);
		jackpot.slot3 = Reel("Reel3", root);
		jackpot.curRuby = Label("RubyLabel", root);
		jackpot.subtitle = Label("Subtitle", root).gameObject.AddComponent<CustomLocalization>();
		jackpot.freePlay = Sprite("FreePlay", root, "free_play").gameObject;
		jackpot.rubyPlay = Sprite("RubyPlay", root, "ruby_play").gameObject;
		jackpot.go_highlight = Sprite("Highlight", root, "highlight", false).gameObject;
		jackpot.m_pf_FireWork = Prefab("FireWork", go => go.AddComponent<ParticleSystem>());
		// Two upper and two lower lights, all drawn with the sprite named light.
		jackpot.m_light_up = Array(2, i => Sprite("LightUp" + (i + 1), root, "light"));
		jackpot.m_light_down = Array(2, i => Sprite("LightDown" + (i + 1), root, "light"));
		jackpot.rareStar = Sprite("RareStar", root, "rare_star");
		Button("BackButton", root);
		SoundToggle(root);
	}

	/// <summary>A reel: three symbols, each under its own row object, which the reel moves.</summary>
	static UISprite[] Reel(string name, Transform parent)
	{
		Transform reel = Obj(name, parent).transform;
		// The array holds the three Symbol sprites; the rows Row1 to Row3 they sit under are not
		// returned.
		return Array(3, i => Sprite("Symbol", Obj("Row" + (i + 1), reel).transform, ""));
	}
}
