/*
 * Plays four-phone matches over the real-time service: the test delivers the other three phones'
 * messages by hand, steps the frames, and checks what this phone sends and shows. Each message is
 * one type byte followed by BitConverter bytes of its values, and Sent and Floats read back what
 * this phone put out, broadcasts having a null recipient. ToMatch brings a match to its scene
 * after the room's costume and ready exchange, Started adds every peer's level confirmation and
 * waits to the go, and Fly then runs frame by frame while tapping. Sent counts start from the
 * Service.sent.Clear calls in ToMatch or in the test, so their place decides what is counted.
 */
using System;
using System.Linq;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using Xunit;
using M = GamePlayManager.DataMessageType;

/// <summary>
/// The test plays the other three phones: ids p_x..p_z sort after this phone's p_me and make it the
/// sender, p_A..p_C sort before it and make it a peer of p_A.
/// </summary>
public class MatchTests : GameTest
{
	static RealTimeClient Service { get { return PlayGamesPlatform.Instance.RealTime; } }
	static GamePlayManager Game { get { return GamePlayManager.Instance; } }

	/// <summary>
	/// Builds the type byte followed by each float's four bytes in order; Msg(e_Position, 3, 1, 5,
	/// 0) is 1 + 4 × 4 = 17 bytes.
	/// </summary>
	static byte[] Msg(M type, params float[] values) { return new[] { (byte)type }.Concat(values.SelectMany(BitConverter.GetBytes)).ToArray(); }
	static byte[] Int(M type, int value) { return new[] { (byte)type }.Concat(BitConverter.GetBytes(value)).ToArray(); }
	static byte[] Bool(M type) { return new[] { (byte)type, (byte)1 }; }
	static void From(string id, byte[] data, bool reliable = true) { Service.Deliver("p_" + id, reliable, data); }
	/// <summary>
	/// A null recipient matches only messages sent to everyone, so broadcasts and direct sends to
	/// one phone are counted apart.
	/// </summary>
	static RealTimeClient.Sent[] Sent(M type, string to = null) { return Service.sent.Where(m => m.data[0] == (byte)type && m.to == to).ToArray(); }
	/// <summary>
	/// Reads the floats after the type byte: a 17-byte message gives (17 − 1) / 4 = 4 values, and a
	/// tail shorter than four bytes is dropped.
	/// </summary>
	static float[] Floats(byte[] data) { return Enumerable.Range(0, (data.Length - 1) / 4).Select(i => BitConverter.ToSingle(data, 1 + i * 4)).ToArray(); }
	static MyPlayer Ghost(string id) { return Engine.FindAll<MyPlayer>().First(p => p.MyId == "p_" + id); }

	/// <summary>Taps as a player would: until the run starts, then whenever the own ghost falls below the middle of the next gap.</summary>
	static void Fly(float seconds, Action everyFrame = null)
	{
		MyPlayer me = Ghost("me");
		// The frame count is seconds / Time.deltaTime rounded to the nearest whole frame; with a
		// delta of 1/60, Fly(1f) runs 60 frames.
		for (int i = 0; i < (int)Math.Round(seconds / Time.deltaTime); i++)
		{
			Vector3 p = me.transform.position;
			// x + 1 > p.x keeps obstacles up to one unit behind the ghost, so a pair it is still
			// passing counts; ordering by x and taking two gives the nearest pair.
			Obstarcle[] next = Engine.FindAll<Obstarcle>().Where(o => o.isActive && o.transform.position.x + 1 > p.x).OrderBy(o => o.transform.position.x).Take(2).ToArray();
			// With fewer than two such obstacles the target height is 1.
			float target = next.Length == 2 ? (next[0].transform.position.y + next[1].transform.position.y) / 2 : 1;
			// && binds before ||: the ghost taps when it is more than 0.8 below the target and not
			// rising, or on every 15th frame while IsFirstJump is false.
			if (p.y < target - 0.8f && me.rigidbody2D.velocity.y <= 0 || !me.IsFirstJump && i % 15 == 0) Host.Tap();
			if (everyFrame != null) everyFrame();
			// The callback's messages are delivered before this frame is stepped.
			Host.Step();
		}
	}

	/// <summary>From the menu through a quick match with the others into the match's scene.</summary>
	static void ToMatch(bool item, params string[] others)
	{
		StartAtMenu();
		Click("MainMenuManager.ClickMultyPlay");
		Wait(1f);
		Click("ModeSelectManager.OpenQuickSelectMode");
		Click(item ? "ModeSelectManager.ItemQuickMatch" : "ModeSelectManager.QuickMatch");
		Wait(1f);
		Service.Connect(others.Select(n => new Participant(n, "p_" + n, Participant.ParticipantStatus.Joined, new Player(n, n), true)).ToArray());
		// Each other phone answers with a 98 message of three -1 values, the [body, head,
		// accessory] form PlayGamesTests uses.
		foreach (string n in others) From(n, new byte[] { 98 }.Concat(new[] { -1, -1, -1 }.SelectMany(BitConverter.GetBytes)).ToArray());
		Wait(0.2f);
		// Then each sends ready (95 with a 1 byte); clearing sent right after drops the room's
		// traffic so that counts start from the match.
		foreach (string n in others) From(n, new byte[] { 95, 1 });
		Service.sent.Clear();
		Wait(2.2f);
	}

	/// <summary>A match at its "go", as the sender: every peer confirms the level.</summary>
	static void Started(bool item = false)
	{
		// x, y and z sort after p_me, which makes this phone the sender.
		ToMatch(item, "x", "y", "z");
		foreach (string n in new[] { "x", "y", "z" }) From(n, Bool(M.e_Received_ObstarcleData));
		// The first test reaches go 0.6 + 2 + 2.1 + 3 = 7.7 s after the confirmations, so 7.8 s is
		// just past it.
		Wait(7.8f);
		Assert.True(Game.isMultiGameStart);
	}

	static string[] Texts(UILabel[] labels) { return labels.Select(l => l.text).ToArray(); }

	/// <summary>The normal match to its end: x far ahead in score, y level with this phone in score and at
	/// the given distance from it, z silent.</summary>
	static void PlayToTheEnd(float yAhead)
	{
		Started();
		MyPlayer me = Ghost("me");
		Fly(60.5f, () =>
		{
			// x's 1000 keeps it first, while y copies this phone's current score every frame so
			// that the two stay level.
			From("x", Int(M.e_Score, 1000));
			From("y", Int(M.e_Score, Game.PlayersScore["p_me"]));
			// Every fifth frame x and y send their positions unreliably, x one unit ahead of this
			// ghost and y at yAhead from it.
			if (Time.frameCount % 5 == 0)
				foreach (string n in new[] { "x", "y" }) From(n, Msg(M.e_Position, me.transform.position.x + (n == "x" ? 1 : yAhead), 1, 5, 0), false);
		});
	}

	/// <summary>p_A's level: every gap from -1.5 to 2.5.</summary>
	static void PlainLevel()
	{
		// The first float of each e_Level message is the part index: parts 0 and 1 carry 64
		// heights each, 2.5 and -1.5.
		From("A", Msg(M.e_Level, new[] { 0f }.Concat(Enumerable.Repeat(2.5f, 64)).ToArray()));
		From("A", Msg(M.e_Level, new[] { 1f }.Concat(Enumerable.Repeat(-1.5f, 64)).ToArray()));
		// Part 2 carries 31 pairs of 22 + 6i and 0.5, from (22, 0.5) to (22 + 6 × 30, 0.5) = (202,
		// 0.5).
		From("A", Msg(M.e_Level, new[] { 2f }.Concat(Enumerable.Range(0, 31).SelectMany(i => new[] { 22f + 6 * i, 0.5f })).ToArray()));
		// Background number 1 shows as BackgroundMng_2, by the number-plus-one rule checked in the
		// next test.
		From("A", Int(M.e_BackGroundNum, 1));
	}

	[Fact]
	public void TheSenderSharesLevelBackgroundAndClockThenEveryoneGoes()
	{
		ToMatch(false, "x", "y", "z");
		// Right after ToMatch the sender has broadcast three level parts and one sender id.
		Assert.Equal(3, Sent(M.e_Level).Length);
		Assert.Single(Sent(M.e_Sender_ID));
		int background = BitConverter.ToInt32(Sent(M.e_BackGroundNum).Single().data, 1);
		Assert.True(Shown("BackgroundMng_" + (background + 1)));

		// A peer's request for part 2 is answered with that part again, sent to p_y alone with the
		// same bytes as the broadcast; the background request works the same way.
		From("y", Int(M.e_ReQuestObstarcleData, 2));
		Assert.Equal(Sent(M.e_Level)[2].data, Sent(M.e_Level, "p_y").Single().data);
		From("y", new[] { (byte)M.e_ReQuest_BackgroundNum });
		Assert.Equal(Sent(M.e_BackGroundNum).Single().data, Sent(M.e_BackGroundNum, "p_y").Single().data);

		foreach (string n in new[] { "x", "y", "z" }) From(n, Bool(M.e_Received_ObstarcleData));
		Wait(0.6f);
		// The clock goes out unreliably, and the start time is the first clock value plus 2.5 s,
		// compared to one decimal place.
		Assert.Contains(Sent(M.e_Time), m => !m.reliable);
		float start = Floats(Sent(M.e_ReadyToStart).Single().data)[0];
		Assert.Equal(Floats(Sent(M.e_Time).First().data)[0] + 2.5f, start, 1);
		// Loading ends between 0.6 and 2.6 s after the confirmations; the count shows 3 at 4.7 s
		// and go at 7.7 s, and the Ready object is hidden a second later.
		Assert.False(GamePlay.SceneManager.IsLoadDone);
		Wait(2f);
		Assert.True(GamePlay.SceneManager.IsLoadDone);
		Wait(2.1f);
		Assert.Equal("3", Find<GamePlayUI>().m_ReadyLabel.text);
		Assert.True(Shown("Ready"));
		Wait(3f);
		Assert.Equal("go", Find<GamePlayUI>().m_ReadyLabel.text);
		Assert.True(Game.isMultiGameStart);
		Wait(1f);
		Assert.False(Shown("Ready"));
	}

	[Fact]
	public void APeerAsksAgainForWhatItLacksThenLaysTheSameColumns()
	{
		// A, B and C sort before p_me, so this phone is a peer that takes its level from p_A.
		ToMatch(false, "A", "B", "C");
		// With only part 0 in, after 1.1 s the peer has asked p_A for parts 1 and 2 and for the
		// background, and has not confirmed.
		From("A", Msg(M.e_Level, new[] { 0f }.Concat(Enumerable.Repeat(2.5f, 64)).ToArray()));
		Wait(1.1f);
		Assert.Equal(new[] { 1, 2 }, Sent(M.e_ReQuestObstarcleData, "p_A").Select(m => BitConverter.ToInt32(m.data, 1)));
		Assert.Single(Sent(M.e_ReQuest_BackgroundNum, "p_A"));
		Assert.Empty(Sent(M.e_Received_ObstarcleData, "p_A"));

		PlainLevel();
		Wait(0.1f);
		// The confirmation goes out once, only after every part and the background have arrived.
		Assert.Single(Sent(M.e_Received_ObstarcleData, "p_A"));
		Assert.True(Shown("BackgroundMng_2"));
		// The first sync adds half the time since the app started; the next ones only half their gap.
		From("A", Msg(M.e_Time, 2f), false);
		Host.Step();
		From("A", Msg(M.e_Time, 2f), false);
		// With the start at clock 3, loading has not finished a second later, and has finished 0.1
		// s after a clock value of 3 arrives.
		From("A", Msg(M.e_ReadyToStart, 3f));
		Wait(1f);
		Assert.False(GamePlay.SceneManager.IsLoadDone);
		From("A", Msg(M.e_Time, 3f), false);
		Wait(0.1f);
		Assert.True(GamePlay.SceneManager.IsLoadDone);
		Wait(5.2f);
		Assert.True(Game.isMultiGameStart);

		Fly(3f);
		// After 3 s of flight the nearest active obstacle stands at x 16, and every active
		// obstacle sits at y 7 or -6.
		Obstarcle[] pumpkins = Engine.FindAll<Obstarcle>().Where(o => o.isActive).OrderBy(o => o.transform.position.x).ToArray();
		Assert.Equal(16f, pumpkins[0].transform.position.x, 3);
		Assert.All(pumpkins, p => Assert.Equal(p.transform.position.y > 0 ? 7f : -6f, p.transform.position.y, 3));
	}

	[Fact]
	public void PositionsAndScoresGoBothWaysAndTheClockRuns()
	{
		Started();
		Service.sent.Clear();
		float camera = Camera.main.transform.position.x;
		// x's positions, sent every fifth frame at camera + 2, put its ghost exactly at that x and
		// at y 1.
		Fly(1f, () => { if (Time.frameCount % 5 == 0) From("x", Msg(M.e_Position, camera + 2, 1, 5, 0), false); });
		// This phone sends its own position unreliably about ten times in that second; 9 to 11
		// allows for frame rounding.
		Assert.InRange(Sent(M.e_Position).Count(m => !m.reliable), 9, 11);
		Assert.Equal(new Vector2(camera + 2, 1), (Vector2)Ghost("x").transform.position);
		Assert.True(Shown("PlayTime"));
		// The play time counts down, showing 58 here and 56 some 2.5 s later.
		Assert.Equal("58", Find<GamePlayUI>().m_PlayTimeLabel.text);

		// x runs far ahead: it is shown as an arrow at the right edge; y scores once, then is silent.
		From("x", Int(M.e_Score, 3));
		From("y", Int(M.e_Score, 2));
		Assert.Equal(2, Game.PlayersScore["p_y"]);
		// x is sent 15 units past the camera every fifth frame; its ghost is then held near camera
		// + 3, with its arrow flipped and its character hidden.
		Fly(2.5f, () => { if (Time.frameCount % 5 == 0) From("x", Msg(M.e_Position, Camera.main.transform.position.x + 15, 1, 5, 0), false); });
		MyPlayer x = Ghost("x");
		Assert.False(x.isInCamera);
		Assert.True(Shown(x.name) && !x.transform.Find("character").gameObject.activeSelf);
		Assert.True(x.transform.Find("Arrow").GetComponent<tk2dSprite>().FlipX);
		Assert.Equal(Camera.main.transform.position.x + 3, x.transform.position.x, 1);
		// x keeps its 3, while y, silent since its score of 2, is back at 0.
		Assert.Equal(3, Game.PlayersScore["p_x"]);
		Assert.Equal(0, Game.PlayersScore["p_y"]);
		// This phone's own score goes out reliably.
		Assert.Contains(Sent(M.e_Score), m => m.reliable);
		Assert.Equal("56", Find<GamePlayUI>().m_PlayTimeLabel.text);
	}

	[Fact]
	public void TheNormalMatchEndsWithRanksRowsAndTheStreakThatSaveMePutsBack()
	{
		// A stored streak of 3 drops to 0 after the loss to x, and SaveMe puts it back before mode
		// select loads.
		PlayerPrefs.SetInt("WinCount", 3);
		PlayToTheEnd(2f);
		GamePlayUI ui = Find<GamePlayUI>();
		Assert.True(Shown("MultiResultWindow"));
		Assert.False(Shown("ResultWindow") || Shown("Reward"));
		// The round label is the stored streak plus one: 3 gives Round 4, and the item test's 2
		// gives Item round 3.
		Assert.Equal("Round 4", ui.m_RoundLabel.text);
		Assert.Equal(new[] { "1", "2", "3", "4" }, Texts(ui.m_RowRank));
		string mine = Game.PlayersScore["p_me"].ToString();
		// Rows sort by score: x's 1000, then the two level scores, then silent z at 0; in this
		// level tie, y, 2 ahead, takes row 2 and this phone row 3.
		Assert.Equal(new[] { "1000", mine, mine, "0" }, Texts(ui.m_RowScore));
		Assert.Equal((Color)new Color32(202, 203, 203, 255), ui.m_RowRank[0].color);
		Assert.Equal(new[] { true, true, false, false }, ui.m_RowWin.Select(w => w.activeSelf));
		Assert.Equal(new[] { false, false, true, false }, ui.m_RowSelf.Select(w => w.activeSelf));
		Assert.Equal(0, UserData.WinCount);
		Assert.Equal("BGM_Result", Find<AudioSource>().clip.name);
		// After 60.5 s of flight the clock shows 0.
		Assert.Equal("0", ui.m_PlayTimeLabel.text);

		Click("GamePlayManager.SaveMe");
		Wait(1f);
		Assert.Equal(3, UserData.WinCount);
		Assert.Equal(StringData.Scene.ModeSelect, Application.loadedLevelName);
	}

	[Fact]
	public void TheItemMatchGivesUsesAndFinishesByArrival()
	{
		// Finishing second raises the item streak from 2 to 3.
		PlayerPrefs.SetInt("Item_WinCount", 2);
		Started(true);
		GamePlayUI ui = Find<GamePlayUI>();
		Assert.True(Shown("MiniMap") && ui.m_MiniMapChars.All(c => c.activeSelf));
		Assert.Equal(ui.m_MiniMapChars[0].transform, ui.m_MiniMapSelf.transform.parent);
		MyPlayer me = Ghost("me");

		// An item box gives an item; the item button uses it on everyone.
		Item box = null;
		// Flies in 0.1 s steps, up to 100 times, until an active item box is found; the box is
		// then moved onto the ghost for the next frame.
		for (int i = 0; i < 100 && box == null; i++) { Fly(0.1f); box = Engine.FindAll<Item>().FirstOrDefault(b => b.Kind == ItemManager.E_Kind.Item && b.Active); }
		box.transform.position = me.transform.position;
		Fly(0.1f);
		ItemManager.E_KindOfItem got = ItemManager.Instance.CurrItem;
		Assert.NotEqual(ItemManager.E_KindOfItem.None, got);
		Assert.True(Shown("ItemIcon"));
		Click("GamePlayUI.ButtonClick_Item");
		// The broadcast's type byte is e_UseItem_Bomb + item − 1, so an item of value 1 sends
		// e_UseItem_Bomb itself.
		Assert.Single(Service.sent, m => m.to == null && m.data[0] == (byte)M.e_UseItem_Bomb + (int)got - 1);
		Assert.False(Shown("ItemIcon"));

		// The others' items: fog and paint on the screen, a bomb on the ghost, a mine in its way.
		Vector3 at = me.transform.position;
		From("z", Msg(M.e_UseItem_Fog, at.x + 5, 0));
		From("z", new[] { (byte)M.e_UseItem_Paint });
		From("y", Msg(M.e_UseItem_Bomb, at.x, at.y));
		From("x", Msg(M.e_UseItem_Mine, at.x + 9, 0));
		Fly(0.1f);
		// The bomb sent at the ghost's own spot hits it at once.
		Assert.True(me.isColl);
		Assert.Contains(Engine.FindAll<ParticleSystem>(), p => p.name == "Explosion(Clone)" && p.isPlaying);
		Assert.Contains(Engine.FindAll<Item>(), f => f.Kind == ItemManager.E_Kind.Mine && f.Active && f.transform.position == new Vector3(at.x + 9, 0, 0));
		Fly(0.6f);
		Assert.Contains(Engine.FindAll<Item>(), f => f.Kind == ItemManager.E_Kind.Fog && f.Active && f.animation.isPlaying);
		Assert.Contains(Engine.FindAll<Item>(), f => f.Kind == ItemManager.E_Kind.Paint && f.transform.position.y < 400);

		// x finishes first; this phone at 40 points and the flag; y after it.
		From("x", new[] { (byte)M.e_GameOver });
		Assert.False(Shown(Ghost("x").name));
		// Flies up to 70 s, one second at a time, until this phone has 40 points; the pennant then
		// shows, and its mini-map marker sits near 380 to 400.
		for (int i = 0; i < 70 && Game.PlayersScore["p_me"] < 40; i++) Fly(1f);
		Assert.True(Shown("Pennant"));
		Assert.InRange(ui.m_MiniMapChars[0].transform.localPosition.x, 380f, 400f);
		// The result window is not up at arrival but is up within 2 s, when this phone broadcasts
		// its own game over once.
		Assert.False(Shown("MultiResultWindow"));
		Fly(2f);
		Assert.True(Shown("MultiResultWindow"));
		Assert.Single(Sent(M.e_GameOver));
		From("y", new[] { (byte)M.e_GameOver });
		// z never finished and gets an empty rank, while this phone holds row 2 behind x.
		Assert.Equal(new[] { "1", "2", "3", "" }, Texts(ui.m_RowRank));
		Assert.Equal(new[] { true, true, false, false }, ui.m_RowWin.Select(w => w.activeSelf));
		Assert.True(ui.m_RowSelf[1].activeSelf);
		Assert.Equal(3, UserData.Item_WinCount);
		Assert.Equal("Item round 3", ui.m_RoundLabel.text);
	}

	[Fact]
	public void FeverGoesToEveryoneAndTheRemoteGhostShowsIt()
	{
		Started();
		MyPlayer me = Ghost("me"), x = Ghost("x");
		Fly(1f);
		for (int i = 0; i < 7; i++)
		{
			// Seven stars moved onto the ghost one at a time, then Go broadcasts the fever with a
			// 1 flag and makes this phone unbeatable.
			Engine.FindAll<Item>().First(s => s.Kind == ItemManager.E_Kind.Star).transform.position = me.transform.position;
			Fly(0.1f);
		}
		Click("GamePlayUI.ButtonClick_Go");
		Assert.Equal(new byte[] { (byte)M.e_GoBlackMagic, 1 }, Sent(M.e_GoBlackMagic).Single().data);
		Assert.True(me.isUnbeatable);

		// x is placed one unit ahead so that its ghost is in camera when its fever arrives.
		From("x", Msg(M.e_Position, me.transform.position.x + 1, 1, 5, 0), false);
		From("x", Bool(M.e_GoBlackMagic));
		Fly(0.5f);
		Assert.True(x.IsFeverPlaying && x.isInCamera);
		Assert.True(x.transform.Find("FeverChar").gameObject.activeSelf);
		Assert.False(x.transform.Find("character").gameObject.activeSelf);
		// Six seconds later both fevers are over.
		Fly(6f);
		Assert.False(x.IsFeverPlaying || me.isUnbeatable);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void GoingToTheBackgroundLeavesTheRoomAndAStartedQuickMatchsStreak(bool started)
	{
		PlayerPrefs.SetInt("WinCount", 3);
		if (started) Started();
		else ToMatch(false, "x", "y", "z");
		Engine.ApplicationPause(true);
		Assert.False(Service.IsRoomConnected());
		Wait(1f);
		Assert.Equal(StringData.Scene.MainMenu, Application.loadedLevelName);
		Assert.Equal(new[] { GameState.MainMenu }, States);
		// The streak of 3 survives a pause before the go but is lost to one after it.
		Assert.Equal(started ? 0 : 3, UserData.WinCount);
	}

	[Fact]
	public void TheSenderLeavesAfterFiveRequestsToAPeerThatNeverConfirms()
	{
		// Only z never confirms: it alone is asked again, four times by 24.5 s and a fifth time by
		// 25.1 s, when the room is left and the main menu loads.
		ToMatch(false, "x", "y", "z");
		From("x", Bool(M.e_Received_ObstarcleData));
		From("y", Bool(M.e_Received_ObstarcleData));
		Wait(24.5f);
		Assert.Equal(4, Sent(M.e_ReQuest_Received_ObstarcleData, "p_z").Length);
		Assert.Empty(Sent(M.e_ReQuest_Received_ObstarcleData, "p_x"));
		Assert.True(Service.IsRoomConnected());
		Wait(0.6f);
		Assert.Equal(5, Sent(M.e_ReQuest_Received_ObstarcleData, "p_z").Length);
		Assert.False(Service.IsRoomConnected());
		Wait(1f);
		Assert.Equal(StringData.Scene.MainMenu, Application.loadedLevelName);
	}

	[Theory]
	[InlineData(4, 5)]
	[InlineData(19, 0)]
	public void ATieGoesToTheOneAheadAndEveryFifthStraightWinIsRewarded(int streak, int after)
	{
		// Level in score, this phone is 2 ahead of y and takes row 2 with a win; a streak of 4
		// ends at 5, 19 ends at 0, and both show the reward.
		PlayerPrefs.SetInt("WinCount", streak);
		PlayToTheEnd(-2f);
		GamePlayUI ui = Find<GamePlayUI>();
		Assert.True(ui.m_RowSelf[1].activeSelf && ui.m_RowWin[1].activeSelf);
		Assert.Equal(after, UserData.WinCount);
		Assert.True(Shown("Reward"));
	}
}
