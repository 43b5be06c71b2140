using System.Collections;
using UnityEngine;

/// <summary>
/// The play screen: score, tap-to-fly prompt, pause button and window, fever gauge with its Go
/// button, the 3-2-1 count of a saved run and the result window; in a match also the 3-2-1-go of
/// the start, the play time, the mist, the result rows with the round and the reward mark, and in
/// the item match the minimap, the finish flag and the item button.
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

	public UILabel m_ReadyLabel;
	public UILabel m_PlayTimeLabel;
	public GameObject m_Mist;

	public GameObject m_MultiResultWindow;
	public UILabel m_RoundLabel;
	public GameObject m_RewardMark;
	// One row a rank: the rank in the ghost's colour, the score, the win and the own mark.
	public UILabel[] m_RowRank;
	public UILabel[] m_RowScore;
	public GameObject[] m_RowWin;
	public GameObject[] m_RowSelf;

	// The minimap runs from x 0 to the finish over its width; the own mark rides on the own ghost.
	public UISprite m_MiniMap;
	public GameObject[] m_MiniMapChars;
	public GameObject m_MiniMapSelf;
	public tk2dSprite m_Pennent;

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
		if (GamePlay.GameManager.CurGameState == GameState.MultiPlay || GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item)
		{
			m_RewardMark.SetActive(isReward);
			m_MultiResultWindow.SetActive(true);
		}
		else
		{
			m_ResultWindow.SetActive(true);
		}
	}

	public void ButtonClick_Retry()
	{
		m_ResultWindow.SetActive(false);
		GamePlayManager.Instance.SingleGameReStart();
	}

	public void ButtonClick_Home()
	{
		GamePlay.GameManager.SetGameState(GameState.MainMenu);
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

	public void ActiveReadyToStart(bool active)
	{
		m_ReadyLabel.gameObject.SetActive(active);
	}

	public void SetReadyToStart(string text)
	{
		m_ReadyLabel.text = text;
	}

	public void SetPlayTime(float time)
	{
		m_PlayTimeLabel.text = ((int)time).ToString();
	}

	/// <summary>
	/// The two hardest levels are run in the mist.
	/// </summary>
	public void SetMistActive(int level)
	{
		m_Mist.SetActive(level >= 3);
	}

	/// <summary>
	/// Called before the result changes the streak, so the round is the one just played.
	/// </summary>
	public void SetRoundLabel(int winCount)
	{
		Strings _round = GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item ? Strings.Game_Round_Item : Strings.Game_Round;
		m_RoundLabel.text = XmlLoader.Instance.GetText(_round) + " " + (winCount + 1);
	}

	public void SetMultiInfo(Color32 color, int row, int rank, int score, bool isWin, bool isSelf)
	{
		m_RowRank[row].text = rank.ToString();
		m_RowRank[row].color = color;
		m_RowScore[row].text = score.ToString();
		m_RowWin[row].SetActive(isWin);
		m_RowSelf[row].SetActive(isSelf);
	}

	public void SetMiniMapChar(int index, bool isSelf)
	{
		m_MiniMapChars[index].SetActive(true);
		if (isSelf)
		{
			m_MiniMapSelf.transform.parent = m_MiniMapChars[index].transform;
			m_MiniMapSelf.transform.localPosition = Vector3.zero;
		}
	}

	public void SetPosition_MinimapChar(int color, float x)
	{
		Vector3 _pos = m_MiniMapChars[color].transform.localPosition;
		_pos.x = m_MiniMap.width * Mathf.Clamp01(x / GameOverGoalPosition);
		m_MiniMapChars[color].transform.localPosition = _pos;
	}

	/// <summary>
	/// The finish: half a star step past the last column.
	/// </summary>
	public float GameOverGoalPosition
	{
		get { return ItemManager.Instance.fLastObstarcleX + ItemManager.Instance.m_Star_DistanceGap * 0.5f; }
	}

	/// <summary>
	/// The finish flag goes up at the finish and waves until the scene ends.
	/// </summary>
	private IEnumerator WavePennent()
	{
		Vector3 _pos = m_Pennent.transform.position;
		_pos.x = GameOverGoalPosition;
		m_Pennent.transform.position = _pos;
		m_Pennent.gameObject.SetActive(true);

		bool _firstSprite = true;
		while (true)
		{
			m_Pennent.SetSprite(_firstSprite ? "pennant_1" : "pennant_2");
			_firstSprite = !_firstSprite;
			yield return new WaitForSeconds(0.1f);
		}
	}

	public void ButtonClick_Item()
	{
		GamePlayManager.Instance.UseItem();
		ItemManager.Instance.ResetItemBase();
	}
}
