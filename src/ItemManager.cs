/*
 * Keeps pools of star and item-box objects parked at y 500 and moves them into place on a
 * repeating timer started by CreateStar. In single play, CreateSingleStar advances a spawn x each
 * tick and CreateSingleStart_Co places a star one frame later in one of four lanes. In
 * multiplayer, CreateMultiStart_Co uses positions supplied through SetStarPosition, and in item
 * mode every third one is an item box. m_iCreateCount counts live stars: spawns raise it, Item
 * lowers it through MinusStarCount, and spawning pauses while it is at m_iCreateLimitCount.
 * ObtainItem picks the held item from the local player's rank and shows its icon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemManager : MonoBehaviour {
	
	public GameObject m_pf_star;

	public GameObject m_pf_eat_star;

	public GameObject m_pf_Item_box;

	GameObject m_eat_star;

	GameObject[] m_go_star = null;
	Transform[] m_trans_star = null;
	Item[] m_script_star = null;

	GameObject[] m_go_Item = null;
	Transform[] m_trans_Item = null;
	Item[] m_script_item = null;

	public Transform m_CameraRight = null;
	public Transform m_CameraLeft = null;
	
	Vector3 m_CreatePos = Vector3.zero;

	/// <summary>
	/// Size of the star pool; it is read once in Awake, so changing it later does not resize the
	/// pool. Spawn indices wrap at it, reusing stars in order.
	/// </summary>
	public int m_iStarCount = 0;
	
	float m_fSingleCreateStarTime = 0.0f;
	
	int m_iStarIndex = 0;
	int m_iItemIndex = 0;

	Vector3 m_CreatePos_tmp = Vector3.zero;
	int m_iCreateCount = 0;

	/// <summary>
	/// Cap on live stars, compared with m_iCreateCount before each spawn.
	/// </summary>
	int m_iCreateLimitCount = 6;

	public float m_Star_DistanceGap = 6.0f;

	Vector2[] m_Star_positions = null;

	public enum E_Kind
	{
		Star,
		Item,
		Bomb,
		Fog,
		Mine,
		Paint
	};

	public enum E_KindOfItem
	{
		None,
		Bomb,
		Fog,
		Mine,
		Paint
	};

	float[] obstarclePos_up;
	float[] obstarclePos_down;

	void Awake()
	{
		Vector3 _pos = Vector3.zero;
		_pos.y = 500.0f;

		m_go_star = new GameObject[m_iStarCount];
		m_trans_star = new Transform[m_iStarCount];
		m_script_star = new Item[m_iStarCount];
		
		// Stars and item boxes all share this single eat-effect object; each Item moves it to its
		// own position before playing it.
		m_eat_star = Instantiate(m_pf_eat_star, _pos, Quaternion.identity) as GameObject;

		for (int i = 0; i < m_go_star.Length; i++)
		{
			m_go_star[i] = Instantiate(m_pf_star, _pos, Quaternion.identity) as GameObject;
			m_trans_star[i] = m_go_star[i].transform;
			m_script_star[i] = m_go_star[i].GetComponent<Item>();
			m_script_star[i].SetEatStarParticle(m_eat_star.transform);
			m_script_star[i].Kind = E_Kind.Star;
		}

		// The item-box pool holds five, so the sixth box placed reuses the first.
		int _MaxItemBoxCount = 5;

		m_go_Item = new GameObject[_MaxItemBoxCount];
		m_trans_Item = new Transform[_MaxItemBoxCount];
		m_script_item = new Item[_MaxItemBoxCount];
		
		for (int i = 0; i < m_go_Item.Length; i++)
		{
			m_go_Item[i] = Instantiate(m_pf_Item_box, _pos, Quaternion.identity) as GameObject;
			m_trans_Item[i] = m_go_Item[i].transform;
			m_script_item[i] = m_go_Item[i].GetComponent<Item>();
			m_script_item[i].SetEatStarParticle(m_eat_star.transform);
			m_script_item[i].Kind = E_Kind.Item;
		}

		// The item UI (parent of m_Item_Base) is shown only in item multiplayer.
		if (GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item)
		{
			m_Item_Base.transform.parent.gameObject.SetActive(true);
		}
		else
		{
			m_Item_Base.transform.parent.gameObject.SetActive(false);
		}
	}

	// Use this for initialization
	void Start () {
		m_Item_icon.gameObject.SetActive(false);
		m_CreatePos = m_CameraRight.localPosition;
		// Both spawn timers tick at the obstacle-creation interval from ObstarcleManager.
		m_fSingleCreateStarTime = ObstarcleManager.Instance.CreateSingleObstarcleTimeGap;
		
		obstarclePos_up = ObstarcleLevel.Instance.GetLevelData_Up();
		obstarclePos_down = ObstarcleLevel.Instance.GetLevelData_Down();	
	}

	void OnDestroy()
	{
		for (int i = 0; i < m_go_star.Length; i++)
		{
			DestroyImmediate(m_go_star[i]);
			DestroyImmediate(m_trans_star[i]);
			DestroyImmediate(m_script_star[i]);
		}

		for (int i = 0; i < m_go_Item.Length; i++)
		{
			DestroyImmediate(m_go_Item[i]);
			DestroyImmediate(m_trans_Item[i]);
			DestroyImmediate(m_script_item[i]);
		}

		m_go_Item = null;
		m_trans_Item = null;
		m_script_item = null;

		m_go_star = null;
		m_trans_star = null;
		m_script_star = null;
		m_Star_positions = null;

		obstarclePos_up = null;
		obstarclePos_down = null;

		m_pf_star = null;
		m_pf_eat_star = null;
		m_pf_Item_box = null;
		m_Item_Base = null;
		m_Item_icon = null;

		playerScores = null;
		myid = null;
		m_eat_star = null;
		m_CameraRight = null;
		m_CameraLeft = null;
	}

	public void CreateStar()
	{
		// Relies on Start having set m_fSingleCreateStarTime; both modes wait one second before
		// their first tick.
		if (GamePlay.GameManager.CurGameState == GameState.MultiPlay || GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item)
		{
			InvokeRepeating("CreateMultiStar", 1.0f, m_fSingleCreateStarTime);
		}
		else
		{
			InvokeRepeating("CreateSingleStar", 1.0f, m_fSingleCreateStarTime);
		}
	}

	public void CancelCreateStar()
	{
		// Stops only the single-play timer; the multiplayer timer is cancelled by
		// CreateMultiStart_Co when its positions run out.
		CancelInvoke("CreateSingleStar");
	}

	int iCallCnt = 0;
	bool bLimitReached = false;
	void CreateSingleStar()
	{
		// The third call starts a spawn and then every second one, unless six stars are already
		// live, in which case bLimitReached stays true and the position stops moving forward.
		if (iCallCnt >= 2)
		{
			if (m_iCreateCount >= m_iCreateLimitCount)
			{
				bLimitReached = true;
			}
			else
			{
				bLimitReached = false;
				StartCoroutine("CreateSingleStart_Co");
			}
			
			iCallCnt = 0;			
		}		
		
		// Spawn x moves m_Star_DistanceGap per call, so with a gap of 6 the spawn points are 12
		// apart in x (the first is 18 past the start). obstarcleIdx wraps at the length of the
		// level data.
		if (!bLimitReached)
		{
			m_CreatePos.x += m_Star_DistanceGap;
			obstarcleIdx++;
			
			if (obstarcleIdx >= obstarclePos_up.Length)
			{
				obstarcleIdx = 0;
			}
		}

		// After more than 20 steps the level data switches once to the second set; bLevelData2
		// stops this from happening again until Reset.
		if (obstarcleIdx > 20 && !bLevelData2)
		{
			obstarcleIdx = 0;
			bLevelData2 = true;
			obstarclePos_up = ObstarcleLevel.Instance.GetLevelData2_Up();
			obstarclePos_down = ObstarcleLevel.Instance.GetLevelData2_Down();
		}
		iCallCnt++;
	}

	bool bLevelData2 = false;
	public void CreateTwenty()
	{
		obstarcleIdx = 0;
	}
	
	int obstarcleIdx = 0;
	int m_iMultiStarIndex = 0;
	
	IEnumerator CreateSingleStart_Co()
	{
		// Waiting one frame means the star uses m_CreatePos after the calling tick has already
		// advanced it.
		yield return 0;
		
		if (m_iStarIndex >= m_iStarCount)
		{
			m_iStarIndex = 0;	
		}
		
		int i = Random.Range(0, 4);
		
		m_CreatePos_tmp = m_CreatePos;
		// Cases 0 to 2 put the star 3 units behind the spawn x in a fixed upper, middle or lower
		// lane; case 3 keeps the x and centres the star between the current obstacle pair, e.g. up
		// 4 and down -2 give y 1.
		switch (i)
		{
			case 0:
			m_CreatePos_tmp.x -= 3.0f;
			m_CreatePos_tmp.y = 2.98f;
			break;
			
			case 1:
			m_CreatePos_tmp.x -= 3.0f;
			m_CreatePos_tmp.y = 0.33f;
			break;
			
			case 2:
			m_CreatePos_tmp.x -= 3.0f;
			m_CreatePos_tmp.y = -2.4f;
			break;
			
			case 3:
			m_CreatePos_tmp.y = (obstarclePos_up[obstarcleIdx] + obstarclePos_down[obstarcleIdx]) * 0.5f;
			break;
		}
		
		m_trans_star[m_iStarIndex].localPosition = m_CreatePos_tmp;
		m_script_star[m_iStarIndex].Active = true;

		m_iCreateCount++;
		
		m_iStarIndex++;
	}
	
	int m_Count = 0;

	void CreateMultiStar()
	{
		if (m_iCreateCount >= m_iCreateLimitCount)
		{
			
		}
		else
		{
			StartCoroutine("CreateMultiStart_Co");	
		}
	}

	public float fLastObstarcleX = 0.0f;

	IEnumerator CreateMultiStart_Co()
	{
		yield return 0;

		if (m_iStarIndex >= m_iStarCount)
		{
			m_iStarIndex = 0;
		}

		if (m_iItemIndex >= m_script_item.Length)
		{
			m_iItemIndex = 0;
		}

		if (GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item)
		{
			if (m_Count >= 2)
			{
				m_trans_Item[m_iItemIndex].localPosition = m_Star_positions[m_iMultiStarIndex];
				m_script_item[m_iItemIndex].Active = true;
				m_Count = 0;
				m_iItemIndex++;
			}
			else
			{
				m_trans_star[m_iStarIndex].localPosition = m_Star_positions[m_iMultiStarIndex];
				m_script_star[m_iStarIndex].Active = true;
				m_iCreateCount++;
				m_iStarIndex++;
				m_Count++;
			}
		}
		else if (GamePlay.GameManager.CurGameState == GameState.MultiPlay)
		{
			m_trans_star[m_iStarIndex].localPosition = m_Star_positions[m_iMultiStarIndex];
			m_script_star[m_iStarIndex].Active = true;
			m_iCreateCount++;
			m_iStarIndex++;
		}
		
		// Advances for every placed object, stars and boxes alike, so each supplied position is
		// used once.
		m_iMultiStarIndex++;

		// In item mode spawning ends once the next supplied position lies at or beyond
		// fLastObstarcleX; this reads the entry after the one just used, so the array needs an
		// entry past the last placed one. Both modes end after 30 positions.
		if (GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item)
		{
			if (fLastObstarcleX <= m_Star_positions[m_iMultiStarIndex].x)
			{
				CancelInvoke("CreateMultiStar");
				yield break;	
			}
		}

		if (m_iMultiStarIndex >= 30)
		{
			CancelInvoke("CreateMultiStar");
			yield break;	
		}	
	}

	public void SetStarPosition(Vector2[] _v)
	{
		m_Star_positions = _v;
	}

	bool m_bDataReceived = false;
	
	public bool isDataReceived
	{
		get
		{
			return m_bDataReceived;
		}
	}

	/// <summary>
	/// Called by Item when a star is eaten or leaves the left edge, freeing room under
	/// m_iCreateLimitCount.
	/// </summary>
	public void MinusStarCount()
	{
		m_iCreateCount--;
	}

	/// <summary>
	/// Returns single-play spawning to its start: stops the timer, reloads the first level data,
	/// rewinds counters and spawn x, and parks every star at y 500; item boxes are not moved.
	/// </summary>
	public void Reset()
	{
		CancelCreateStar();

		obstarclePos_up = ObstarcleLevel.Instance.GetLevelData_Up();
		obstarclePos_down = ObstarcleLevel.Instance.GetLevelData_Down();
		m_CreatePos = m_CameraRight.localPosition;
		bLevelData2 = false;
		m_iCreateCount = 0;
		m_iStarIndex = 0;
		m_iItemIndex = 0;
		obstarcleIdx = 0;
		iCallCnt = 0;

		Vector3 _pos = Vector3.zero;
		_pos.y = 500.0f;

		for (int i = 0; i < m_trans_star.Length; i++)
		{
			m_trans_star[i].localPosition = _pos;
		}
	}

	public void SetObstarclePos_UP(float[] _values)
	{
		obstarclePos_up = _values;
	}

	public void SetObstarclePos_Down(float[] _values)
	{
		obstarclePos_down = _values;
	}

	E_KindOfItem m_CurrItem = E_KindOfItem.None;

	public tk2dSprite m_Item_Base;
	public tk2dSprite m_Item_icon;

	/// <summary>
	/// The icon is switched on only when no item is held; a new pick overwrites any held item.
	/// </summary>
	public void ObtainItem()
	{
		if (m_CurrItem == E_KindOfItem.None)
		{
			m_Item_icon.gameObject.SetActive(true);
		}

		if (playerScores == null)
			playerScores = GamePlayManager.Instance.PlayersScore;

		if (myid == null)
			myid = GamePlayManager.Instance.GetMyId();

		// Rank is one plus the number of other players with a strictly higher score, so ties share
		// a rank; e.g. scores 70, 50 (mine) and 50 give rank 2.
		int _CurrRank = 1;

		int _MyScore = playerScores[myid];

		foreach(KeyValuePair<string, int> item in playerScores)
		{
			if (!myid.Equals(item.Key))
			{
				if (item.Value > _MyScore)
				{
					_CurrRank++;		
				}
			}
		}

		// The int range 0 to 100 excludes 100, so every draw matches a band. Rank 1 mostly gets
		// mines, paint and fog; lower ranks get bombs at 30% instead of mines.
		int _RandomValue = Random.Range(0, 100);

		// Ranks above 4 match no case, leaving m_CurrItem as it was. A draw of 95 gives rank 1 a
		// bomb and ranks 2 to 4 a mine.
		switch (_CurrRank)
		{
			case 1:
			{
				if (_RandomValue >= 0 && _RandomValue < 30)
				{
					m_CurrItem = E_KindOfItem.Mine;
				}
				else if (_RandomValue >= 30 && _RandomValue < 60)
				{
					m_CurrItem = E_KindOfItem.Paint;
				}
				else if (_RandomValue >= 60 && _RandomValue < 90)
				{
					m_CurrItem = E_KindOfItem.Fog;
				}
				else if (_RandomValue >= 90 && _RandomValue < 100)
				{
					m_CurrItem = E_KindOfItem.Bomb;
				}
			}
			break;
			
			case 2:
			case 3:
			case 4:
			{			
				if (_RandomValue >= 0 && _RandomValue < 30)
				{
					m_CurrItem = E_KindOfItem.Bomb;
				}
				else if (_RandomValue >= 30 && _RandomValue < 60)
				{
					m_CurrItem = E_KindOfItem.Paint;
				}
				else if (_RandomValue >= 60 && _RandomValue < 90)
				{
					m_CurrItem = E_KindOfItem.Fog;
				}
				else if (_RandomValue >= 90 && _RandomValue < 100)
				{
					m_CurrItem = E_KindOfItem.Mine;
				}
			}
			break;
		}

		switch (m_CurrItem)
		{
			case E_KindOfItem.Bomb:
			m_Item_icon.SetSprite("bomb_icon");
			break;
			
			case E_KindOfItem.Fog:
			m_Item_icon.SetSprite("fog_icon");
			break;
			
			case E_KindOfItem.Mine:
			m_Item_icon.SetSprite("mine_icon");
			break;
			
			case E_KindOfItem.Paint:
			m_Item_icon.SetSprite("paint_icon");
			break;
		}
	}

	/// <summary>
	/// Clears the held item and hides the icon, so the next ObtainItem switches the icon back on.
	/// </summary>
	public void ResetItemBase()
	{
		m_CurrItem = E_KindOfItem.None;
		m_Item_icon.gameObject.SetActive(false);
	}

	Dictionary<string, int> playerScores = null;
	string myid = null;

	public E_KindOfItem CurrItem
	{
		get
		{
			return m_CurrItem;
		}

		set
		{
			m_CurrItem = value;
		}
	}
	
	private static ItemManager _instance = null;
	
	/// <summary>
	/// Found with FindObjectOfType on first access and cached for later calls.
	/// </summary>
	public static ItemManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType (typeof(ItemManager)) as ItemManager;
			}
			
			return _instance;
		}
	}
}
