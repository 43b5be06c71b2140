/*
 * Covers everything before a match on the real-time service: quick match and invitations, the
 * costume and ready exchange, a failed room, the debug keys, and the back and sound controls.
 * Peers come from Peer, and their messages are a type byte followed by BitConverter int bytes,
 * delivered straight into the service. The checks read what the game asked of the service (its
 * request and variant) and the sent list, where a null recipient means a broadcast.
 */
using System;
using System.Linq;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using Xunit;

public class PlayGamesTests : GameTest
{
	static RealTimeClient Service { get { return PlayGamesPlatform.Instance.RealTime; } }

	static Participant Peer(string name)
	{
		// The id is the name prefixed with p_, the form used by SentTo and the Deliver calls.
		return new Participant(name, "p_" + name, Participant.ParticipantStatus.Joined, new Player(name, name), true);
	}

	static byte[] Message(byte type, params int[] values)
	{
		// Message(98, 1, 9, 100) is 1 + 3 × 4 = 13 bytes.
		return new[] { type }.Concat(values.SelectMany(BitConverter.GetBytes)).ToArray();
	}

	static int SentTo(string id, byte type) { return Service.sent.Count(m => m.to == id && m.data[0] == type); }
	/// <summary>
	/// Only broadcasts whose whole payload is the type byte plus one flag byte, 1 for true, match.
	/// </summary>
	static bool SentToAll(byte type, bool value) { return Service.sent.Any(m => m.to == null && m.data.SequenceEqual(new[] { type, (byte)(value ? 1 : 0) })); }

	static void ToModeSelect()
	{
		StartAtMenu();
		Click("MainMenuManager.ClickMultyPlay");
		Wait(1f);
	}

	[Theory]
	[InlineData("QuickMatch", 0, GameState.MultiPlay)]
	[InlineData("ItemQuickMatch", 100, GameState.MultiPlay_Item)]
	public void QuickMatchGathersFourPlayersAndStartsTheMatch(string button, int variant, GameState match)
	{
		ToModeSelect();
		Assert.Equal(StringData.Scene.ModeSelect, Application.loadedLevelName);
		Click("ModeSelectManager.OpenQuickSelectMode");
		Assert.True(Shown("NormalRound"));
		Click("ModeSelectManager." + button);
		Wait(1f);
		Assert.Equal(StringData.Scene.MultiRoom, Application.loadedLevelName);
		// A quick match asks the service with variant 0, or 100 for the item match.
		Assert.Equal("QuickMatch", Service.request);
		Assert.Equal(variant, Service.variant);

		Service.Connect(Peer("Ann"), Peer("Bob"), Peer("Cy"));
		Wait(0.15f);
		Assert.Equal(new[] { "Ann", "Bob", "Cy" }, Find<RoomInfoManager>().Players.Skip(1).Select(p => p.userName.text));
		// Each connected peer is asked once for its costume with a 97 message.
		Assert.All(new[] { "p_Ann", "p_Bob", "p_Cy" }, id => Assert.Equal(1, SentTo(id, 97)));

		// Costumes come back as [body, head, accessory]; a peer that has not answered is asked again.
		Service.Deliver("p_Ann", true, Message(98, 1, 9, 100));
		Service.Deliver("p_Bob", true, Message(98, -1, -1, -1));
		Wait(0.1f);
		// Ann and Bob answered within 0.1 s and Cy did not, so only Cy has been asked again.
		Assert.Equal(2, SentTo("p_Cy", 97));
		Assert.Equal(1, SentTo("p_Ann", 97));
		Assert.True(Shown("Indicator2"));
		Service.Deliver("p_Cy", true, Message(98, 2, -1, -1));
		Wait(1f);
		Char_Info ann = Find<RoomInfoManager>().PlayerChars[1];
		// Ann's values 1, 9 and 100 come out as these sprite names, the head's child sprite
		// carrying the second head name.
		Assert.Equal(new[] { "014_bear_body", "009_cat_head", "009_cat_head_02", "101_elvis_acc" },
			new[] { ann.body.spriteName, ann.head.spriteName, ann.head.transform.GetChild(0).GetComponent<tk2dSprite>().spriteName, ann.acce.spriteName });
		Assert.True(ann.o_body.color.a > 0.99f);
		Assert.Equal(new[] { 2, -1, -1 }, GamePlay.GameManager.UserCostumes["p_Cy"]);
		// With every costume in, this phone broadcasts the item flag, true only for variant 100,
		// and its own ready.
		Assert.True(SentToAll(96, variant == 100) && SentToAll(95, true));
		Assert.False(Shown("Indicator2"));

		// The match begins 2 s after every other peer's ready.
		Service.Deliver("p_Ann", true, Message(95, 1));
		Service.Deliver("p_Bob", true, Message(95, 1));
		// Two of three readies do not start the match after 2.5 s; 2 s after Cy's, the match state
		// sits on top of standby room, mode select and main menu.
		Wait(2.5f);
		Assert.Equal(GameState.StandbyRoom, States[0]);
		Service.Deliver("p_Cy", true, Message(95, 1));
		Wait(2f);
		Assert.Equal(new[] { match, GameState.StandbyRoom, GameState.ModeSelect, GameState.MainMenu }, States);
		Assert.False(GamePlay.SceneManager.IsLoadDone);
	}

	[Fact]
	public void APeerAskingForCostumesGetsBodyHeadAccessoryInTheRoom()
	{
		StartAtMenu();
		// The bought item fills only the head slot, so the costume answer carries 9 there and -1
		// for body and accessory.
		BuyInTheShop(9, 1);
		Click("MainMenuManager.ClickMultyPlay");
		Wait(0.5f);
		Click("ModeSelectManager.QuickMatch");
		// A request arriving as the button is pressed gets no answer; one arriving a second later
		// gets exactly one.
		Service.Deliver("p_Ann", true, Message(97, 1));
		Assert.Equal(0, SentTo("p_Ann", 98));
		Wait(1f);
		Service.Deliver("p_Ann", true, Message(97, 1));
		Assert.Equal(Message(98, -1, 9, -1), Service.sent.Single(m => m.to == "p_Ann").data);
	}

	[Fact]
	public void AFailedRoomShowsTheFailedToast()
	{
		ToModeSelect();
		Click("ModeSelectManager.QuickMatch");
		Wait(1f);
		// A failed room shows the popup without an accept button, and it is gone 5 s later.
		Service.Fail();
		Wait(0.1f);
		Assert.True(Shown("InvitePopup"));
		Assert.False(Shown("AcceptButton"));
		Wait(5f);
		Assert.Null(Obj("InvitePopup"));
	}

	[Theory]
	[InlineData("QuickMatch", false)]
	[InlineData("ItemQuickMatch", true)]
	public void InviteFriendsAndTheInboxHoldTheButtons(string button, bool item)
	{
		ToModeSelect();
		Click("ModeSelectManager.OpenInviteSelectMode");
		Assert.False(Shown("NormalRound"));
		// Invite mode hides the round choice and moves the item label to y 10.
		Assert.Equal(10f, Find<ModeSelectManager>().item_Label.localPosition.y);
		Click("ModeSelectManager." + button);
		Assert.Equal("Invite", Service.request);
		Assert.Equal(item, GamePlay.GameManager.isItemPlay);
		Assert.False(GamePlay.GameManager.isQuickMatch);
		Collider[] buttons = Find<ModeSelectManager>().btnCols;
		Wait(2.4f);
		// For the first 2.4 s the invite request holds every mode button disabled.
		Assert.DoesNotContain(buttons, b => b.enabled);
		// Past the hold the select window still stands over them; closing it frees them.
		Wait(0.2f);
		Assert.DoesNotContain(buttons, b => b.enabled);
		Click("ModeSelectManager.CloseSelectWindow");
		Assert.All(buttons, b => Assert.True(b.enabled));

		Click("ModeSelectManager.Invitation");
		Assert.Equal("Inbox", Service.request);
		Assert.DoesNotContain(buttons, b => b.enabled);
		// The inbox holds the buttons for 2.6 s, after which they are enabled again.
		Wait(2.6f);
		Assert.All(buttons, b => Assert.True(b.enabled));

		// A friend accepts: the room connects and the standby room opens.
		Service.Connect(Peer("Ann"));
		Wait(1f);
		Assert.Equal(StringData.Scene.MultiRoom, Application.loadedLevelName);
		PlayerInfo[] players = Find<RoomInfoManager>().Players;
		Assert.Equal("Ann", players[1].userName.text);
		// With only Ann joined, the third slot shows its waiting object.
		Assert.True(players[2].waitObj.activeSelf);
	}

	[Fact]
	public void AnInvitationShowsThePopupAndAcceptJoinsTheRoom()
	{
		StartAtMenu();
		// An invitation at the menu names its sender in the popup, and accepting passes the
		// invitation's id to the service.
		PlayGamesPlatform.Instance.DeliverInvitation(new Invitation(Invitation.InvType.RealTime, "inv_1", Peer("Ann"), 0));
		Wait(0.1f);
		Assert.Equal("Ann invited you to a race!", Find<InvitePopup>().msgString.text);
		Assert.True(Shown("AcceptButton"));
		Click("InvitePopup.AcceptInvite");
		Assert.Equal("Accept inv_1", Service.request);

		Service.Connect(Peer("Ann"), Peer("Bob"));
		Wait(1f);
		Assert.Equal(StringData.Scene.MultiRoom, Application.loadedLevelName);
		// Joining from the menu puts only the standby room on top of it.
		Assert.Equal(new[] { GameState.StandbyRoom, GameState.MainMenu }, States);
		Assert.Equal("Bob", Find<RoomInfoManager>().Players[2].userName.text);

		// The inviter's item mode reaches the invited phone.
		Service.Deliver("p_Ann", true, Message(96, 1));
		Service.Deliver("p_Ann", true, Message(98, -1, -1, -1));
		Service.Deliver("p_Bob", true, Message(98, -1, -1, -1));
		Service.Deliver("p_Ann", true, Message(95, 1));
		Service.Deliver("p_Bob", true, Message(95, 1));
		Wait(2.2f);
		Assert.Equal(GameState.MultiPlay_Item, States[0]);
	}

	[Fact]
	public void TheDebugKeysShowAToastAndASampleInvitation()
	{
		StartAtMenu();
		// Space shows a toast with no accept button, gone after 5 s; the slash key then shows a
		// sample invitation whose accept button appears by 6.6 s and which is gone by 7.2 s.
		Host.Key(KeyCode.Space);
		Wait(0.1f);
		Assert.Equal("100 km cleared!", Find<InvitePopup>().msgString.text);
		Assert.False(Shown("AcceptButton"));
		Wait(5f);
		Assert.Null(Obj("InvitePopup"));

		Host.Key(KeyCode.Slash);
		Wait(0.1f);
		Assert.Equal("Display Name invited you to a race!", Find<InvitePopup>().msgString.text);
		Wait(6.5f);
		Assert.True(Shown("AcceptButton"));
		Wait(0.6f);
		Assert.Null(Obj("InvitePopup"));
	}

	[Fact]
	public void BackAndSoundOnModeSelectAndTheRoom()
	{
		ToModeSelect();
		Click("ModeSelectManager.ClickSound");
		// Each sound button toggles AudioListener.volume between 0 and 1, and the room's toggle
		// shows the state carried over from mode select.
		Assert.Equal(0f, AudioListener.volume);
		Click("ModeSelectManager.QuickMatch");
		Wait(1f);
		Assert.False(Find<UIToggle>().value);
		Click("RoomInfoManager.ClickSound");
		Assert.Equal(1f, AudioListener.volume);
		Service.Connect(Peer("Ann"), Peer("Bob"), Peer("Cy"));
		// The back button leaves the connected room and returns to mode select, whose toggle shows
		// sound on again.
		Click("RoomInfoManager.BackButton");
		Assert.False(Service.IsRoomConnected());
		Wait(1f);
		Assert.Equal(new[] { GameState.ModeSelect, GameState.MainMenu }, States);
		Assert.True(Find<UIToggle>().value);

		// The back key leaves the room's scene but not the room; mode select's back leaves both.
		Click("ModeSelectManager.QuickMatch");
		Wait(1f);
		Service.Connect(Peer("Ann"), Peer("Bob"), Peer("Cy"));
		Host.Key(KeyCode.Escape);
		Wait(1f);
		Assert.Equal(StringData.Scene.ModeSelect, Application.loadedLevelName);
		Click("ModeSelectManager.BackButton");
		Assert.False(Service.IsRoomConnected());
		Wait(1f);
		Assert.Equal(new[] { GameState.MainMenu }, States);
		Assert.Equal(StringData.Scene.MainMenu, Application.loadedLevelName);
	}
}
