/*
 * Plays single-player runs by tapping and stepping frames, then checks the ghost and camera
 * positions, scoring, fever mode, background scrolling, game over, save-me, pause and achievement
 * calls. Play brings a run from the menu to its first tap. Fly advances a number of frames equal
 * to seconds over the frame time and taps whenever the ghost sinks below the middle of the next
 * column's gap. EatStars moves star items onto the ghost so they are picked up. Columns stand at x
 * = 10 + 6n, which several tests use to count columns passed.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class SinglePlayTests : GameTest
{
	/// <summary>
	/// Looked up on every access, so it follows the ghost of a retried or restarted run.
	/// </summary>
	static MyPlayer Ghost { get { return Find<MyPlayer>(); } }
	static float CameraX { get { return Camera.main.transform.position.x; } }
	static string Text(string label) { return Obj(label).GetComponent<UILabel>().text; }
	/// <summary>
	/// Only active obstacles count.
	/// </summary>
	static Obstarcle[] Pumpkins { get { return Engine.FindAll<Obstarcle>().Where(o => o.isActive).ToArray(); } }

	/// <summary>From the menu into single play, and the first tap.</summary>
	static void Play()
	{
		StartAtMenu();
		Click("MainMenuManager.ClickSinglePlay");
		Wait(0.5f);
		Host.Tap();
	}

	/// <summary>Taps as a player would: whenever the ghost falls below the gap of the next column.</summary>
	static void Fly(float seconds)
	{
		// The frame count is seconds divided by the frame time, rounded; for example, a frame time
		// of 1/60 s turns 0.5 s into 30 frames.
		for (int i = 0; i < (int)System.Math.Round(seconds / Time.deltaTime); i++)
		{
			Vector3 p = Ghost.transform.position;
			// The two nearest active obstacles not yet more than one unit behind the ghost are
			// taken as a column's top and bottom, and the target is their middle height; with
			// fewer than two, the target is y = 0.
			Obstarcle[] next = Pumpkins.Where(o => o.transform.position.x + 1 > p.x).OrderBy(o => o.transform.position.x).Take(2).ToArray();
			float target = next.Length == 2 ? (next[0].transform.position.y + next[1].transform.position.y) / 2 : 0;
			// Tapping only while falling and more than 0.8 below the target keeps a rising ghost
			// from being tapped again.
			if (p.y < target - 0.8f && Ghost.rigidbody2D.velocity.y <= 0) Host.Tap();
			Host.Step();
		}
	}

	/// <summary>Stars put on the ghost, as if it flew through them.</summary>
	static void EatStars(int count)
	{
		foreach (Item star in Engine.FindAll<Item>().Where(s => s.Kind == ItemManager.E_Kind.Star).Take(count))
		{
			// Each star is placed on the ghost and a tenth of a second is flown, so its pickup
			// registers before the next one.
			star.transform.position = Ghost.transform.position;
			Fly(0.1f);
		}
	}

	[Fact]
	public void FirstTapFliesTheGhostInThenTheRunScrolls()
	{
		Play();
		Assert.False(Shown("TapToFly"));
		Fly(0.8f);
		// After flying in, the ghost holds 3.1 units left of the camera, to three decimal places.
		Assert.Equal(-3.1f, Ghost.transform.position.x - CameraX, 3);
		Assert.True(Shown("PauseButton"));
		Fly(4f);
		Assert.InRange(CameraX, 19f, 21f);
		Assert.Equal(-3.1f, Ghost.transform.position.x - CameraX, 3);
		// Every pumpkin's x is 10 plus a multiple of 6.
		Assert.All(Pumpkins, p => Assert.Equal(0, (p.transform.position.x - 10) % 6, 3));
		Assert.True(Pumpkins.Max(p => p.transform.position.x) > CameraX + 10);
		Assert.Contains(Engine.FindAll<Item>(), s => s.Active && s.transform.position.y < 400);
		Assert.Contains(Engine.FindAll<Background>(), b => b.transform.localPosition.x < 0);
	}

	[Fact]
	public void EachColumnPassedScoresOnePoint()
	{
		Play();
		Fly(8f);
		// Columns passed are (x − 10) / 6, truncated; for example, x = 30.5 gives 3.
		int passed = (int)((Ghost.transform.position.x - 10) / 6);
		Assert.True(passed >= 3);
		Assert.Equal(passed.ToString(), Text("Score"));
		Assert.False(Ghost.isColl);
	}

	[Fact]
	public void SevenStarsShowGoAndTheFeverEasesBack()
	{
		Play();
		Fly(0.8f);
		// Six stars do not fill the fever gauge, and the seventh shows Go.
		EatStars(6);
		Assert.False(Shown("GoButton"));
		EatStars(1);
		Assert.True(Shown("GoButton"));

		Click("GamePlayUI.ButtonClick_Go");
		Assert.False(Shown("GoButton"));
		Fly(0.5f);
		Assert.True(Ghost.isUnbeatable);
		// Fever makes the ghost unbeatable, lowers gravity and jump height, and moves the camera
		// more than 8 units in a second.
		Assert.True(Ghost.rigidbody2D.gravityScale < 1f && Ghost.m_height < 4f);
		float x = CameraX;
		Fly(1f);
		Assert.True(CameraX - x > 8f);
		Fly(3f);
		// Gravity then eases back, between 1 and just below BasicGravity, before returning exactly
		// to the base gravity and jump with an empty gauge.
		Assert.InRange(Ghost.rigidbody2D.gravityScale, 1f, GamePlayData.BasicGravity - 0.1f);
		Fly(2f);
		Assert.False(Ghost.isUnbeatable);
		Assert.Equal(GamePlayData.BasicGravity, Ghost.rigidbody2D.gravityScale);
		Assert.Equal(GamePlayData.BasicJump, Ghost.m_height);
		Assert.Equal(0, Obj("FeverGauge").GetComponent<UISprite>().width);
	}

	/// <summary>How far the rightmost segment of a layer of the running background moves in one frame.</summary>
	static float FrameStep(string layer)
	{
		// The rightmost clone of the layer is found by local x, and its change over one frame step
		// is returned.
		Transform last = Engine.FindAll<Background>().Where(b => b.name == "Back_" + layer + "(Clone)").Select(b => b.transform).OrderBy(t => t.localPosition.x).Last();
		float x = last.localPosition.x;
		Host.Step();
		return last.localPosition.x - x;
	}

	[Fact]
	public void EachBackgroundScrollsOnceAndItsFloorKeepsPaceWithTheFever()
	{
		// Seeds 0, 1 and 5 must each start a run with a different background manager type, so the
		// set ends with three.
		var backgrounds = new System.Collections.Generic.HashSet<System.Type>();
		foreach (int seed in new[] { 0, 1, 5 })
		{
			StartAtMenu();
			Random.seed = seed;
			Click("MainMenuManager.ClickSinglePlay");
			Wait(0.5f);
			Host.Tap();
			Fly(1f);
			backgrounds.Add(BackgroundManager.Instance.GetType());
			// A pause resumed within the same frame leaves one set of layers scrolling.
			Click("GamePlayUI.ButtonClick_Pause");
			Click("GamePlayUI.ButtonClick_Resume");
			// Layer 1 moves 1 unit per second, the floor moves at BasicSpeed, and once Go is
			// pressed the floor moves at FeverSpeed.
			Assert.Equal(-1f * Time.deltaTime, FrameStep("1"), 4);
			Assert.Equal(-GamePlayData.BasicSpeed * Time.deltaTime, FrameStep("floor"), 4);

			EatStars(7);
			Click("GamePlayUI.ButtonClick_Go");
			Assert.Equal(-GamePlayData.FeverSpeed * Time.deltaTime, FrameStep("floor"), 4);
		}
		Assert.Equal(3, backgrounds.Count);
	}

	[Fact]
	public void TheFloorEndsTheRunWithTheResultAndTheBest()
	{
		Play();
		Fly(5f);
		Wait(1.5f);
		Assert.True(Shown("ResultWindow"));
		// The first run's score of 1 is also the best, so it is saved to HISCORE and the
		// leaderboard, with the ending music and fireworks.
		Assert.Equal("1", Text("ResultScore"));
		Assert.Equal("1", Text("ResultBest"));
		Assert.True(Shown("NewRecord"));
		Assert.Equal(1, PlayerPrefs.GetInt("HISCORE"));
		Assert.Equal(1, PlayGamesPlatform.Instance.bestScores["LEADERBOARD_HISCORE"]);
		Assert.Equal("BGM_Ending", Find<AudioSource>().clip.name);
		Assert.Contains(Engine.FindAll<ParticleSystem>(), p => p.name == "FireWork(Clone)" && p.isPlaying);

		// After a retry with a single tap and no flying, the run scores 0; the best stays 1, no
		// new record shows, and the result music plays.
		Click("GamePlayUI.ButtonClick_Retry");
		Host.Tap();
		Wait(1.5f);
		Assert.Equal("0", Text("ResultScore"));
		Assert.Equal("1", Text("ResultBest"));
		Assert.False(Shown("NewRecord"));
		Assert.Equal("BGM_Result", Find<AudioSource>().clip.name);
		Assert.Equal(1, PlayerPrefs.GetInt("HISCORE"));
	}

	[Fact]
	public void APumpkinOrTheCeilingStopsTheGhost()
	{
		Play();
		Fly(3f);
		Obstarcle pumpkin = Pumpkins.First();
		// A pumpkin 0.9 units ahead of the ghost collides, and after that the camera no longer
		// moves.
		pumpkin.transform.position = Ghost.transform.position + new Vector3(0.9f, 0, 0);
		Wait(0.1f);
		Assert.True(Ghost.isColl);
		Assert.False(Shown("PauseButton"));
		float x = CameraX;
		Wait(1.5f);
		Assert.Equal(x, CameraX);
		Assert.True(Shown("ResultWindow"));

		Click("GamePlayUI.ButtonClick_Retry");
		// Up to 20 taps, a tenth of a second apart, until the ghost collides, which must happen at
		// the ceiling above y = 3.5.
		for (int i = 0; i < 20 && !Ghost.isColl; i++) { Host.Tap(); Wait(0.1f); }
		Assert.True(Ghost.transform.position.y > 3.5f);
		Wait(1.5f);
		Assert.True(Shown("ResultWindow"));
	}

	[Fact]
	public void SaveMeGoesOnWithTheScoreRetryStartsAfreshHomeGoesBack()
	{
		Play();
		Fly(5f);
		Wait(1.5f);
		// Save me hides the result and counts down from 3, then the run goes on and keeps its
		// score.
		Click("GamePlayManager.SaveMe");
		Wait(0.1f);
		Assert.False(Shown("ResultWindow"));
		Assert.Equal("3", Text("Count"));
		Wait(3f);
		Assert.False(Shown("Count"));
		float x = CameraX;
		Fly(4f);
		Assert.True(CameraX > x + 10);
		Assert.Equal(((int)((Ghost.transform.position.x - 10) / 6)).ToString(), Text("Score"));

		Wait(1.5f);
		Click("GamePlayUI.ButtonClick_Retry");
		Assert.False(Shown("ResultWindow"));
		// Retry clears the run: score 0, no pumpkins and the camera at 0; the first column then
		// appears at x = 16, which is 10 + 6.
		Assert.Equal("0", Text("Score"));
		Assert.True(Shown("TapToFly"));
		Assert.Empty(Pumpkins);
		Assert.Equal(0f, CameraX);
		Host.Tap();
		Fly(1f);
		Assert.Equal(16f, Pumpkins.Min(p => p.transform.position.x), 3);

		Wait(1.5f);
		// Home leaves the run for the menu, with only MainMenu on the stack.
		Click("GamePlayUI.ButtonClick_Home");
		Wait(1f);
		Assert.Equal(StringData.Scene.MainMenu, Application.loadedLevelName);
		Assert.Equal(new[] { GameState.MainMenu }, States);
	}

	[Fact]
	public void AStarInAGapStandsInTheMiddleOfItsColumn()
	{
		Play();
		Item star = null;
		for (int i = 0; i < 40 && star == null; i++)
		{
			Fly(0.5f);
			// Up to 40 half-second flights are searched for an active star sharing its x with a
			// pumpkin column.
			star = Engine.FindAll<Item>().FirstOrDefault(s => s.Active && Pumpkins.Any(p => p.transform.position.x == s.transform.position.x));
		}
		Obstarcle[] column = Pumpkins.Where(p => p.transform.position.x == star.transform.position.x).ToArray();
		Assert.Equal(2, column.Length);
		Assert.Equal((column[0].transform.position.y + column[1].transform.position.y) / 2, star.transform.position.y, 3);
	}

	[Fact]
	public void PauseHoldsTheRunAndTheFeverTime()
	{
		Play();
		Fly(1f);
		Click("GamePlayUI.ButtonClick_Pause");
		Assert.True(Shown("PauseWindow"));
		Vector3 p = Ghost.transform.position;
		Wait(1f);
		Assert.Equal(p, Ghost.transform.position);
		Click("GamePlayUI.ButtonClick_Resume");
		Fly(0.5f);
		Assert.False(Shown("PauseWindow"));
		Assert.True(Ghost.transform.position.x > p.x + 2);

		EatStars(7);
		Click("GamePlayUI.ButtonClick_Go");
		Fly(3f);
		// The application pause lasts 7 seconds during fever, yet the ghost is still unbeatable 2
		// seconds after resuming and not 1.5 seconds later, so paused time does not count toward
		// the fever.
		Host.Do("pause");
		Assert.True(Shown("PauseWindow"));
		Wait(7f);
		Host.Do("resume");
		Click("GamePlayUI.ButtonClick_Resume");
		Fly(2f);
		Assert.True(Ghost.isUnbeatable);
		Fly(1.5f);
		Assert.False(Ghost.isUnbeatable);
	}

	[Fact]
	public void PauseDuringTheCountOfASavedRunResumesIt()
	{
		Play();
		Fly(1f);
		Wait(1.5f);
		Click("GamePlayManager.SaveMe");
		Wait(1f);
		// An application pause during the countdown hides it, and the run goes on only after
		// Resume.
		Engine.ApplicationPause(true);
		Assert.False(Shown("Count"));
		Wait(3f);
		Click("GamePlayUI.ButtonClick_Resume");
		Wait(1f);
		float x = CameraX;
		Fly(1f);
		Assert.True(CameraX > x + 4);
	}

	[Fact]
	public void JumpAndPlayAchievementsGoToTheServiceWhenSignedIn()
	{
		StartAtMenu();
		Click("GoogleServiceManager.SignIn");
		Click("MainMenuManager.ClickSinglePlay");
		Wait(0.5f);
		Host.Tap();
		while (Ghost.JumpCount < 5) Fly(0.1f);
		// Flying in 0.1-second steps until five jumps are counted; signed in, JUMP_5 stands at 5
		// and single play at 1, JUMP_20 is not touched, and a retry counts a second play.
		var steps = PlayGamesPlatform.Instance.achievementSteps;
		Assert.Equal(5, steps["ACHIEVEMENT_ID_JUMP_5"]);
		Assert.Equal(1, steps["ACHIEVEMENT_SINGLE_PLAY_1"]);
		Assert.False(steps.ContainsKey("ACHIEVEMENT_ID_JUMP_20"));

		Wait(2f);
		Click("GamePlayUI.ButtonClick_Retry");
		Wait(0.1f);
		Assert.Equal(2, steps["ACHIEVEMENT_SINGLE_PLAY_1"]);
	}

	[Fact]
	public void TheCostumeWornIsWornInPlayAfterARestart()
	{
		StartAtMenu();
		// The head bought here must dress the ghost in play after a restart, including its child
		// sprite and its sorting order of 56.
		BuyInTheShop(9, 1);
		Restart();
		Wait(7f);
		Click("MainMenuManager.ClickSinglePlay");
		Wait(0.5f);
		Char_Info info = Find<Char_Info>();
		Assert.Equal("009_cat_head", info.head.spriteName);
		Assert.True(info.head.renderer.enabled);
		Assert.Equal("009_cat_head_02", info.head.transform.GetChild(0).GetComponent<tk2dSprite>().spriteName);
		Assert.Equal(56, info.head.SortingOrder);
	}
}
