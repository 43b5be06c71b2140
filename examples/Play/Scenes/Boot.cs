// The boot, logo and main-menu scenes, and the prefabs the boot object hands on (loading screen,
// invite popup).
using System;
using UnityEngine;
using static Build;

public static partial class Scenes
{
	/// <summary>One object with the managers; WholeGameManager keeps it for the whole run.</summary>
	[Scene(Host.Boot)]
	static void BuildBoot()
	{
		GameObject go = Obj("GameManager");
		// WholeGameManager's font is a UIFont component on this same object, so the font lives
		// exactly as long as the manager does.
		go.AddComponent<WholeGameManager>().font = go.AddComponent<UIFont>();
		SoundManager sound = go.AddComponent<SoundManager>();
		// One empty clip per SoundList member: the array's length is the member count, and index i
		// is cast back to SoundList to name clip i, so a member with value 2 gets a clip named
		// after it in slot 2.
		sound.m_Clips = Array(Enum.GetValues(typeof(SoundManager.SoundList)).Length, i => Clip(((SoundManager.SoundList)i).ToString()));
		// The loading screen is handed over as a prefab built here, once, when the boot scene is
		// built; the manager only ever gets clones of it.
		go.AddComponent<SceneControlManager>().m_pf_Loading = LoadingPrefab();
		go.AddComponent<GoogleServiceManager>().m_invitePopup = InvitePopupPrefab();
		go.AddComponent<XmlLoader>();
		go.AddComponent<AndroidManager>();
		go.AddComponent<ErrorReport>();
	}

	static GameObject LoadingPrefab()
	{
		// Prefab runs this body on the new root object, so LoadingSceneManager sits on the root
		// and the label is its child.
		return Prefab("Loading", go =>
		{
			go.AddComponent<LoadingSceneManager>();
			Label("LoadingLabel", go.transform, "Loading...");
		});
	}

	static GameObject InvitePopupPrefab()
	{
		return Prefab("InvitePopupRoot", root =>
		{
			// The popup is a child of the root object, and its Animation, back sprite, message
			// label and button all hang under the popup itself.
			InvitePopup popup = Add<InvitePopup>("InvitePopup", root.transform);
			popup.OpenUIAni = Anim(popup.gameObject, "InvitePopupAni");
			popup.back = Sprite("Back", popup.transform, "popup_back");
			popup.msgString = Label("Message", popup.transform);
			// The CustomLocalization goes on the message label's own object, next to the UILabel
			// it sets.
			popup.localization = popup.msgString.gameObject.AddComponent<CustomLocalization>();
			// Button uses its name as its sprite name as well, so this sprite is named
			// AcceptButton; the accept label is a child of the button.
			popup.btn = Button("AcceptButton", popup.transform);
			Label("AcceptLabel", popup.btn.transform, "Accept");
		});
	}

	[Scene(StringData.Scene.Logo)]
	static void BuildLogo()
	{
		GameObject go = Obj("LogoSceneManager");
		go.AddComponent<LogoSceneManager>().LogoBGM = Clip("BGM_Logo");
		Sprite("Logo", go.transform, "logo");
	}

	[Scene(StringData.Scene.MainMenu)]
	static void BuildMainMenu()
	{
		// The manager below gets its own root object instead of going under UI Root.
		Transform root = Obj("UI Root").transform;
		MainMenuManager menu = Add<MainMenuManager>("MainMenuManager");
		menu.MainBGM = Clip("BGM_Main");
		menu.IntroBGM = Clip("BGM_Intro");

		// The menu itself.
		menu.main = Obj("Main", root);
		Transform main = menu.main.transform;
		Sprite("Title", main, "title");
		foreach (string name in new[] { "SinglePlayButton", "MultiPlayButton", "ShopButton", "JackpotButton", "LeaderBoardButton", "AchievementButton", "AnnounceButton" })
			Button(name, main);
		// The free-spin mark starts hidden.
		menu.m_jackpotFree = Sprite("JackpotFree", main, "jackpot_free", false).gameObject;
		menu.SigninBtn = Button("SignInButton", main);
		// The pumpkin is both a clickable button and the holder of the PumpkinAni animation the
		// menu keeps.
		menu.pumpkinAni = Anim(Button("Pumpkin", main), "PumpkinAni");
		SoundToggle(main);
		BlinkEyes eyes = Add<BlinkEyes>("Eyes", main);
		// Six eyes, Eye1 to Eye6, all drawn with the one sprite named eye.
		eyes.eyes = Array(6, i => Sprite("Eye" + (i + 1), eyes.transform, "eye"));

		Review review = Add<Review>("Review", main);
		Button("ReviewButton", review.transform);
		review.review_1 = Label("Review1", review.transform, "Enjoying the game?");
		review.review_2 = Label("Review2", review.transform, "Leave a review");
		review.review_3 = Label("Review3", review.transform, "and get 5 rubies!");
		// Review4 starts hidden; Review5 and Review6 are shown but empty.
		review.review_4 = Label("Review4", review.transform, "", false);
		review.review_5 = Label("Review5", review.transform, "");
		review.review_6 = Label("Review6", review.transform, "");

		// The popups, one at a time through PopupManager's queue.
		menu.popup = Obj("Popup", root);
		PopupManager popups = menu.popup.AddComponent<PopupManager>();
		popups.dailyCheck = Add<DailyCheck>("DailyCheck", menu.popup.transform, false);
		Anim(popups.dailyCheck.gameObject, "DailyCheckAni");
		// Seven check marks, Check1 to Check7, each hidden and each with its own CheckAni
		// animation.
		popups.dailyCheck.checks = Array(7, i => { GameObject check = Sprite("Check" + (i + 1), popups.dailyCheck.transform, "daily_check", false).gameObject; Anim(check, "CheckAni"); return check; });
		Button("DailyOK", popups.dailyCheck.transform);
		popups.notice = Add<NoticePopup>("Notice", menu.popup.transform, false);
		Anim(popups.notice.gameObject, "NoticeAni");
		popups.notice.notice_kor = Texture("notice_kor");
		popups.notice.notice_eng = Texture("notice_eng");
		popups.notice.texture = Add<UITexture>("NoticeTexture", popups.notice.transform);
		Button("NotTodayButton", popups.notice.transform);
		Button("NoticeOK", popups.notice.transform);
		popups.alarm = Add<Alarm>("NewVersion", menu.popup.transform, false);
		Anim(popups.alarm.gameObject, "NewVersionAni");
		Label("NewVersionLabel", popups.alarm.transform, "A new version is out. Update now?");
		Button("NewVersionOK", popups.alarm.transform);
		popups.review = Obj("ReviewPopup", menu.popup.transform, false);
		// The queue order is daily check, notice, new version, review; all four start hidden, and
		// the review popup is a bare object with no component.
		popups.PopupList = new[] { popups.dailyCheck.gameObject, popups.notice.gameObject, popups.alarm.gameObject, popups.review };

		// The story of a first launch.
		menu.story = Obj("Story", root, false);
		menu.story_1 = Sprite("Story1", menu.story.transform, "story_1", false).gameObject;
		menu.story_2 = Sprite("Story2", menu.story.transform, "story_2", false).gameObject;
		menu.story_3 = Sprite("Story3", menu.story.transform, "story_3", false).gameObject;
	}
}
