// The multiplayer screens: mode select (quick match, invite friends, invitation inbox) and the
// standby room where four players gather before a match.
using UnityEngine;
using static Build;

public static partial class Scenes
{
	[Scene(StringData.Scene.ModeSelect)]
	static void BuildModeSelect()
	{
		Transform root = Obj("UI Root").transform;
		ModeSelectManager mode = Add<ModeSelectManager>("ModeSelectManager");
		string[] modes = { "QuickMatchButton", "InviteButton", "InvitationButton" };
		mode.btnCols = Array(3, i => Button(modes[i], root).GetComponent<Collider>());
		Button("AchievementButton", root);
		Button("BackButton", root);
		SoundToggle(root);

		// Normal or item mode, for a quick match or an invitation.
		mode.SelectWindow = Obj("SelectWindow", root, false);
		Transform window = mode.SelectWindow.transform;
		Button("CloseButton", window);
		Transform normal = Button("NormalButton", window).transform;
		mode.normal_round = Sprite("NormalRound", normal, "round_normal").gameObject;
		mode.normal_Label = Label("NormalLabel", normal, "Normal").transform;
		Transform item = Button("ItemButton", window).transform;
		mode.item_round = Sprite("ItemRound", item, "round_item").gameObject;
		mode.item_Label = Label("ItemLabel", item, "Item").transform;
	}

	[Scene(StringData.Scene.MultiRoom)]
	static void BuildMultiRoom()
	{
		Transform root = Obj("UI Root").transform;
		RoomInfoManager room = Add<RoomInfoManager>("RoomInfoManager");
		room.Players = Array(4, i => PlayerSlot(i, root));
		room.PlayerChars = Array(4, i => Character(i));
		room.indicators = Array(3, i => Sprite("Indicator" + (i + 2), root, "indicator").gameObject);
		SoundToggle(root);
		Button("BackButton", root);
	}

	/// <summary>A player's place: waiting until someone joins it, then the name and state; the first is this phone's.</summary>
	static PlayerInfo PlayerSlot(int i, Transform root)
	{
		PlayerInfo info = Add<PlayerInfo>("Player" + (i + 1), root);
		info.waitObj = Sprite("Wait", info.transform, "waiting", i > 0).gameObject;
		info.connectObj = Obj("Connect", info.transform, i == 0);
		info.userName = Label("Name", info.connectObj.transform);
		info.userState = Label("State", info.connectObj.transform);
		return info;
	}

	/// <summary>Ghost i (1 to 4 in sprite names) with its costume slots and four tails; the others are clear until they join.</summary>
	static Char_Info Character(int i)
	{
		Char_Info c = Add<Char_Info>("Char" + (i + 1));
		string n = (i + 1).ToString();
		c.o_body = Tk("Ghost", c.transform, n);
		c.o_hand1 = Tk("Hand1", c.o_body.transform, n + "a2");
		c.o_hand2 = Tk("Hand2", c.o_body.transform, n + "a");
		c.body = Tk("Body", c.o_body.transform);
		c.head = Tk("Head", c.o_body.transform);
		Tk("Head2", c.head.transform, null, false);
		c.acce = Tk("Acce", c.o_body.transform);
		c.acce2 = Tk("Acce2", c.acce.transform, null, false);
		foreach (tk2dSprite costume in new[] { c.body, c.head, c.acce, c.acce2 }) costume.renderer.enabled = false;
		if (i > 0)
			foreach (tk2dSprite sprite in c.GetComponentsInChildren<tk2dSprite>(true)) sprite.color = new Color(1, 1, 1, 0);
		ParticleSystem[] tails = Array(4, t => Add<ParticleSystem>("Tail" + (t + 1), c.transform, t == i));
		c.tail_blue = tails[0];
		c.tail_yellow = tails[1];
		c.tail_pink = tails[2];
		c.tail_white = tails[3];
		return c;
	}
}
