using System.Collections;
using UnityEngine;

/// <summary>
/// Places the pumpkin columns of a run, a top and a bottom pumpkin from a pool with the gap of
/// ObstarcleLevel between them, and gives a point for each column the player passes. Columns stand
/// one ItemManager star step apart from where the camera's right edge starts, and take their level
/// index the way ItemManager does, so each star finds its column. In a match the columns are those of
/// the level the sender chose.
/// </summary>
public class ObstarcleManager : MonoBehaviour
{
	public static ObstarcleManager Instance = null;

	public GameObject m_pf_Obstarcle;
	public Transform m_CameraLeft;
	public Transform m_CameraRight;
	public int m_iColumnCount = 10;

	Obstarcle[] m_Top;
	Obstarcle[] m_Bottom;
	int m_iIndex = 0;
	int m_iViewCount = 0;

	Transform m_Player;

	bool m_isCreate = false;
	Vector3 m_CreatePos = Vector3.zero;
	int m_iLevelIndex = 0;
	bool m_isLevel2 = false;
	float[] m_Up;
	float[] m_Down;

	void Awake()
	{
		Instance = this;

		// Pooled pumpkins wait at y=500, out of view, as ItemManager's stars do.
		Vector3 _pos = Vector3.zero;
		_pos.y = 500.0f;

		m_Top = new Obstarcle[m_iColumnCount];
		m_Bottom = new Obstarcle[m_iColumnCount];
		for (int i = 0; i < m_iColumnCount; i++)
		{
			m_Top[i] = (Instantiate(m_pf_Obstarcle, _pos, Quaternion.identity) as GameObject).GetComponent<Obstarcle>();
			m_Bottom[i] = (Instantiate(m_pf_Obstarcle, _pos, Quaternion.identity) as GameObject).GetComponent<Obstarcle>();
		}
	}

	void Update()
	{
		// The next column goes up once the right edge reaches the last one, so it appears one step
		// ahead of the camera at any speed.
		if (m_isCreate && m_CameraRight.position.x >= m_CreatePos.x)
		{
			CreateSingleObstarcle();
		}
	}

	/// <summary>
	/// The time the camera takes at the basic speed from one column to the next.
	/// </summary>
	public float CreateSingleObstarcleTimeGap
	{
		get { return ItemManager.Instance.m_Star_DistanceGap / GamePlayData.BasicSpeed; }
	}

	public void StartCreate()
	{
		m_CreatePos = m_CameraRight.localPosition;
		m_iLevelIndex = 0;
		m_isLevel2 = false;
		m_Up = ObstarcleLevel.Instance.GetLevelData_Up();
		m_Down = ObstarcleLevel.Instance.GetLevelData_Down();
		m_isCreate = true;
	}

	void CreateSingleObstarcle()
	{
		// Steps as ItemManager.CreateSingleStar does: the index wraps at the end of the data, and
		// once past 20 it starts over in the second set.
		m_CreatePos.x += ItemManager.Instance.m_Star_DistanceGap;
		m_iLevelIndex++;

		if (m_iLevelIndex >= m_Up.Length)
		{
			m_iLevelIndex = 0;
		}

		// A match keeps to the level it got, the same on every phone; the item match ends at the
		// column of its last point.
		bool _isMatch = GamePlay.GameManager.CurGameState == GameState.MultiPlay || GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item;
		if (GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item && m_CreatePos.x >= ItemManager.Instance.fLastObstarcleX)
		{
			m_isCreate = false;
		}

		if (m_iLevelIndex > 20 && !m_isLevel2 && !_isMatch)
		{
			m_iLevelIndex = 0;
			m_isLevel2 = true;
			m_Up = ObstarcleLevel.Instance.GetLevelData2_Up();
			m_Down = ObstarcleLevel.Instance.GetLevelData2_Down();
		}

		// With every pooled pumpkin still in view, this column is left out.
		if (m_iViewCount >= m_Top.Length * 2)
		{
			return;
		}

		float _half = m_Top[m_iIndex].collider2D.bounds.extents.y;
		SetPumpkin(m_Top[m_iIndex], m_Up[m_iLevelIndex] + _half);
		SetPumpkin(m_Bottom[m_iIndex], m_Down[m_iLevelIndex] - _half);
		m_iViewCount += 2;

		m_iIndex++;
		if (m_iIndex >= m_Top.Length)
		{
			m_iIndex = 0;
		}
	}

	void SetPumpkin(Obstarcle _pumpkin, float _y)
	{
		_pumpkin.transform.position = new Vector3(m_CreatePos.x, _y, 0.0f);
		_pumpkin.SetPumpkinSprite(Random.Range(0, 9));
		_pumpkin.CameraLeft = m_CameraLeft;
		_pumpkin.isSuccessPass = true;
		_pumpkin.MySetActive(true);
		// The columns of the second set bob up and down.
		_pumpkin.isMoving(m_isLevel2);
	}

	public void SetPlayerTransform(Transform player)
	{
		m_Player = player;
	}

	public void StartCheckScore()
	{
		StartCoroutine("CheckScore");
	}

	public void StopCheckScore()
	{
		StopCoroutine("CheckScore");
	}

	/// <summary>
	/// A column counts once the player is past its top pumpkin; isSuccessPass then turns false
	/// until the pumpkin is placed again.
	/// </summary>
	IEnumerator CheckScore()
	{
		while (true)
		{
			for (int i = 0; i < m_Top.Length; i++)
			{
				if (m_Top[i].isActive && m_Top[i].isSuccessPass && m_Top[i].transform.position.x < m_Player.position.x)
				{
					m_Top[i].isSuccessPass = false;
					GamePlayManager.Instance.ObtainScore();
				}
			}
			yield return 0;
		}
	}

	/// <summary>
	/// Called by a pumpkin that has left the view on the left, which frees its place in the pool.
	/// </summary>
	public void MinusViewObstarcle()
	{
		m_iViewCount--;
	}

	public void Reset()
	{
		m_isCreate = false;
		m_iViewCount = 0;

		for (int i = 0; i < m_Top.Length; i++)
		{
			Park(m_Top[i]);
			Park(m_Bottom[i]);
		}
	}

	void Park(Obstarcle _pumpkin)
	{
		// A bobbing pumpkin would write its old height back on its next frame.
		_pumpkin.StopCoroutine("Moving");
		_pumpkin.MySetActive(false);
		_pumpkin.transform.position = new Vector3(0.0f, 500.0f, 0.0f);
	}
}
