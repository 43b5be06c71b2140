using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The play screen: score, tap-to-fly prompt, pause button and window, fever gauge with its Go
/// button, the 3-2-1 count of a saved run and the result window.
/// </summary>
public class GamePlayUI : MonoBehaviour
{
	public static GamePlayUI Instance = null;
	public bool isReward;

	public UILabel m_ScoreLabel;
	public GameObject m_TapToFly;
	public GameObject m_PauseBtn;
	public GameObject m_PauseWindow;
	public UISprite m_FeverGauge;
	public GameObject m_GoBtn;
	public UILabel m_CountLabel;

	public GameObject m_ResultWindow;
	public UILabel m_ResultScore;
	public UILabel m_ResultHiScore;
	public GameObject m_NewRecord;

	int m_iEatCount = 0;
	// The gauge grows to its full width as stars are eaten.
	int m_iGaugeWidth;

	void Awake()
	{
		Instance = this;
		m_iGaugeWidth = m_FeverGauge.width;
	}

	public void SetGameUI()
	{
		SetScore(0);
		ResetFeverGauge();
		ActiveTapToFly(true);
		ActivePauseBtn(false);
		m_PauseWindow.SetActive(false);
		m_CountLabel.gameObject.SetActive(false);
		m_ResultWindow.SetActive(false);
	}

	public void SetScore(int score)
	{
		m_ScoreLabel.text = score.ToString();
	}

	public void ActiveTapToFly(bool active)
	{
		m_TapToFly.SetActive(active);
	}

	public void ActivePauseBtn(bool active)
	{
		m_PauseBtn.SetActive(active);
	}

	public void ButtonClick_Pause()
	{
		GamePlayManager.Instance.Pause();
		// A pause stops the count of a saved run; resuming goes on without it.
		m_CountLabel.gameObject.SetActive(false);
		m_PauseWindow.SetActive(true);
	}

	public void ButtonClick_Resume()
	{
		m_PauseWindow.SetActive(false);
		GamePlayManager.Instance.Play();
	}

	public void UpFeverGauge()
	{
		float _full = GamePlayData.EatcountForFever_Single;
		if (GamePlay.GameManager.CurGameState == GameState.MultiPlay)
		{
			_full = GamePlayData.EatcountForFever_Multi;
		}
		else if (GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item)
		{
			_full = GamePlayData.EatcountForFever_Multi_Item;
		}

		m_iEatCount++;
		m_FeverGauge.width = (int)(m_iGaugeWidth * Mathf.Min(m_iEatCount / _full, 1.0f));

		if (m_iEatCount >= _full)
		{
			m_GoBtn.SetActive(true);
		}
	}

	public void ButtonClick_Go()
	{
		m_GoBtn.SetActive(false);
		GamePlayManager.Instance.GoBlackMagic();
	}

	public void ResetFeverGauge()
	{
		m_iEatCount = 0;
		m_FeverGauge.width = 0;
		m_GoBtn.SetActive(false);
	}

	public void SetHiScore(int hiScore)
	{
		m_ResultHiScore.text = hiScore.ToString();
	}

	public void SetScore(int hiScore, int score, bool isNewRecord)
	{
		m_ResultScore.text = score.ToString();
		m_NewRecord.SetActive(isNewRecord);

		if (isNewRecord)
		{
			m_ResultHiScore.text = score.ToString();
			// Started by name, so a restart or a save can stop it.
			GamePlayManager.Instance.StartCoroutine("FireWork");
		}
	}

	public void ResultUIOn()
	{
		m_ResultWindow.SetActive(true);
	}

	public void ButtonClick_Retry()
	{
		m_ResultWindow.SetActive(false);
		GamePlayManager.Instance.SingleGameReStart();
	}

	/// <summary>
	/// The count before a saved run goes on: the result window closes, 3, 2, 1 a second each.
	/// </summary>
	private IEnumerator Count()
	{
		m_ResultWindow.SetActive(false);
		m_CountLabel.gameObject.SetActive(true);

		for (int i = 3; i > 0; i--)
		{
			m_CountLabel.text = i.ToString();
			yield return new WaitForSeconds(1.0f);
		}

		m_CountLabel.gameObject.SetActive(false);
		GamePlayManager.Instance.SingleSavePlay();
	}

	// The multiplayer issue writes these.
	public float GameOverGoalPosition { get { throw new NotImplementedException(); } }
	public void SetMiniMapChar(int index, bool isSelf) { throw new NotImplementedException(); }
	public void SetMistActive(int level) { throw new NotImplementedException(); }
	public void SetPlayTime(float time) { throw new NotImplementedException(); }
	public void ActiveReadyToStart(bool active) { throw new NotImplementedException(); }
	public void SetReadyToStart(string text) { throw new NotImplementedException(); }
	public void SetRoundLabel(int winCount) { throw new NotImplementedException(); }
	public void SetMultiInfo(Color32 color, int row, int rank, int score, bool isWin, bool isSelf) { throw new NotImplementedException(); }
	public void SetPosition_MinimapChar(int color, float x) { throw new NotImplementedException(); }
	private IEnumerator WavePennent() { throw new NotImplementedException(); }
}
