// The play scene: the main camera with its edges, the floor and ceiling, the jump area, the
// managers with their prefabs, the three backgrounds (one is switched on) and the play screen, with
// what a match adds: the item prefabs, the pumpkin light, the minimap and the result rows.
// One unit of the main camera's view is one unit of the world; the view is 20 wide.
using System;
using UnityEngine;
using static Build;

public static partial class Scenes
{
	[Scene(StringData.Scene.PlayGame)]
	static void BuildPlay()
	{
		Engine.RegisterPrefab("Prefabs/GamePlay/Effect/jump", Particle("jump"));
		Engine.RegisterPrefab("Prefabs/GamePlay/Effect/bump", Particle("bump"));
		Engine.RegisterPrefab("Prefabs/GamePlay/Effect/ghost", Particle("ghost"));

		// The ghost flies at y between the floor's top (-3.65) and the ceiling's bottom (4.5).
		GameObject cam = Obj("MainCamera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.transform.localPosition = new Vector3(0, 0, -30);
		Transform left = Obj("Left", cam.transform, -10, 0).transform;
		Transform right = Obj("Right", cam.transform, 10, 0).transform;
		Box(Obj("Floor", cam.transform, 0, -4.5f), 30, 1.7f);
		Box(Obj("Celling", cam.transform, 0, 5.5f), 30, 2);

		Transform ui = Obj("UI Root").transform;
		Add<UIEventTrigger>("JumpCollider", ui).gameObject.AddComponent<BoxCollider>();

		// The backgrounds scroll under a camera of their own, away from the play area.
		Transform back = Obj("BackgroundCamera", null, 0, -50).transform;
		Obj("BackLeft", back, -10, 0);
		Obj("BackRight", back, 10, 0);

		BackgroundMng_1 back1 = Backgrounds<BackgroundMng_1>(back, left);
		Layer(back1, "1", 1, 3); Layer(back1, "2", 2, 1); Layer(back1, "3", 3, -1); Layer(back1, "floor", GamePlayData.BasicSpeed, -4.5f);

		BackgroundMng_2 back2 = Backgrounds<BackgroundMng_2>(back, left);
		Layer(back2, "1", 1, 3); Layer(back2, "2", 2, 1); Layer(back2, "moonLight", 0.5f, 4); Layer(back2, "floor", GamePlayData.BasicSpeed, -4.5f);
		back2.m_pf_Clouds = Array(2, i => Back("Cloud" + i, 0, 3, 4));
		back2.m_pf_Stones = Array(2, i => Back("Stone" + i, 0, -3, 2));
		back2.m_pf_Grasses = Array(2, i => Back("Grass" + i, 0, -3.5f, 2));
		back2.m_clouds_speed = 1; back2.m_stones_speed = back2.m_grasses_speed = GamePlayData.BasicSpeed;

		BackgroundMng_3 back3 = Backgrounds<BackgroundMng_3>(back, left);
		foreach (string layer in new[] { "1", "2", "3", "5", "6" }) Layer(back3, layer, layer[0] - '0', 0);
		Layer(back3, "floor", GamePlayData.BasicSpeed, -4.5f);
		back3.m_pf_House = Array(2, i => Back("House" + i, 0, -2, 4));
		back3.m_House_speed = 3;

		GamePlayManager game = Add<GamePlayManager>("GamePlayManager");
		game.m_BGM_1 = Clip("BGM_Game1");
		game.m_BGM_2 = Clip("BGM_Game2");
		game.m_BGM_3 = Clip("BGM_Game3");
		game.m_Result_BGM = Clip("BGM_Result");
		game.m_Result_Ending = Clip("BGM_Ending");
		game.m_Background_1 = back1.gameObject;
		game.m_Background_2 = back2.gameObject;
		game.m_Background_3 = back3.gameObject;
		// The ghost starts left of x = -3.1, where its first tap flies it.
		game.m_PlayersPos = Array(4, i => Obj("PlayerPos" + (i + 1), null, -6, 1 - i).transform);
		game.m_pf_Player = Array(4, PlayerPrefab);
		game.m_Arrows = Array(4, i => Tk("Arrow" + (i + 1), null, "arrow", false).gameObject);
		game.m_ResultObjectCamera = Obj("ResultCamera", null, 0, 100).transform;
		game.m_pf_FireWork = Particle("FireWork");
		game.m_FeverEffect_Background = Add<ParticleSystem>("FeverEffect", cam.transform);
		game.m_pumpkinLight = Tk("PumpkinLight", null, "pumpkin_light");
		game.m_pf_Bomb = Pickup("Bomb");
		game.m_pf_MIne = Pickup("Mine");
		game.m_pf_Fog = Prefab("Fog", go => { go.AddComponent<Item>(); Anim(go, "Fog"); Tk("FogSprite", go.transform, "fog"); });
		game.m_pf_Paint = Prefab("Paint", go => { go.AddComponent<Item>(); Tk("PaintSprite", go.transform, "paint"); });
		game.m_pf_Useable_paint = Prefab("UseablePaint", go => Tk("PaintSprite", go.transform, "paint"));
		game.m_pf_explosionParticle = Particle("Explosion");

		ItemManager items = Add<ItemManager>("ItemManager");
		items.m_iStarCount = 6;
		items.m_pf_star = Pickup("Star");
		items.m_pf_eat_star = Particle("EatStar");
		items.m_pf_Item_box = Pickup("ItemBox");
		items.m_CameraLeft = left;
		items.m_CameraRight = right;
		Transform itemHud = Obj("ItemHud", ui).transform;
		items.m_Item_Base = Tk("ItemBase", itemHud, "item_base");
		items.m_Item_icon = Tk("ItemIcon", itemHud, "item_icon");
		items.m_Item_icon.gameObject.AddComponent<BoxCollider>();

		// Each pumpkin's box is 9 high; ObstarcleManager puts its centre 4.5 past its edge of the gap.
		ObstarcleManager obstarcles = Add<ObstarcleManager>("ObstarcleManager");
		obstarcles.m_pf_Obstarcle = Prefab("Obstarcle", go =>
		{
			go.AddComponent<Obstarcle>();
			go.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 9);
			Tk("Pumpkin", go.transform, "1_1");
		});
		obstarcles.m_CameraLeft = left;
		obstarcles.m_CameraRight = right;
		Add<ObstarcleLevel>("ObstarcleLevel");

		GamePlayUI screen = Add<GamePlayUI>("GamePlayUI", ui);
		Transform s = screen.transform;
		screen.m_ScoreLabel = Label("Score", s, "0");
		screen.m_TapToFly = Sprite("TapToFly", s, "tap_to_fly").gameObject;
		screen.m_PauseBtn = Button("PauseButton", s, false);
		screen.m_FeverGauge = Sprite("FeverGauge", s, "fever_gauge");
		screen.m_GoBtn = Button("GoButton", s, false);
		screen.m_CountLabel = Label("Count", s, "", false);
		screen.m_PauseWindow = Obj("PauseWindow", s, false);
		Button("ResumeButton", screen.m_PauseWindow.transform);
		screen.m_ResultWindow = Obj("ResultWindow", s, false);
		Transform result = screen.m_ResultWindow.transform;
		screen.m_ResultScore = Label("ResultScore", result);
		screen.m_ResultHiScore = Label("ResultBest", result);
		screen.m_NewRecord = Sprite("NewRecord", result, "new_record", false).gameObject;
		// Their clicks: GamePlayUI.ButtonClick_Retry, GamePlayManager.SaveMe and GamePlayUI.ButtonClick_Home.
		foreach (string name in new[] { "RetryButton", "SaveMeButton", "HomeButton" }) Button(name, result);

		screen.m_ReadyLabel = Label("Ready", s, "", false);
		screen.m_PlayTimeLabel = Label("PlayTime", s);
		screen.m_Mist = Sprite("Mist", s, "mist", false).gameObject;
		screen.m_MultiResultWindow = Obj("MultiResultWindow", s, false);
		Transform multi = screen.m_MultiResultWindow.transform;
		screen.m_RoundLabel = Label("Round", multi);
		screen.m_RewardMark = Sprite("Reward", multi, "reward", false).gameObject;
		Transform[] rows = Array(4, i => Obj("Row" + (i + 1), multi).transform);
		screen.m_RowRank = Array(4, i => Label("RowRank", rows[i]));
		screen.m_RowScore = Array(4, i => Label("RowScore", rows[i]));
		screen.m_RowWin = Array(4, i => Sprite("Win", rows[i], "win", false).gameObject);
		screen.m_RowSelf = Array(4, i => Sprite("Me", rows[i], "me", false).gameObject);
		// Their clicks: GamePlayManager.SaveMe and GamePlayUI.ButtonClick_Home.
		foreach (string name in new[] { "SaveMeButton", "HomeButton" }) Button(name, multi);

		// The minimap is part of the item HUD, shown in the item match only.
		screen.m_MiniMap = Sprite("MiniMap", itemHud, "minimap");
		screen.m_MiniMap.width = 400;
		screen.m_MiniMapChars = Array(4, i => Sprite("MiniMapChar" + (i + 1), screen.m_MiniMap.transform, "minimap_" + "bgpy"[i], false).gameObject);
		screen.m_MiniMapSelf = Sprite("MiniMapMe", screen.m_MiniMap.transform, "minimap_me").gameObject;
		screen.m_Pennent = Tk("Pennant", null, "pennant_1", false);
	}

	/// <summary>A ghost of one colour (0 blue, 1 white, 2 pink, 3 yellow) with what MyPlayer and Char_Info look up.</summary>
	static GameObject PlayerPrefab(int color)
	{
		string c = "bgpy".Substring(color, 1);
		return Prefab("Player_" + c, go =>
		{
			go.tag = "Player";
			go.AddComponent<MyPlayer>().m_height = GamePlayData.BasicJump;
			Rigidbody2D body = go.AddComponent<Rigidbody2D>();
			body.gravityScale = GamePlayData.BasicGravity;
			body.isKinematic = true;
			go.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
			GameObject character = Obj("character", go.transform);
			Anim(character, "Jump", 0.5f);
			// Play colours run blue, white, pink, yellow.
			Character(go, character.transform, color + 1, new[] { 0, 3, 2, 1 }[color]);

			Tk("Arrow", go.transform, "arrow");
			Add<ParticleSystem>("fever_tail", go.transform);
			ParticleSystem fever = Add<ParticleSystem>("fever", go.transform);
			fever.transform.localPosition = new Vector3(0.36f, 0, 0);
			fever.startSize = 3.25f;
			// The fever ghost grows to this scale at 0.1 a second, within the fever's time.
			GameObject feverChar = Obj("FeverChar", go.transform);
			feverChar.transform.localScale = new Vector3(0.3f, 0.3f, 1);
			Tk("fever_body", feverChar.transform, c + "_fever");
			Tk("cloak", feverChar.transform, c + "_cloak_1");
			Add<ParticleSystem>("change", go.transform);
		});
	}

	static GameObject Particle(string name)
	{
		return Prefab(name, go => { go.AddComponent<ParticleSystem>(); go.AddComponent<MeshRenderer>(); });
	}

	/// <summary>A star or item box: an Item with its box and sprite.</summary>
	static GameObject Pickup(string name)
	{
		return Prefab(name, go =>
		{
			go.AddComponent<Item>();
			go.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
			Tk(name + "Sprite", go.transform, name.ToLower());
		});
	}

	static void Box(GameObject go, float width, float height)
	{
		go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
	}

	static T Backgrounds<T>(Transform back, Transform mainLeft) where T : BackgroundManager
	{
		T mng = Add<T>(typeof(T).Name, null, false);
		mng.m_Camera = back;
		mng.m_left = back.Find("BackLeft");
		mng.m_right = back.Find("BackRight");
		mng.m_MainLeft = mainLeft;
		return mng;
	}

	/// <summary>One looping layer of a background manager as its inspector sets it: three segments 20 wide.</summary>
	static void Layer(BackgroundManager mng, string layer, float speed, float y)
	{
		Type t = mng.GetType();
		t.GetField("m_pf_Background_" + layer).SetValue(mng, Back("Back_" + layer, 0, y, 20));
		t.GetField("m_BackgroundCount_" + layer).SetValue(mng, 3);
		t.GetField("m_speed_Backs_" + layer).SetValue(mng, speed);
	}

	/// <summary>A background piece: its box gives its width, its child "Sprite" is what is shown.</summary>
	static GameObject Back(string name, float x, float y, float width)
	{
		return Prefab(name, go =>
		{
			go.transform.localPosition = new Vector3(x, y, 0);
			go.AddComponent<BoxCollider2D>().size = new Vector2(width, 1);
			go.AddComponent<Background>();
			Tk("Sprite", go.transform, name.ToLower());
		});
	}
}
