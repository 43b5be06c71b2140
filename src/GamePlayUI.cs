using System;
using System.Collections;
using UnityEngine;

// Declared for the build; the single-play and multiplayer issues write it.
public class GamePlayUI : MonoBehaviour
{
	public static GamePlayUI Instance = null;
	public bool isReward;
	public float GameOverGoalPosition { get { throw new NotImplementedException(); } }
	public void SetScore(int score) { throw new NotImplementedException(); }
	public void SetScore(int hiScore, int score, bool isNewRecord) { throw new NotImplementedException(); }
	public void SetHiScore(int hiScore) { throw new NotImplementedException(); }
	public void ActiveTapToFly(bool active) { throw new NotImplementedException(); }
	public void ActivePauseBtn(bool active) { throw new NotImplementedException(); }
	public void ButtonClick_Pause() { throw new NotImplementedException(); }
	public void UpFeverGauge() { throw new NotImplementedException(); }
	public void ResetFeverGauge() { throw new NotImplementedException(); }
	public void SetGameUI() { throw new NotImplementedException(); }
	public void ResultUIOn() { throw new NotImplementedException(); }
	public void SetMiniMapChar(int index, bool isSelf) { throw new NotImplementedException(); }
	public void SetMistActive(int level) { throw new NotImplementedException(); }
	public void SetPlayTime(float time) { throw new NotImplementedException(); }
	public void ActiveReadyToStart(bool active) { throw new NotImplementedException(); }
	public void SetReadyToStart(string text) { throw new NotImplementedException(); }
	public void SetRoundLabel(int winCount) { throw new NotImplementedException(); }
	public void SetMultiInfo(Color32 color, int row, int rank, int score, bool isWin, bool isSelf) { throw new NotImplementedException(); }
	public void SetPosition_MinimapChar(int color, float x) { throw new NotImplementedException(); }
	private IEnumerator Count() { throw new NotImplementedException(); }
	private IEnumerator WavePennent() { throw new NotImplementedException(); }
}
