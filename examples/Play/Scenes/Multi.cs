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
		room.PlayerChars = Array(4, Ghost);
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

	/// <summary>Ghost i of the room; the others are clear until they join.</summary>
	static Char_Info Ghost(int i)
	{
		GameObject go = Obj("Char" + (i + 1));
		Char_Info c = Character(go, go.transform, i + 1, i);
		if (i > 0)
			foreach (tk2dSprite sprite in c.GetComponentsInChildren<tk2dSprite>(true)) sprite.color = new Color(1, 1, 1, 0);
		return c;
	}
}
