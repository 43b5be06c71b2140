/*
 * Runs one round of the play scene in single play, multiplayer and item multiplayer. Awake sizes
 * the player arrays and dictionaries for the current mode, builds the result-screen fireworks and,
 * in item mode, the pooled items. Start then either picks a background and starts a single game,
 * or spawns one character per connected participant. In multiplayer, the client whose own
 * participant is at index 0 becomes the sender. It waits until every participant reports its
 * obstacle data, then broadcasts a start time on its running clock, and every client counts down
 * to that time before play begins. During the round, room messages are dispatched on their first
 * byte into dictionaries keyed by participant id, and the game-over methods rank the players, fly
 * them to result slots along curves and update the win streaks; many coroutines poll the shared
 * flags m_isGameStart, m_isGameOver and m_isMultiGameStart.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

public class GamePlayManager : MonoBehaviour 
{
	#region Prefab
	/// <summary>
	/// Prefabs that Awake clones to fill the item pools; they are instantiated only in item
	/// multiplayer.
	/// </summary>
	public GameObject m_pf_Bomb;
	public GameObject m_pf_MIne;
	public GameObject m_pf_Fog;
	public GameObject m_pf_Paint;
	public GameObject m_pf_Useable_paint;
	#endregion

	#region Item
	/// <summary>
	/// Pooled item objects. Each one lines up index for index with its Item script array below, and
	/// all of them are allocated only in item multiplayer, so they stay null in the other modes and
	/// OnDestroy null-checks them.
	/// </summary>
	GameObject[] m_Bomb;
	GameObject[] m_MIne;
	GameObject[] m_Fog;
	public GameObject[] m_Paint;
	GameObject[] m_Useable_Paint;

	Item[] m_script_Bomb;
	Item[] m_script_Mine;
	Item[] m_script_Fog;
	Item[] m_script_Paint;
	#endregion

	#region Create Option
	// BGM 1,2,3
	public AudioClip m_BGM_1;
	public AudioClip m_BGM_2;
	public AudioClip m_BGM_3;
	/// <summary>
	/// Music picked together with the background, by the same index 0–2, and read by others through
	/// GameBGM.
	/// </summary>
	AudioClip	m_GamePlay_BGM;

	// Result BGM (Extra BGM)
	public AudioClip m_Result_BGM;
	public AudioClip m_Result_Ending;

	// Background
	public GameObject m_Background_1;
	/// <summary>
	/// The background whose index matches m_BackGroundNum is activated by whichever path chooses or
	/// receives that number.
	/// </summary>
	public GameObject m_Background_2;
	public GameObject m_Background_3;
	#endregion

	#region Dictionary
	// Key = ParticipantId
	Dictionary<string, bool>			m_DataState;
	Dictionary<string, GameObject>		m_Dic_Players;
	Dictionary<string, int>				m_PlayersScore;
	Dictionary<string, MyPlayer>		m_Dic_Players_script;
	/// <summary>
	/// Finish order in item multiplayer: -1 until a player finishes, then 0, 1, 2 and so on, handed
	/// out from m_Rank in the order the finishes are seen on this client.
	/// </summary>
	Dictionary<string, int>				m_Dic_Rank;
	#endregion

	/// <summary>
	/// Its alpha blinks during the multiplayer countdown.
	/// </summary>
	public tk2dSprite m_pumpkinLight;

	#region Player&Position
	public Transform[] m_PlayersPos;		// 플레이어 배치될 위치
	/// <summary>
	/// Indexed by colour. Single play picks a random index 0–3 and multiplayer uses the participant
	/// index, so four prefabs are expected.
	/// </summary>
	public GameObject[] m_pf_Player;
	/// <summary>
	/// Awake sizes this to 4 in the multiplayer modes and to 1 in single play.
	/// </summary>
	public GameObject[] m_Players;

	// single
	MyPlayer m_Player_script;
	#endregion
	// UI
	int			m_iScore;
	int			m_iHiScore;

	#region GameMode
	/// <summary>
	/// True only on the client whose own participant sits at index 0 of the connected list; that
	/// client drives the shared clock, the background and the start time.
	/// </summary>
	bool m_isSender;
	#endregion
	
	/// <summary>
	/// Shared clock. While m_bConnect is set the sender advances it every frame, and the other
	/// clients overwrite theirs from the sender's broadcasts in SetTime.
	/// </summary>
	public float			m_Time;
	/// <summary>
	/// Clock value at which ReadyToStart starts the countdown; the sender sets it to two seconds
	/// past its own clock.
	/// </summary>
	float					m_StartTime;
	/// <summary>
	/// Set on the sender once every participant has its obstacle data, and cleared at "go"; while
	/// it is true the sender ticks and broadcasts m_Time.
	/// </summary>
	bool					m_bConnect;
	/// <summary>
	/// True while a round is being played; ShowMe, OnApplicationPause and SingleGameOver all read
	/// it.
	/// </summary>
	bool					m_isGameStart;
	/// <summary>
	/// Set when a round ends; from then on, remote item uses and fever messages are ignored.
	/// </summary>
	bool					m_isGameOver;
	/// <summary>
	/// Gates the multiplayer round timer, the periodic score resend and the play-time label.
	/// </summary>
	bool					m_isMultiGameStart;
	bool					m_isReStart;
	
	#region flag
	string					m_MyId;
	/// <summary>
	/// Participant id of the sender, taken from the packet that carried e_Sender_ID and exposed as
	/// SenderID.
	/// </summary>
	string					m_SenderId;
	/// <summary>
	/// Set once the local participant is found in the connected list; multiplayer scoring only
	/// counts when it is true.
	/// </summary>
	bool					m_isSelf;
	bool					m_isCurrGameWin;
	bool					m_isPause;
	#endregion

	/// <summary>
	/// Seconds left in a multiplayer round. Update counts it down only after m_isMultiGameStart is
	/// set, and only plain multiplayer ends the round when it drops below zero.
	/// </summary>
	float m_GamePlayTime = 60.0f;
	
	/// <summary>
	/// Last finish place handed out in item multiplayer. It is incremented before use, so the first
	/// finisher gets place 0.
	/// </summary>
	int m_Rank = -1;

	/// <summary>
	/// -1 until chosen; values 0–2 select the background and the music.
	/// </summary>
	int m_BackGroundNum = -1;

	/// <summary>
	/// Parent of the fireworks and of the players moved to the result board, so all of their
	/// positions are local to it.
	/// </summary>
	public Transform m_ResultObjectCamera;
	/// <summary>
	/// Indexed by participant index. ShowMe bounces the local player's arrow until play starts and
	/// then destroys them all; single play destroys them at once in Start.
	/// </summary>
	public GameObject[] m_Arrows;

	#region New Wrold Record Particle Effect
	GameObject[] m_particle_FireWork;
	public GameObject	m_pf_FireWork;
	#endregion

	#region ETC Particle Effect
	public ParticleSystem m_FeverEffect_Background;
	public GameObject	m_pf_explosionParticle;
	GameObject[] m_ExplosionParticle;
	#endregion

	private List<Participant> participants;
	/// <summary>
	/// Time between the last two clock packets; half of it is added to the received clock as the
	/// one-way delay.
	/// </summary>
	private float syncDelay;
	private float lastSyncronizationTime;

	/// <summary>
	/// Streak value taken just before this match's result changes it, so SaveMe can put it back.
	/// </summary>
	int m_iLastWinCount = 0;

	int m_iItemLastWinCount = 0;
	#region save option

	/// <summary>
	/// Set when a single game is continued after game over through SaveMe, and cleared again by
	/// SingleSavePlay.
	/// </summary>
	bool m_isSave = false;
	#endregion

	#region Singleton
	private static GamePlayManager _instance = null;
	
	/// <summary>
	/// Finds the scene's instance on first use and caches it; FindObjectOfType returns null when
	/// there is none, so callers then get null.
	/// </summary>
	public static GamePlayManager Instance 
	{
		get 
		{
			if (_instance == null) 
			{
				_instance = GameObject.FindObjectOfType (typeof(GamePlayManager)) as GamePlayManager;
            }
			return _instance;
        }
    }
	#endregion
	
	#region internal
	/// <summary>
	/// Each room message starts with one of these values as its first byte, and the value picks the
	/// handler. The numbers come from declaration order, so the order must be identical on every
	/// client. Only e_Position and e_Time travel on the unreliable path.
	/// </summary>
	public enum DataMessageType
	{
		e_Received_ObstarcleData = 0,
		e_ReadyToStart,
		e_Position,
		e_Score,
		e_ReQuestObstarcleData,
		e_Time,
		e_GoBlackMagic,
		e_BackGroundNum,
		e_Receved_equip,
		e_Sender_ID,
		e_ReQuest_Received_ObstarcleData,
		e_ReQuest_BackgroundNum,
		e_UseItem_Bomb,
		e_UseItem_Fog,
		e_UseItem_Mine,
		e_UseItem_Paint,
		e_GameOver,
		e_Level,
	}
	#endregion
	
	#region Unity
	/// <summary>
	/// Runs before Start. It allocates state for the current game mode, then builds the fireworks
	/// and, in item multiplayer, the item pools parked at y 500.
	/// </summary>
	private void Awake()
	{
		// Cleared each time the play scene loads.
		GamePlay.GameManager.isItemPlay = false;

		if(GamePlay.GameManager.CurGameState == GameState.MultiPlay || GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item)
		{
			m_Players = new GameObject[4];
			m_DataState = new Dictionary<string,bool>();
			m_Dic_Players = new Dictionary<string, GameObject>();
			m_PlayersScore = new Dictionary<string, int>();
			m_Dic_Players_script = new Dictionary<string, MyPlayer>();
			m_Dic_Rank = new Dictionary<string, int>();
		}
		else
		{
			m_Players = new GameObject[1];
		}

		#region init
		// The banner is removed before gameplay begins.
		InmobiManager.DestroyBanner();
		#region Fire Work Init

		// Firework 초기화
		m_particle_FireWork = new GameObject[6];

		// 결과 화면에서 불꽃 파티클 위치.
		Vector3[] v3FireWorkPos = new Vector3[m_particle_FireWork.Length];

		// Fixed local positions on the result camera, one per firework. The index order matches
		// the firing order in FireWork.
		v3FireWorkPos[0].x = 4.962109f;
		v3FireWorkPos[0].y = -0.94f;
		v3FireWorkPos[0].z = 3f;

		v3FireWorkPos[1].x = -5.56f;
		v3FireWorkPos[1].y = -2.75f;
		v3FireWorkPos[1].z = 3f;

		v3FireWorkPos[2].x = 5.8f;
		v3FireWorkPos[2].y = 1.64f;
		v3FireWorkPos[2].z = 3f;

		v3FireWorkPos[3].x = -5.5f;
		v3FireWorkPos[3].y = 1.64f;
		v3FireWorkPos[3].z = 3f;

		v3FireWorkPos[4].x = 5.69f;
		v3FireWorkPos[4].y = -3.88f;
		v3FireWorkPos[4].z = 3f;
		
		v3FireWorkPos[5].x = -5.18f;
		v3FireWorkPos[5].y = -4.58f;
		v3FireWorkPos[5].z = 3f;

		for(int i=0; i<m_particle_FireWork.Length; i++)
		{
			// Each clone keeps the prefab's rotation; the position passed here is replaced just
			// below, after parenting.
			m_particle_FireWork[i] = Instantiate(m_pf_FireWork, m_pf_FireWork.transform.localPosition, m_pf_FireWork.transform.localRotation) as GameObject;
			m_particle_FireWork[i].transform.parent = m_ResultObjectCamera;

			// 결과 화면에 있으니 로컬 position으로 설정.
			m_particle_FireWork[i].transform.localPosition = v3FireWorkPos[i];
		}
		#endregion

		if(GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item)
		{
			#region Item init
			// Pools are fixed-size: 3 bombs, 6 mines, 6 fog, 3 paint splashes. A bomb, mine or fog
			// used when all of its kind are busy is dropped.
			m_Paint = new GameObject[3];
			m_Bomb = new GameObject[3];
			m_MIne = new GameObject[6];
			m_Fog = new GameObject[6];

			m_Useable_Paint = new GameObject[3];

			m_script_Bomb = new Item[3];
			m_script_Mine = new Item[6];
			m_script_Fog = new Item[6];
			m_script_Paint = new Item[3];

			m_ExplosionParticle = new GameObject[3];

			Vector3 v3Pos = Vector3.zero;
			// Everything pooled spawns at y 500. This class uses that height throughout as the
			// parked position, away from the playfield.
			v3Pos.y = 500.0f;

			for(int i=0; i<m_Useable_Paint.Length; i++)
			{
				m_Useable_Paint[i] = Instantiate(m_pf_Useable_paint, v3Pos, Quaternion.identity) as GameObject;
			}
			// Sprites and colours by index give the three paint shots and splashes green, red and
			// yellow, in that order.
			m_Useable_Paint[0].GetComponentInChildren<tk2dSprite>().SetSprite("paint_g");
			m_Useable_Paint[1].GetComponentInChildren<tk2dSprite>().SetSprite("paint_r");
			m_Useable_Paint[2].GetComponentInChildren<tk2dSprite>().SetSprite("paint_y");

			for(int i=0; i<m_ExplosionParticle.Length; i++)
			{
				m_ExplosionParticle[i] = Instantiate(m_pf_explosionParticle, v3Pos, Quaternion.identity) as GameObject;
			}

			// Product Item
			for(int i=0; i<m_Bomb.Length; i++)
			{
				m_Bomb[i] = Instantiate(m_pf_Bomb, v3Pos, Quaternion.identity) as GameObject;
				m_script_Bomb[i] = m_Bomb[i].GetComponent<Item>();
				m_script_Bomb[i].Kind = ItemManager.E_Kind.Bomb;
				// Bombs and mines share the same three explosion particle objects.
				m_script_Bomb[i].SetExplosionParticle(m_ExplosionParticle);
			}

			for(int i=0; i<m_MIne.Length; i++)
			{
				m_MIne[i] = Instantiate(m_pf_MIne, v3Pos, Quaternion.identity) as GameObject;
				m_script_Mine[i] = m_MIne[i].GetComponent<Item>();
				m_script_Mine[i].Kind = ItemManager.E_Kind.Mine;
				m_script_Mine[i].SetExplosionParticle(m_ExplosionParticle);
			}

			for(int i=0; i<m_Fog.Length; i++)
			{
				m_Fog[i] = Instantiate(m_pf_Fog, v3Pos, Quaternion.identity) as GameObject;
				m_script_Fog[i] = m_Fog[i].GetComponent<Item>();
				m_script_Fog[i].Kind = ItemManager.E_Kind.Fog;
			}

			for(int i=0; i<m_Paint.Length; i++)
			{
				m_Paint[i] = Instantiate(m_pf_Paint, v3Pos, Quaternion.identity) as GameObject;
				// Splashes are parented to the main camera, so the local positions set in
				// PaintEffect are relative to the view.
				m_Paint[i].transform.parent = Camera.main.transform;
				m_script_Paint[i] = m_Paint[i].GetComponent<Item>();
				m_script_Paint[i].Kind = ItemManager.E_Kind.Paint;
			}

			m_Paint[0].GetComponentInChildren<tk2dSprite>().color = Color.green;
			m_Paint[1].GetComponentInChildren<tk2dSprite>().color = Color.red;
			m_Paint[2].GetComponentInChildren<tk2dSprite>().color = Color.yellow;
			#endregion
		}
		#endregion
	}

	/// <summary>
	/// In multiplayer, going to the background before or during a round leaves the room and resets
	/// the game state, and leaving mid-round in quick match also clears the current mode's streak.
	/// After game over nothing is done. In single play it opens the pause menu, but only once a
	/// round is running and the player has made its first jump.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) 
	{
		// pauseStatus == true이면 어플리케이션이 Pause된 상태를 의미한다.
		// 즉, 백그라운드로 넘기거나 전화가 오는 상황이다.
		if(pauseStatus == true) 
		{
			if(GamePlay.GameManager.CurGameState == GameState.MultiPlay || GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item)
			{
				if(m_isGameStart == false && m_isGameOver == false)
				{
					if(GooglePlay.Google.IsRoomConnected() == true)
					{
						GooglePlay.Google.LeaveRoom();
					}
					GamePlay.GameManager.ResetGameState();
				}
				else if(m_isGameStart == true && m_isGameOver == false)
				{
					if(GooglePlay.Google.IsRoomConnected() == true)
					{
						GooglePlay.Google.LeaveRoom();
					}

					// 나감 연승 초기화
					if(GamePlay.GameManager.isQuickMatch == true)
					{
						// Only the streak of the mode being played is cleared.
						if(GamePlay.GameManager.CurGameState == GameState.MultiPlay)	
						{
							UserData.WinCount = 0;
						}
						else if(GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item)
						{
							UserData.Item_WinCount = 0;
						}
					}
					GamePlay.GameManager.ResetGameState();
				}
			}
			else
			{
				// m_Player_script is assigned only in single play, by SingleGameStart.
				if(m_isGameStart == true && m_Player_script.IsFirstJump == true)
				{
					if(m_isSave == true)
					{
						GamePlayUI.Instance.StopCoroutine("Count");			// Pause할 때 3,2,1-로딩이 끊기면 플레이어와 장애물이 꼬인다.
						m_Player_script.StopCoroutine("CollisionAfter");	// Coroutine 돌아가는 상태에서 불러오면 닿았을 때 넣어둔 루틴 2초간 무적 버그 발생. 앱 꺼진 상태로 불러올경우 Player.Start에서 처리
					}
					GamePlayUI.Instance.ButtonClick_Pause();
				}
			}
		}
	}
	
	/// <summary>
	/// Multiplayer leaves the background choice to the sender. Single play picks the background
	/// here and starts right away.
	/// </summary>
	private void Start()
	{
		if(GamePlay.GameManager.CurGameState == GameState.MultiPlay || GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item)
		{
			MultyGameStart();
		}
		else
		{
			// delete arrow
			foreach (GameObject _go in m_Arrows)
			{
				GameObject.DestroyObject(_go);
			}

			// With int bounds the upper value is exclusive, so the result is 0, 1 or 2.
			m_BackGroundNum = UnityEngine.Random.Range(0, 3);
			switch(m_BackGroundNum)
			{
			case 0:
				m_Background_1.SetActive(true);
				m_GamePlay_BGM = m_BGM_1;
				break;
			case 1:
				m_Background_2.SetActive(true);
				m_GamePlay_BGM = m_BGM_2;
				break;
			case 2:
				m_Background_3.SetActive(true);
				m_GamePlay_BGM = m_BGM_3;
				break;
			}
			GamePlay.Sound.PlaySound(SoundManager.SoundList.BGM_Game, false);

			SingleGameStart();

			// Single play clears the pumpkin light, so only the multiplayer countdown uses it.
			m_pumpkinLight = null;
		}
	
		StartCoroutine("CheckPlayCntAchivement");
	}

	/// <summary>
	/// Waits for the end of the frame; then, if the user is signed in, advances every step of the
	/// current mode's play-count achievement by one. Item multiplayer advances none.
	/// </summary>
	private IEnumerator CheckPlayCntAchivement()
	{
		yield return new WaitForEndOfFrame();

		// 구글 로그인 되어있는 상태 검사
		if(GooglePlay.Google.IsAuthenticated ())
		{
			// Play
			if(GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item)
			{
				// 아이템 플레이시 
				yield break;
			}
			else if(GamePlay.GameManager.CurGameState == GameState.MultiPlay)
			{
				GooglePlay.Google.UnlockAcheivement("ACHIEVEMENT_MULTI_PLAY_1", 1);			
				GooglePlay.Google.UnlockAcheivement("ACHIEVEMENT_MULTI_PLAY_2", 1);			
				GooglePlay.Google.UnlockAcheivement("ACHIEVEMENT_MULTI_PLAY_3", 1);			
				GooglePlay.Google.UnlockAcheivement("ACHIEVEMENT_MULTI_PLAY_4", 1);			
				GooglePlay.Google.UnlockAcheivement("ACHIEVEMENT_MULTI_PLAY_5", 1);			
			}
			else
			{
				GooglePlay.Google.UnlockAcheivement("ACHIEVEMENT_SINGLE_PLAY_1", 1);			
				GooglePlay.Google.UnlockAcheivement("ACHIEVEMENT_SINGLE_PLAY_2", 1);			
				GooglePlay.Google.UnlockAcheivement("ACHIEVEMENT_SINGLE_PLAY_3", 1);			
				GooglePlay.Google.UnlockAcheivement("ACHIEVEMENT_SINGLE_PLAY_4", 1);			
				GooglePlay.Google.UnlockAcheivement("ACHIEVEMENT_SINGLE_PLAY_5", 1);			
			}
		}
	}

	/// <summary>
	/// Only the sender advances m_Time. Until the round starts it also broadcasts the clock every
	/// frame on the unreliable channel.
	/// </summary>
	private void Update()
	{
		if(m_bConnect == true)
		{
			if(m_isSender == true)
			{
				m_Time += Time.deltaTime;
			}

			if(m_isMultiGameStart == false && m_isSender == true) 
			{
				SyncStartTime();			
			}
		}

		if(GamePlay.GameManager.CurGameState == GameState.MultiPlay || GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item)
		{
			if(m_isMultiGameStart)
			{
				// MultiGameOver clears m_isMultiGameStart, so it runs once. In item mode the timer
				// keeps falling, because there the round ends at the goal instead.
				m_GamePlayTime -= Time.deltaTime;

				if(GamePlay.GameManager.CurGameState == GameState.MultiPlay && m_GamePlayTime < 0.0f)
				{
					MultiGameOver();
				}
			}
		}
	}

	void SyncStartTime() 
	{
		GooglePlay.Google.SendMessageToAll(false, (byte)DataMessageType.e_Time, m_Time);
	}

	/// <summary>
	/// Takes the sender's clock. The update works out to the received value plus half the time
	/// since the previous packet; for example, 3.0 received with the last packet 0.1 s earlier
	/// gives 3.05.
	/// </summary>
	void SetTime(byte[] _data)
	{
		float _recvStartTime = GooglePlay.Google.BytesToFloat(_data);	

		syncDelay = (Time.time - lastSyncronizationTime);  
		lastSyncronizationTime = Time.time;  
		m_Time += (_recvStartTime - m_Time) + syncDelay * 0.5f;
	} 

	/// <summary>
	/// Destroys the fireworks and the pooled bomb, mine, fog and paint objects, and only drops
	/// references to the explosion and usable-paint clones. The null checks are needed because the
	/// dictionaries and item arrays exist only in some modes.
	/// </summary>
	void OnDestroy()
	{
		#region null reference
		if(m_DataState != null) 
		{
			m_DataState.Clear();
			m_DataState = null;
		}

		if(m_Dic_Players != null)
		{
			m_Dic_Players.Clear();
			m_Dic_Players = null;
		}

		if(m_PlayersScore != null)
		{
			m_PlayersScore.Clear();
			m_PlayersScore = null;
		}

		if(m_Dic_Players_script != null)
		{
			m_Dic_Players_script.Clear();
			m_Dic_Players_script = null;
		}

		if(m_Dic_Rank != null)
		{
			m_Dic_Rank.Clear();
			m_Dic_Rank = null;
		}

		for(int i=0; i<m_Players.Length; i++)
		{
			m_Players[i] = null;
		}
	
		if(m_PlayersPos != null)
		{
			for(int i=0; i<m_PlayersPos.Length; i++)
			{
				m_PlayersPos[i] = null;
			}
		}
		m_PlayersPos = null;

		for(int i=0; i<m_particle_FireWork.Length; i++)
		{
			if(m_particle_FireWork[i] != null)
			{
				GameObject.DestroyObject(m_particle_FireWork[i]);
			}
		}
		m_particle_FireWork = null;

        m_Players = null;
		#endregion
		#region Destroy Item
		
		if(m_Bomb != null)
		{
			for(int i=0; i<m_Bomb.Length; i++)
			{
				GameObject.DestroyObject(m_Bomb[i]);
				m_script_Bomb[i] = null;
			}
		}
		if(m_MIne != null)
		{
			for(int i=0; i<m_MIne.Length; i++)
			{
				GameObject.DestroyObject(m_MIne[i]);
				m_script_Mine[i] = null;
			}
		}
		if(m_Fog != null)
		{
			for(int i=0; i<m_Fog.Length; i++)
			{
				GameObject.DestroyObject(m_Fog[i]);
				m_script_Fog[i] = null;
			}
		}
		if(m_Paint != null)
		{
			for(int i=0; i<m_Paint.Length; i++)
			{
				GameObject.DestroyObject(m_Paint[i]);
				m_script_Paint[i] = null;
			}
		}

		m_script_Bomb = null;
		m_script_Mine = null;
		m_script_Fog = null;
		m_script_Paint = null;

		m_Bomb = null;
		m_MIne = null;
		m_Fog = null;
		m_Paint = null;

		m_pf_Bomb = null;
		m_pf_MIne = null;
		m_pf_Fog = null;
		m_pf_Paint = null;

		m_pf_explosionParticle = null;

		if(m_ExplosionParticle != null)
		{
			for(int i=0; i<m_ExplosionParticle.Length; i++)
			{
				m_ExplosionParticle[i] = null;
			}
		}
		m_ExplosionParticle = null;

		if(m_Useable_Paint != null)
		{
			for(int i=0; i<m_Useable_Paint.Length; i++)
			{
				m_Useable_Paint[i] = null;
			}
		}
		m_Useable_Paint = null;
		m_pf_Useable_paint = null;
		#endregion
	}
	#endregion

	public bool isGameStart
	{
		get { return m_isGameStart; }
		set { m_isGameStart = value; }
	}

	public bool isGameReStart
	{
		get { return m_isReStart; }
		set { m_isReStart = value; }
	}
	public bool isMultiGameStart
	{
		get { return m_isMultiGameStart; }
		set { m_isMultiGameStart = value; }
	}

	#region single
	/// <summary>
	/// Spawns the single player once, in a random colour, and registers it with the obstacle
	/// manager. It then waits for scene loading before setting m_isGameStart.
	/// </summary>
	public void SingleGameStart()
	{
		m_iScore = 0;// 점수초기화
		
		// Range(0, 4) gives 0–3, used both as the prefab index and as ColorNum.
		int iColor = UnityEngine.Random.Range(0, 4);

		// The null check lets a repeated call reuse the existing player and only move it back to
		// the start position.
		if(m_Players[0] == null)
		{
			m_Players[0] = Instantiate(m_pf_Player[iColor], m_PlayersPos[0].localPosition, Quaternion.identity) as GameObject;
			
			ObstarcleManager.Instance.SetPlayerTransform(m_Players[0].transform);
			m_Player_script = m_Players[0].GetComponent<MyPlayer>();
			m_Player_script.ColorNum = iColor;
			
			// 내가 메인 카메라에 들어와있는 것
			m_Player_script.SetIsSelf(true);
		}

		ObstarcleLevel.Instance.SetSingleData();
		
		m_Players[0].transform.localPosition = m_PlayersPos[0].localPosition;
		GamePlayUI.Instance.SetGameUI();

		StartCoroutine("CheckLoadDone");
	}
	/// <summary>
	/// Polls every frame. The game flag and obstacle scoring start only once the scene manager
	/// reports that loading is done.
	/// </summary>
	private IEnumerator CheckLoadDone()
	{
		// Loading 완료 되었는지 검사
		// 완료되지 않았으면 대기.
		while(GamePlay.SceneManager.IsLoadDone == false)
		{
			yield return 0;
		}

		m_isGameStart = true;
		ObstarcleManager.Instance.StartCheckScore();
	}

	/// <summary>
	/// Resets for a new single round without reloading the scene. It stops the fireworks, the
	/// background and fever effects, the player's coroutines and the obstacle and item managers,
	/// then puts the player back at the start position.
	/// </summary>
	public void SingleGameReStart()
	{
		GamePlay.Sound.PlaySound(SoundManager.SoundList.BGM_Game, false);

		StopCoroutine("FireWork");

		for(int i=0; i<m_particle_FireWork.Length; i++)
		{
			m_particle_FireWork[i].particleSystem.Stop();
			m_particle_FireWork[i].particleSystem.Clear();
		}
		m_isGameStart = true;
		m_isGameOver = false;
		BackgroundManager.Instance.Reset();
		BackgroundManager.Instance.BlackMagicStop();
		
		// This also stops CheckLoadDone and any running BlackMagic timer, which is why the
		// achievement check is started again right after.
		StopAllCoroutines();
		StartCoroutine("CheckPlayCntAchivement");
		m_Player_script.BeforeOneSecond_BlackMagicStop();
		m_Player_script.BlackMagicStop();
		m_Player_script.StopAllCoroutines();
		
		m_Player_script.JumpCount = 0;

		ObstarcleManager.Instance.Reset();
		ObstarcleManager.Instance.StartCheckScore();

		ItemManager.Instance.Reset();
		
		GamePlayUI.Instance.ResetFeverGauge();
		
		m_iScore = 0;	// 점수초기화
		m_Players[0].transform.localPosition = m_PlayersPos[0].localPosition;
		m_Player_script.SingleSetStart();
	}
	#endregion
	
	#region multi
	/// <summary>
	/// Builds the multiplayer round from the connected participant list. Index i of that list picks
	/// prefab i, spawn point i, ColorNum i and minimap slot i, and the participant at index 0
	/// becomes the sender.
	/// </summary>
	private void MultyGameStart()
	{
		participants = GooglePlay.Google.GetConnectedParticipants();		
		m_MyId = GooglePlay.Google.GetSelf().ParticipantId;

		for(int i=0; i<participants.Count; i++)
		{
			// Every participant starts with its obstacle data not yet received and with no rank.
			m_DataState[participants[i].ParticipantId] = false;
			m_Dic_Rank[participants[i].ParticipantId] = -1;
		}

		MyPlayer _tmpScript;
		// Drawn once for the whole list but used only by the sender in quick match; Range(0, 5)
		// gives 0–4.
		int randomIdx = UnityEngine.Random.Range(0, 5);
		for(int i=0; i<participants.Count; i++)
		{
			m_Players[i] = Instantiate(m_pf_Player[i], m_PlayersPos[i].localPosition, Quaternion.identity) as GameObject;

			_tmpScript = m_Players[i].GetComponent<MyPlayer>();
			_tmpScript.ColorNum = i;
			m_Dic_Players_script[participants[i].ParticipantId] = _tmpScript;
			m_Dic_Players[participants[i].ParticipantId] = m_Players[i];

			m_PlayersScore[participants[i].ParticipantId] = 0;
			_tmpScript.MyId = participants[i].ParticipantId;
			
			if(participants[i].ParticipantId.Equals(m_MyId))
			{
				if(GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item)
				{
					GamePlayUI.Instance.SetMiniMapChar(i, true);
				}
				_tmpScript.SetIsSelf(true);
				m_isSelf = true;
				
				ObstarcleManager.Instance.SetPlayerTransform(m_Players[i].transform);
				StartCoroutine(ShowMe(m_PlayersPos[i].localPosition, i));

				if(i == 0)
				{
					m_isSender = true;
					m_SenderId = m_MyId;

					if(GamePlay.GameManager.isQuickMatch == true)
					{
						ObstarcleLevel.Instance.SetLevel(randomIdx);
						GamePlayUI.Instance.SetMistActive(randomIdx);
					}
					else
					{
						ObstarcleLevel.Instance.SetLevel(0);
					}
					m_BackGroundNum = UnityEngine.Random.Range(0, 3);
					// Only the sender waits for everyone's obstacle data; the other clients run
					// ObstarcleLevel's own check instead.
					StartCoroutine("CheckAllReceived");
				}
			}
			else
			{
				GamePlayUI.Instance.SetMiniMapChar(i, false);
				_tmpScript.SetIsSelf(false);
			}
			_tmpScript = null;
		}

		if(m_isSender == true)
		{
			// Only the type byte is sent; each receiver takes the sender id from the packet's
			// sender.
			GooglePlay.Google.SendMessageToAll(true, (byte)DataMessageType.e_Sender_ID);
		}

		// Remote costumes come from GameManager.UserCostumes, whose array is passed as index 1, 0,
		// 2. Every key must be a participant id in m_Dic_Players, or the lookup throws. The local
		// player then equips its own costume.
		foreach(KeyValuePair<string, int[]> _kvp in GamePlay.GameManager.UserCostumes)
		{
			m_Dic_Players[_kvp.Key].GetComponent<Char_Info>().EquipCostumes(_kvp.Value[1], _kvp.Value[0], _kvp.Value[2]);
		}
		m_Dic_Players[m_MyId].GetComponent<Char_Info>().EquipCostumes();

		if(m_isSender == true)
		{
			switch(m_BackGroundNum)
			{
			case 0:
				m_Background_1.SetActive(true);
				m_GamePlay_BGM = m_BGM_1;
				break;
			case 1:
				m_Background_2.SetActive(true);
				m_GamePlay_BGM = m_BGM_2;
				break;
			case 2:
				m_Background_3.SetActive(true);
				m_GamePlay_BGM = m_BGM_3;
				break;
			}
			GamePlay.Sound.PlaySound(SoundManager.SoundList.BGM_Game, false);
			// The other clients apply the background when this arrives, in the e_BackGroundNum
			// handler.
			GooglePlay.Google.SendMessageToAll(true, (byte)DataMessageType.e_BackGroundNum, m_BackGroundNum);
		}
		else
		{
			ObstarcleLevel.Instance.StartCoroutine("CheckAllReceivedData");
		}
		
		GamePlayUI.Instance.SetGameUI();
	}

	/// <summary>
	/// Sends the current background number reliably to a single participant.
	/// </summary>
	public void SendBackGround(string id)
	{
		GooglePlay.Google.SendMessage(true, id, (byte)DataMessageType.e_BackGroundNum, m_BackGroundNum);
	}

	/// <summary>
	/// 모든 데이터(Background, OBstarcle)가 도착할 때 까지 대기
	/// </summary>
	/// <returns></returns>
	private IEnumerator CheckAllReceived()
	{
		// Blocks until CheckAllReceived_ObstarcleData finishes.
		yield return StartCoroutine(CheckAllReceived_ObstarcleData());
		m_bConnect = true;

		yield return new WaitForSeconds(0.5f);
		
		// The start is set two seconds ahead on the shared clock so the peers can receive it in
		// time. For example, m_Time 12.4 gives 14.4, and each client starts its countdown when its
		// synced m_Time reaches that value.
		m_StartTime = m_Time + 2.0f;
		GooglePlay.Google.SendMessageToAll(true, (byte)DataMessageType.e_ReadyToStart, m_StartTime);
		// The sender counts down too, against the same start time.
		StartCoroutine("ReadyToStart");
		
		// m_DataState is cleared and set to null here; a late SetDataReceivedState is then
		// ignored.
		m_DataState.Clear();
		m_DataState = null;
	}
	/// <summary>
	/// Each frame it counts the participants marked true. After every 5 s of waiting it asks again
	/// those still false, and on the fifth request, after about 25 s, it leaves the room, resets
	/// the game state and gives up.
	/// </summary>
	private IEnumerator CheckAllReceived_ObstarcleData()
	{
		int sum = 0;
		float waitTime = 0.0f;
		int ReQuestCount = 0;

		while(sum < participants.Count)
		{
			sum = 0;

			waitTime += Time.deltaTime;
			if(waitTime >= 5.0f)
			{
				waitTime = 0.0f;
				StartCoroutine("ReQuest_DataState");
				ReQuestCount++;

				if(ReQuestCount >= 5)
				{
					if(GamePlay.GameManager.CurGameState == GameState.MultiPlay || GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item)
					{
						if(GooglePlay.Google.IsRoomConnected() == true)
						{
							GooglePlay.Google.LeaveRoom();
						}
					}
					GamePlay.GameManager.ResetGameState();

					yield break;
				}
			}

			// The lookup relies on every participant having an entry, which MultyGameStart adds.
			for(int i=0; i<participants.Count; i++)
			{
				if(m_DataState[participants[i].ParticipantId] == true)
				{
					sum += 1;
				}
			}

			yield return 0;
		}
	}

	/// <summary>
	/// Asks each participant still marked false to report its obstacle-data state; the answers come
	/// back as e_Received_ObstarcleData.
	/// </summary>
	private IEnumerator ReQuest_DataState()
	{
		if(GooglePlay.Google.IsRoomConnected() == true)
		{
			for(int i=0; i<participants.Count; i++)
			{
				if(m_DataState[participants[i].ParticipantId] == false)
				{
					GooglePlay.Google.SendMessage(true, participants[i].ParticipantId, (byte)DataMessageType.e_ReQuest_Received_ObstarcleData);
				}
			}
		}

		yield break;
	}

	/// <summary>
	/// Asks the participant at index 0, the sender, for one missing part of the obstacle data.
	/// </summary>
	public void ReQuestObstarcleData(ObstarcleLevel.ReceiveData _dataType)
	{
		GooglePlay.Google.SendMessage(true, participants[0].ParticipantId, (byte)DataMessageType.e_ReQuestObstarcleData, _dataType);
	}

	/// <summary>
	/// Called for each point scored. In multiplayer only the local player scores. The new score is
	/// stored, shown and sent right away, on top of the 0.3 s resend in SendScore_Co. In item mode,
	/// reaching GamePlayData.MultiItemObstarcleCount starts the goal check.
	/// </summary>
	public void ObtainScore()
	{
		if(GamePlay.GameManager.CurGameState == GameState.MultiPlay || GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item)
		{
			if(m_isSelf == true)
			{
				GamePlay.Sound.PlaySound(SoundManager.SoundList.Game_Count, false);

				m_iScore ++;
				// 멀티일 경우는, Key 없어도 무조건 있음.
				m_PlayersScore[m_MyId] = m_iScore;
				GamePlayUI.Instance.SetScore(m_iScore);
				SendScore();

				// 아이템에서, 멀티일 경우
				if(GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item && m_iScore >= GamePlayData.MultiItemObstarcleCount)
				{
					GamePlayUI.Instance.StartCoroutine("WavePennent");
					StartCoroutine("CheckItemGameOver");
				}
			}
		}
		else
		{
			GamePlay.Sound.PlaySound(SoundManager.SoundList.Game_Count, false);

			m_iScore ++;
			GamePlayUI.Instance.SetScore(m_iScore);
		}
	}

	#region Data Received Message
	/// <summary>
	/// Dispatches reliable messages on their first byte. The GooglePlay helpers decode the rest of
	/// the bytes according to the type.
	/// </summary>
	public void MessageReceived_ReliableTrue(string senderId, byte[] data)
	{
		if(data[0] == (byte)DataMessageType.e_ReQuestObstarcleData)
		{	// 데이터 유실한 상대방 데이터 보내주기
			ObstarcleLevel.Instance.ReSendObstarcleInfo(senderId, data);
		}
		else if(data[0] == (byte)DataMessageType.e_GoBlackMagic)
		{	// 특정 사용자가 Go 버튼 누르면, 모두에게 효과 오버레이 하기.
			StartCoroutine(MultiBlackMagic(senderId));
		}
		else if(data[0] == (byte)DataMessageType.e_Level)
		{
			ObstarcleLevel.Instance.SetLevel(data);
		}
		else if(data[0] == (byte)DataMessageType.e_Sender_ID)
		{
			// Sender id 수신.
			m_SenderId = senderId;
		}
		else if(data[0] == (byte)DataMessageType.e_ReQuest_BackgroundNum)
		{
			GooglePlay.Google.SendMessage(true, senderId, (byte)DataMessageType.e_BackGroundNum, m_BackGroundNum);
		}
		else if(data[0] == (byte)DataMessageType.e_ReQuest_Received_ObstarcleData)
		{
			// Replies with whether this client's obstacle data is complete; the sender records the
			// answer in SetDataReceivedState.
			GooglePlay.Google.SendMessage(true, senderId, (byte)DataMessageType.e_Received_ObstarcleData, ObstarcleLevel.Instance.isDataAllReceived);
		}
		else if(data[0] == (byte)DataMessageType.e_BackGroundNum)
		{	// 배경음, 배경 맞추기, 장애물 배치 완료 후에, 시작한다.
			// Applying the background also starts the game music and tells ObstarcleLevel that the
			// background has arrived.
			m_BackGroundNum = GooglePlay.Google.ByteArrToInt(data);

			switch(m_BackGroundNum)
			{
			case 0:
				m_Background_1.SetActive(true);
				m_GamePlay_BGM = m_BGM_1;
				break;
			case 1:
				m_Background_2.SetActive(true);
				m_GamePlay_BGM = m_BGM_2;
				break;
			case 2:
				m_Background_3.SetActive(true);
				m_GamePlay_BGM = m_BGM_3;
				break;
			}
			GamePlay.Sound.PlaySound(SoundManager.SoundList.BGM_Game, false);

			ObstarcleLevel.Instance.ReceiveBackground();
		}
		else if(data[0] == (byte)DataMessageType.e_Received_ObstarcleData && m_isSender == true)
		{	// 데이터 잘 받음 표시, 보낸 사람 모두 체크 성공시 게임 시작
			SetDataReceivedState(senderId, data);
		}
		else if(data[0] == (byte)DataMessageType.e_ReadyToStart)
		{	// Sender에게 받은 게임시작 시간
			SetStartTime(data);
		}
		else if(data[0] == (byte)DataMessageType.e_Score)
		{	// 사용자 점수 정보
			ReceiveScore(senderId, data);
		}
		else if(data[0] == (byte)DataMessageType.e_UseItem_Bomb)
		{	
			Vector2 _pos = GooglePlay.Google.ByteArrToVector2(data);
			UseBomb(_pos, false, senderId);
		}
		else if(data[0] == (byte)DataMessageType.e_UseItem_Fog)
		{	
			Vector2 _pos = GooglePlay.Google.ByteArrToVector2(data);
			StartCoroutine(UseFog(_pos, false));
		}
		else if(data[0] == (byte)DataMessageType.e_UseItem_Mine)
		{	
			Vector2 _pos = GooglePlay.Google.ByteArrToVector2(data);
			StartCoroutine(UseMine(_pos, false, senderId));
		}
		else if(data[0] == (byte)DataMessageType.e_UseItem_Paint)
		{	
			UsePaint(false);
		}
		else if(data[0] == (byte)DataMessageType.e_GameOver)
		{
			MultiGameOver_Item(senderId);
		}
	}

	public string SenderID
	{
		get { return m_SenderId; }
	}

	/// <summary>
	/// Only frequent data, positions and the clock, uses this path, where the next packet replaces
	/// a lost one.
	/// </summary>
	public void MessageReceived_ReliableFalse(string senderId, byte[] data)
	{
		if(data[0] == (byte)DataMessageType.e_Position)
		{	// 캐릭터 위치링크
			ReceivePosition(senderId, data);
		}
		else if(data[0] == (byte)DataMessageType.e_Time)
		{	// 시작시간 동기화
			SetTime(data);
		}
	}
	

	public void SetDataReceivedState(string senderId, byte[] data)
	{
		bool _receivedData = GooglePlay.Google.ByteArrToBool(data);
		if(m_DataState != null)
			m_DataState[senderId] = _receivedData;
	}

	/// <summary>
	/// m_DataState must still exist, so this has to be called before CheckAllReceived releases it.
	/// </summary>
	public void SetDataSelf(bool _b)
	{
		m_DataState[GooglePlay.Google.GetSelf().ParticipantId] = _b;
	}

	/// <summary>
	/// Clients other than the sender receive the start time here and run the same countdown.
	/// </summary>
	private void SetStartTime(byte[] data)
	{
		m_StartTime = GooglePlay.Google.BytesToFloat(data);
		StartCoroutine("ReadyToStart");
	}

	/// <summary>
	/// Waits until the shared clock reaches m_StartTime and ends loading, then waits 2 s. It starts
	/// position sending every 0.1 s and the liveness check every 1 s, shows 3, 2, 1 with a
	/// one-second pumpkin blink for each, and begins the round at "go".
	/// </summary>
	private IEnumerator ReadyToStart()
	{
		while(m_Time < m_StartTime)
		{
			yield return 0;
		}
		
		// Loading End
		GamePlay.SceneManager.SetLoadEnd();

		yield return new WaitForSeconds(2.0f);

		InvokeRepeating("UpdatePosition_Send", 0.0f, 0.1f);
		InvokeRepeating("CheckClientsLive", 1.0f, 1.0f);
		
		GamePlayUI.Instance.ActiveReadyToStart(true);
		GamePlay.Sound.PlaySound(SoundManager.SoundList.Game_Ready, false);
		GamePlayUI.Instance.SetReadyToStart("3");
		yield return StartCoroutine("BlinkPumpkinLight");

		GamePlay.Sound.PlaySound(SoundManager.SoundList.Game_Ready, false);
		GamePlayUI.Instance.SetReadyToStart("2");
		yield return StartCoroutine("BlinkPumpkinLight");

		GamePlay.Sound.PlaySound(SoundManager.SoundList.Game_Ready, false);
		GamePlayUI.Instance.SetReadyToStart("1");
		yield return StartCoroutine("BlinkPumpkinLight");

		Color _color = m_pumpkinLight.color;
		_color.a = 1.0f;
		m_pumpkinLight.color = _color;
		GamePlay.Sound.PlaySound(SoundManager.SoundList.Game_Go, false);
		GamePlayUI.Instance.SetReadyToStart("go");
		// Stops the sender's clock tick and broadcast; from here the round timer takes over.
		m_bConnect = false;

		MultiGameStart();
		yield return new WaitForSeconds(1.0f);
		GamePlayUI.Instance.ActiveReadyToStart(false);
	}

	/// <summary>
	/// Sets alpha to 1 and fades it at 0.5 per second for just over one second, so it ends near
	/// 0.5, then snaps it to 0.
	/// </summary>
	private IEnumerator BlinkPumpkinLight()
	{
		float _time = 0.0f;
		float _speed = 0.5f;
		Color _color = m_pumpkinLight.color;
		_color.a = 1.0f;
		m_pumpkinLight.color = _color;

		while(_time <= 1.0f)
		{
			_time += Time.deltaTime;
			_color.a -= Time.deltaTime * _speed;
			m_pumpkinLight.color = _color;
			yield return 0;
		}

		_color.a = 0;
		m_pumpkinLight.color = _color;
		yield return 0;
	}

	/// <summary>
	/// 게임 시작
	/// </summary>
	private void MultiGameStart()
	{
		// Only the local player is started here; remote players move by the positions received in
		// ReceivePosition.
		m_isGameStart = true;
		m_isMultiGameStart = true;
		m_Dic_Players_script[m_MyId].MultiSetStart();
		ObstarcleManager.Instance.StartCheckScore();

		// Only plain multiplayer shows a countdown clock, because item rounds end at the goal.
		if(GamePlay.GameManager.CurGameState == GameState.MultiPlay)
		{
			StartCoroutine("SetPlayTimeUI");
		}

		StartCoroutine("SendScore_Co");
	}

	/// <summary>
	/// Refreshes the clock label twice a second until the round ends.
	/// </summary>
	private IEnumerator SetPlayTimeUI()
	{		
		while(m_isMultiGameStart)
		{
			GamePlayUI.Instance.SetPlayTime(m_GamePlayTime);
			yield return new WaitForSeconds(0.5f);
		}
	}

	public bool isSender
	{
		get { return m_isSender; }
	}

	/// <summary>
	/// Every 0.1 s, sends the local body's position and velocity unreliably. In item mode it also
	/// moves the local minimap marker, indexed by ColorNum.
	/// </summary>
	private void UpdatePosition_Send()
	{
		GooglePlay.Google.SendMessageToAll(false, (byte)DataMessageType.e_Position, m_Dic_Players[m_MyId].rigidbody2D.position, m_Dic_Players[m_MyId].rigidbody2D.velocity);

		if(GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item)
		{
			GamePlayUI.Instance.SetPosition_MinimapChar(m_Dic_Players_script[m_MyId].ColorNum, m_Dic_Players[m_MyId].rigidbody2D.position.x);
		}
	}

	/// <summary>
	/// The data decodes to four floats, position x and y and then velocity x and y, in the order
	/// UpdatePosition_Send passes them.
	/// </summary>
	private void ReceivePosition(string senderId, byte[] data)
	{
		float[] _values = GooglePlay.Google.ByteArrToFloatArr(data);

		Vector2 _recvPos = Vector2.zero;
		Vector2 _recvVel = Vector2.zero;

		_recvPos.x = _values[0];
		_recvPos.y = _values[1];
		_recvVel.x = _values[2];
		_recvVel.y = _values[3];
		
		m_Dic_Players_script[senderId].SyncPosition(_recvPos, _recvVel);

		if(GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item)
		{
			GamePlayUI.Instance.SetPosition_MinimapChar(m_Dic_Players_script[senderId].ColorNum, _recvPos.x);
		}
	}

	#endregion
	#endregion

	/// <summary>
	/// Does nothing unless a round is running, so a second call in the same round returns at once.
	/// It compares the score with the HISCORE pref, stores and posts a new record, chooses ending
	/// or result music, and stops scoring and the background.
	/// </summary>
	public void SingleGameOver()
	{
		if(isGameStart == false)
		{
			return;
		}

		m_FeverEffect_Background.Stop();
		m_FeverEffect_Background.Clear();

		// 기록 불러오기
		if(PlayerPrefs.HasKey("HISCORE") == false)
		{
			PlayerPrefs.SetInt("HISCORE", 0);
		}
		m_iHiScore = PlayerPrefs.GetInt("HISCORE");
		
		// 기록 텍스트 표시
		GamePlayUI.Instance.SetHiScore(m_iHiScore);		
		
		bool isNewRecord = false;
		
		// Only a strictly higher score counts as a record; for example, a stored 40 against a
		// score of 40 keeps the old record and plays the result music.
		if(m_iHiScore < m_iScore)
		{
			isNewRecord = true;
			
			PlayerPrefs.SetInt("HISCORE", m_iScore);
			GooglePlay.Google.UpdateLeaderBoard(m_iScore);
		}

		if(isNewRecord == true)
		{
			GamePlay.Sound.PlaySound(SoundManager.SoundList.BGM_Ending, false);
		}
		else
		{
			GamePlay.Sound.PlaySound(SoundManager.SoundList.BGM_Result, false);
		}
		
		GamePlayUI.Instance.SetScore(m_iHiScore, m_iScore, isNewRecord);

		// reset background
		ObstarcleManager.Instance.StopCheckScore();		
		m_isGameStart = false;		
		m_isReStart = true;
		BackgroundManager.Instance.MoveStop();
		BackgroundManager.Instance.StopFloor();
		
		GamePlayUI.Instance.ResultUIOn();
		
		m_isGameOver = true;
	}

	/// <summary>
	/// Fires the six fireworks in index order with gaps of 0.3, 0.8, 0.8, 0.8 and 0.3 s, about 3 s
	/// in all, each with the record sound. It is stopped by name, and StopCoroutine by name reaches
	/// only coroutines that were started by name.
	/// </summary>
	public IEnumerator FireWork()
	{
		m_particle_FireWork[0].particleSystem.Play();

		GamePlay.Sound.PlaySound(SoundManager.SoundList.Result_New_Record, false);

		yield return new WaitForSeconds(0.3f);

		m_particle_FireWork[1].particleSystem.Play();
		GamePlay.Sound.PlaySound(SoundManager.SoundList.Result_New_Record, false);
		
		yield return new WaitForSeconds(0.8f);
			
		m_particle_FireWork[2].particleSystem.Play();
		GamePlay.Sound.PlaySound(SoundManager.SoundList.Result_New_Record, false);
		
		yield return new WaitForSeconds(0.8f);
		
		m_particle_FireWork[3].particleSystem.Play();
		GamePlay.Sound.PlaySound(SoundManager.SoundList.Result_New_Record, false);
		
		yield return new WaitForSeconds(0.8f);
		
		m_particle_FireWork[4].particleSystem.Play();
		GamePlay.Sound.PlaySound(SoundManager.SoundList.Result_New_Record, false);
		
		yield return new WaitForSeconds(0.3f);

		m_particle_FireWork[5].particleSystem.Play();
		GamePlay.Sound.PlaySound(SoundManager.SoundList.Result_New_Record, false);
	}

	#region multi gameover
	/// <summary>
	/// Ends a plain multiplayer round. It saves the streak, stops sending and timers, and stops
	/// every player. It then ranks players by score and moves each one to its result slot.
	/// </summary>
	private void MultiGameOver()
	{
		m_iLastWinCount = UserData.WinCount;

		// CancelInvoke by name stops the repeating calls started in ReadyToStart.
		CancelInvoke("UpdatePosition_Send");
		CancelInvoke("CheckClientsLive");
		StopCoroutine("SendScore_Co");
		StopCoroutine("SetPlayTimeUI");

		GamePlayUI.Instance.SetRoundLabel(UserData.WinCount);
		GamePlayUI.Instance.SetPlayTime(0.0f);

		BackgroundManager.Instance.MoveStop();
		ObstarcleManager.Instance.StopCheckScore();
		m_isGameStart = false;
		m_isMultiGameStart = false;
		m_isGameOver = true;

		foreach(KeyValuePair<string, MyPlayer> _kvp in m_Dic_Players_script)
		{
			_kvp.Value.MultiGameOver();
		}

		// The three arrays are paired by position in each dictionary's enumeration; both
		// dictionaries received their keys in the same loop in MultyGameStart.
		int[] _ScoreArr = new int[m_PlayersScore.Count];
		string[] _IdArr = new string[m_PlayersScore.Count];
		float[] _posArr = new float[m_PlayersScore.Count];

		int cnt = 0;
		foreach(KeyValuePair<string, int> _kvp in m_PlayersScore)
		{
			_ScoreArr[cnt] = _kvp.Value;
			_IdArr[cnt] = _kvp.Key;
			cnt++;
		}

		cnt = 0;
		foreach(KeyValuePair<string, GameObject> _kvp in m_Dic_Players)
		{
			_posArr[cnt] = _kvp.Value.transform.localPosition.x;
			cnt++;
		}

		// Bubble sort with the highest score first; on equal scores the player further right, with
		// larger x, goes first. For example, scores 5, 7, 5 with x 10, 3, 12 end as 7 (x 3), then
		// 5 (x 12), then 5 (x 10).
		for(int i=0; i<_ScoreArr.Length; i++)
		{
			for(int j=0; j<_ScoreArr.Length-1; j++)
			{
				if(_ScoreArr[j] < _ScoreArr[j+1])
				{
					swap(ref _ScoreArr[j], ref _ScoreArr[j+1]);
					swap(ref _IdArr[j], ref _IdArr[j+1]);
					swap(ref _posArr[j], ref _posArr[j+1]);
				}
				else if(_ScoreArr[j] == _ScoreArr[j+1] && _posArr[j] < _posArr[j+1])
				{
					swap(ref _ScoreArr[j], ref _ScoreArr[j+1]);
					swap(ref _IdArr[j], ref _IdArr[j+1]);
					swap(ref _posArr[j], ref _posArr[j+1]);
				}
			}
		}

		bool _win = false;
		Vector3 v3TargetPos = Vector3.zero;
		v3TargetPos.z = 2.0f;
		int _cnt = 0;
		
		bool _isSelf = false;
		Color32 color32  = new Color32 ();
		Vector3 _v3Pos1 = Vector3.zero;
		Vector3 _v3Pos2 = Vector3.zero;
		Vector3 _v3Pos3 = Vector3.zero;

		foreach(string _s in _IdArr)
		{
			m_Dic_Players[_s].transform.parent = m_ResultObjectCamera;

			v3TargetPos.x = -1.162385f;

			// The first two places win; with four players, places 0 and 1 win and places 2 and 3
			// lose.
			_win = _cnt < 2;

			if(_s.Equals(m_MyId))
			{
				_isSelf = true;
				
				// Streaks change only in quick match.
				if(GamePlay.GameManager.isQuickMatch == true)
				{
					if(_win == true)
					{
						m_isCurrGameWin = true;
						// 연승 갱신.
						MultiGameWin();
					}
					else
					{
						MultiGameLose();
					}
				}
			}
			else
			{
				_isSelf = false;
			}

			#region Curve Position
			// Each place has its own target height on the board, from 3.11 down to -1.04, and its
			// own off-screen control points, so the players arrive from different sides.
			switch(_cnt)	// 현재 등수
			{
			case 0:
				v3TargetPos.y = 3.11f;
				
				_v3Pos1.x = -10.0f;
				_v3Pos1.y = 10.0f;
				
				_v3Pos2.x = -10.0f;
				_v3Pos2.y = 7.0f;
				
				_v3Pos3.x = 10.0f;
				_v3Pos3.y = -10.0f;
				break;
			case 1:
				v3TargetPos.y = 1.70f;
				
				_v3Pos1.x = 10.0f;
				_v3Pos1.y = 10.0f;

				_v3Pos2.x = 10.0f;
				_v3Pos2.y = -7.0f;
				
				_v3Pos3.x = -10.0f;
				_v3Pos3.y = -10.0f;
				break;
			case 2:
				v3TargetPos.y = 0.35f;
				
				_v3Pos1.x = -10.0f;
				_v3Pos1.y = -10.0f;
				
				_v3Pos2.x = -10.0f;
				_v3Pos2.y = -7.0f;
				
				_v3Pos3.x = 10.0f;
				_v3Pos3.y = -10.0f;
				break;
			case 3:
				v3TargetPos.y = -1.04f;
				
				_v3Pos1.x = 10.0f;
				_v3Pos1.y = 10.0f;
				
				_v3Pos2.x = 10.0f;
				_v3Pos2.y = 7.0f;
				
				_v3Pos3.x = -10.0f;
				_v3Pos3.y = -10.0f;
				break;
			}

			StartCoroutine(Curve(m_Dic_Players[_s], _v3Pos1, _v3Pos2, v3TargetPos, _v3Pos3));
			#endregion
			// Result-row colour chosen by the character's colour index 0–3.
			switch(m_Dic_Players_script[_s].ColorNum)	// 캐릭터 타입
			{
			case 0:	// banana
				color32.r = 96;
				color32.g = 127;
				color32.b = 239;
				color32.a = 255;
				break;
			case 1:
				color32.r = 202;
				color32.g = 203;
				color32.b = 203;
				color32.a = 255;
				break;
			case 2:	// grape
				color32.r = 238;
				color32.g = 139;
				color32.b = 191;
				color32.a = 255;
				break;
			case 3:
				color32.r = 228;
				color32.g = 184;
				color32.b = 112;
				color32.a = 255;
				break;
			}
			// 결과 UI 설정
			GamePlayUI.Instance.SetMultiInfo(color32, _cnt, _cnt+1, m_PlayersScore[_s], _win, _isSelf);
			_cnt++;
		}

		// The music follows the local player's place: the top two win.
		if(Array.IndexOf(_IdArr, m_MyId) < 2)
		{
			GamePlay.Sound.PlaySound(SoundManager.SoundList.BGM_Ending, false);
		}
		else
		{
			GamePlay.Sound.PlaySound(SoundManager.SoundList.BGM_Result, false);
		}

		GamePlayUI.Instance.ResultUIOn();

		for(int i=0; i<_IdArr.Length; i++)
		{
			_IdArr[i] = null;
		}
		_IdArr = null;
		_ScoreArr = null;
		_posArr = null;
	}
	/// <summary>
	/// Ends the local item round once the local player reaches the goal. It stops all sound and
	/// sending, then lays out every player who already has a rank. Players still running are placed
	/// later by the string overload, when their e_GameOver arrives, and this client's own finish is
	/// broadcast at the end.
	/// </summary>
	private void MultiGameOver_Item()
	{
		GamePlay.Sound.StopAllSound();

		m_iItemLastWinCount = UserData.Item_WinCount;

		CancelInvoke("UpdatePosition_Send");
		CancelInvoke("CheckClientsLive");
		StopCoroutine("SendScore_Co");
		StopCoroutine("SetPlayTimeUI");

		GamePlayUI.Instance.SetRoundLabel(UserData.Item_WinCount);

		BackgroundManager.Instance.MoveStop();
		ObstarcleManager.Instance.StopCheckScore();
		m_isGameStart = false;
		m_isMultiGameStart = false;
		m_isGameOver = true;

		bool _win = false;
		Vector3 v3TargetPos = Vector3.zero;
		v3TargetPos.z = 2.0f;

		bool _isSelf = false;
		Color32 _color32  = new Color32 ();

		Vector3 _v3Pos1 = Vector3.zero;
		Vector3 _v3Pos2 = Vector3.zero;
		Vector3 _v3Pos3 = Vector3.zero;

		int cnt = 0;
		foreach(KeyValuePair<string, int> _kvp in m_Dic_Rank)
		{
			// Players who have not finished, still at -1, are skipped here.
			if(_kvp.Value != -1)
			{
				cnt++;
				// Finishers were hidden when their finish arrived, so they are shown again for the
				// board.
				m_Dic_Players[_kvp.Key].SetActive(true);
				m_Dic_Players_script[_kvp.Key].MultiGameOver();
				m_Dic_Players[_kvp.Key].transform.parent = m_ResultObjectCamera;

				// Place 0 or 1 wins.
				_win = _kvp.Value < 2;

				if(_kvp.Key.Equals(m_MyId))
				{
					_isSelf = true;
					
					if(GamePlay.GameManager.isQuickMatch == true)
					{
						if(_win == true)
						{
							m_isCurrGameWin = true;
							// 연승 갱신.
							MultiGameWin();
						}
						else
						{
							MultiGameLose();
						}
					}
				}
				else
				{
					_isSelf = false;
				}

				v3TargetPos.x = -1.162385f;
				#region Curve Position
				switch(_kvp.Value)	// 현재 등수
				{
				case 0:
					v3TargetPos.y = 3.11f;
					
					_v3Pos1.x = -10.0f;
					_v3Pos1.y = 10.0f;
					
					_v3Pos2.x = -10.0f;
					_v3Pos2.y = 7.0f;
					
					_v3Pos3.x = 10.0f;
					_v3Pos3.y = -10.0f;
					break;
				case 1:
					v3TargetPos.y = 1.70f;
					
					_v3Pos1.x = 10.0f;
					_v3Pos1.y = 10.0f;
					
					_v3Pos2.x = 10.0f;
					_v3Pos2.y = -7.0f;
					
					_v3Pos3.x = -10.0f;
					_v3Pos3.y = -10.0f;
					break;
				case 2:
					v3TargetPos.y = 0.35f;
					
					_v3Pos1.x = -10.0f;
					_v3Pos1.y = -10.0f;
					
					_v3Pos2.x = -10.0f;
					_v3Pos2.y = -7.0f;
					
					_v3Pos3.x = 10.0f;
					_v3Pos3.y = -10.0f;
					break;
				case 3:
					v3TargetPos.y = -1.04f;
					
					_v3Pos1.x = 10.0f;
					_v3Pos1.y = 10.0f;
					
					_v3Pos2.x = 10.0f;
					_v3Pos2.y = 7.0f;
					
					_v3Pos3.x = -10.0f;
					_v3Pos3.y = -10.0f;
					break;
				}
				
				StartCoroutine(Curve(m_Dic_Players[_kvp.Key], _v3Pos1, _v3Pos2, v3TargetPos, _v3Pos3));
				#endregion
				switch(m_Dic_Players_script[_kvp.Key].ColorNum)	// 캐릭터 타입
				{
				case 0:	// banana
					_color32.r = 96;
					_color32.g = 127;
					_color32.b = 239;
					_color32.a = 255;
					break;
				case 1:
					_color32.r = 202;
					_color32.g = 203;
					_color32.b = 203;
					_color32.a = 255;
					break;
				case 2:	// grape
					_color32.r = 238;
					_color32.g = 139;
					_color32.b = 191;
					_color32.a = 255;
					break;
				case 3:
					_color32.r = 228;
					_color32.g = 184;
					_color32.b = 112;
					_color32.a = 255;
					break;
				}

				// 결과 UI 설정
				GamePlayUI.Instance.SetMultiInfo(_color32, _kvp.Value, _kvp.Value+1, m_PlayersScore[_kvp.Key], _win, _isSelf);
			}
		}

		// The music follows the local player's rank: the top two win.
		if(m_Dic_Rank[m_MyId] < 2)
		{
			GamePlay.Sound.PlaySound(SoundManager.SoundList.BGM_Ending, false);
		}
		else
		{
			GamePlay.Sound.PlaySound(SoundManager.SoundList.BGM_Result, false);
		}

		GamePlayUI.Instance.ResultUIOn();

		if(GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item && GooglePlay.Google.IsAuthenticated())
		{
			// Peers handle this in MultiGameOver_Item(string), which ranks this player in their
			// own m_Dic_Rank.
			GooglePlay.Google.SendMessageToAll(true, (byte)DataMessageType.e_GameOver);
		}
	}

	/// <summary>
	/// Handles another player's finish in item mode. Ranks follow the order in which this client
	/// receives finish messages. Before the local round is over, the finisher is only ranked and
	/// hidden; after it, the finisher is also placed on the result board straight away.
	/// </summary>
	private void MultiGameOver_Item(string _id)
	{
		// 1. ranking k,v 바꾸기. key에는 아이디(잠귀신자는 ""), value는 -1
		m_Rank ++;
		m_Dic_Rank[_id] = m_Rank;
		// 2. 플레이어 그대로 object 꺼버리기.
		m_Dic_Players[_id].SetActive(false);

		// 3. 공유된 게임 오버인지 체크.
		if(m_isGameOver == false)
		{
			return;
		}

		m_Dic_Players[_id].SetActive(true);
		m_Dic_Players_script[_id].MultiGameOver();

		int rank = m_Dic_Rank[_id];

		bool _win = false;
		Vector3 v3TargetPos = Vector3.zero;
		v3TargetPos.z = 2.0f;
		
		bool _isSelf = false;
		Color32 _color32  = new Color32 ();
		
		Vector3 _v3Pos1 = Vector3.zero;
		Vector3 _v3Pos2 = Vector3.zero;
		Vector3 _v3Pos3 = Vector3.zero;

		m_Dic_Players[_id].transform.parent = m_ResultObjectCamera;

		_win = rank < 2;

		// Set false because this path handles finish messages from other players.
		_isSelf = false;

		v3TargetPos.x = -1.162385f;
		#region Curve Position
		switch(rank)	// 현재 등수
		{
		case 0:
			v3TargetPos.y = 3.11f;
			
			_v3Pos1.x = -10.0f;
			_v3Pos1.y = 10.0f;
			
			_v3Pos2.x = -10.0f;
			_v3Pos2.y = 7.0f;
			
			_v3Pos3.x = 10.0f;
			_v3Pos3.y = -10.0f;
			break;
		case 1:
			v3TargetPos.y = 1.70f;
			
			_v3Pos1.x = 10.0f;
			_v3Pos1.y = 10.0f;
			
			_v3Pos2.x = 10.0f;
			_v3Pos2.y = -7.0f;
			
			_v3Pos3.x = -10.0f;
			_v3Pos3.y = -10.0f;
			break;
		case 2:
			v3TargetPos.y = 0.35f;
			
			_v3Pos1.x = -10.0f;
			_v3Pos1.y = -10.0f;
			
			_v3Pos2.x = -10.0f;
			_v3Pos2.y = -7.0f;
			
			_v3Pos3.x = 10.0f;
			_v3Pos3.y = -10.0f;
			break;
		case 3:
			v3TargetPos.y = -1.04f;
			
			_v3Pos1.x = 10.0f;
			_v3Pos1.y = 10.0f;
			
			_v3Pos2.x = 10.0f;
			_v3Pos2.y = 7.0f;
			
			_v3Pos3.x = -10.0f;
			_v3Pos3.y = -10.0f;
			break;
		}
		
		StartCoroutine(Curve(m_Dic_Players[_id], _v3Pos1, _v3Pos2, v3TargetPos, _v3Pos3));
		#endregion
		switch(m_Dic_Players_script[_id].ColorNum)	// 캐릭터 타입
		{
		case 0:	// banana
			_color32.r = 96;
			_color32.g = 127;
			_color32.b = 239;
			_color32.a = 255;
			break;
		case 1:
			_color32.r = 202;
			_color32.g = 203;
			_color32.b = 203;
			_color32.a = 255;
			break;
		case 2:	// grape
			_color32.r = 238;
			_color32.g = 139;
			_color32.b = 191;
			_color32.a = 255;
			break;
		case 3:
			_color32.r = 228;
			_color32.g = 184;
			_color32.b = 112;
			_color32.a = 255;
			break;
		}
		
		// 결과 UI 설정
		GamePlayUI.Instance.SetMultiInfo(_color32, rank, rank+1, m_PlayersScore[_id], _win, _isSelf);
	}

	public bool isCurrGameWin
	{
		get { return m_isCurrGameWin; }
	}

	/// <summary>
	/// Raises the current mode's streak. A reward is flagged at counts 4, 9, 14 and 19 before the
	/// increment, which are the 5th, 10th, 15th and 20th straight wins, and reaching 20 wraps the
	/// streak back to 0.
	/// </summary>
	private void MultiGameWin()
	{
		if(GamePlay.GameManager.CurGameState == GameState.MultiPlay)
		{
			// 끝났을 때 보상 하나 표시 추가
			switch(UserData.WinCount)
			{
			case 4:
			case 9:
			case 14:
			case 19:
				GamePlayUI.Instance.isReward = true;
				break;
			}

			UserData.WinCount ++;

			// 한 번의 연승 도전 20회 제한
			if(UserData.WinCount >= 20)
			{
				UserData.WinCount = 0;
			}
		}
		else if(GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item)
		{
			// 끝났을 때 보상 하나 표시 추가
			switch(UserData.Item_WinCount)
			{
			case 4:
			case 9:
			case 14:
			case 19:
				GamePlayUI.Instance.isReward = true;
				break;
			}

			UserData.Item_WinCount ++;
			
			if(UserData.Item_WinCount >= 20)
			{
				UserData.Item_WinCount = 0;
			}
		}
	}

	private void MultiGameLose()
	{
		if(GamePlay.GameManager.CurGameState == GameState.MultiPlay)
		{
			UserData.WinCount = 0;
		}
		else if(GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item)
		{
			UserData.Item_WinCount = 0;
		}
	}

	/// <summary>
	/// These swap overloads let the ranking sort move score, id and x together, keeping the three
	/// arrays in step.
	/// </summary>
	private void swap(ref int _obj1, ref int _obj2)
	{
		int temp = _obj1;
		_obj1 = _obj2;
		_obj2 = temp;
	}

	private void swap(ref string _obj1, ref string _obj2)
	{
		string temp = _obj1;
		_obj1 = _obj2;
		_obj2 = temp;
	}

	private void swap(ref float _obj1, ref float _obj2)
	{
		float temp = _obj1;
		_obj1 = _obj2;
		_obj2 = temp;
	}

	/// <summary>
	/// Resends the score reliably every 0.3 s for the whole round, so the peers catch up even when
	/// no new points are scored.
	/// </summary>
	private IEnumerator SendScore_Co()
	{
		while(m_isMultiGameStart)
		{
			yield return new WaitForSeconds(0.3f);

			if(GooglePlay.Google.IsRoomConnected())
			{
				GooglePlay.Google.SendMessageToAll(true, (byte)DataMessageType.e_Score, m_iScore);
			}
		}
	}

	private void SendScore()
	{
		if(GooglePlay.Google.IsRoomConnected())
		{
			GooglePlay.Google.SendMessageToAll(true, (byte)DataMessageType.e_Score, m_iScore);
		}
	}

	private void ReceiveScore(string senderId, byte[] data)
	{
		if(data == null)
		{
			return;
		}

		// The latest value received wins; it is used for ranking at game over.
		m_PlayersScore[senderId] = GooglePlay.Google.ByteArrToInt(data);
	}
	
	/// <summary>
	/// 클라이언트 생존 체크. 1초마다 체크.
	/// </summary>
	private void CheckClientsLive()
	{
		// Runs once a second. A remote player whose isLive flag is still false since the last
		// check gets a score of 0, unless it is already ranked. Otherwise the flag is cleared, so
		// the next check can see whether it was set again in between.
		foreach(KeyValuePair<string, MyPlayer> _kvp in m_Dic_Players_script)
		{
			if(_kvp.Key.Equals(m_MyId) == false)
			{
				if(_kvp.Value.isLive == false)
				{
					// 이미 탈주자는 0점 부여 할 필요 없음.
					if(m_Dic_Rank[_kvp.Key] == -1)
					{
						m_PlayersScore[_kvp.Key] = 0;
					}
				}
				else
				{
					_kvp.Value.isLive = false;
				}
			}
		}
	}
	#endregion

	#region pause control
	/// <summary>
	/// Freezes the local player and the background scrolling. m_isPause also freezes the fever
	/// timers.
	/// </summary>
	public void Pause()
	{
		m_isPause = true;

		if(GamePlay.GameManager.CurGameState == GameState.MultiPlay || GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item)
		{
			m_Dic_Players_script[m_MyId].SetPause();
			BackgroundManager.Instance.MoveStop();
		}
		else
		{
			m_Players[0].GetComponent<MyPlayer>().SetPause();
			BackgroundManager.Instance.MoveStop();
		}
	}

	/// <summary>
	/// Background scrolling resumes only if the player is not in an obstacle collision.
	/// </summary>
	public void Play()
	{
		m_isPause = false;

		if(GamePlay.GameManager.CurGameState == GameState.MultiPlay || GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item)
		{
			m_Dic_Players_script[m_MyId].SetPlay();

			if(m_Dic_Players_script[m_MyId].IsObstarcleColl == false)
			{
				BackgroundManager.Instance.MoveStart();
			}
		}
		else
		{
			m_Player_script.SetPlay();

			if(m_Player_script.IsObstarcleColl == false)
			{
				BackgroundManager.Instance.MoveStart();
			}

			// 저장하기에서 정지를 선택한 경우 게임 재개
			if(m_isSave == true)
			{
				SingleSavePlay();
			}
		}
	}
	#endregion

	#region cubic bezier curve
	/// <summary>
	/// A Catmull-Rom segment that moves the object from pos1 to pos2, with pos and pos3 as the
	/// outer control points. At speed 0.5 it takes about two seconds, and it snaps to pos2 at the
	/// end so any overshoot on the last frame is removed.
	/// </summary>
	private IEnumerator Curve(GameObject _obj, Vector3 pos, Vector3 pos1, Vector3 pos2, Vector3 pos3)
	{
		float speed = 0.5f;
		float f = 0.0f;
		Vector3 result = Vector3.one;
		result.z = 2.0f;
		while(true)
		{
			f += Time.deltaTime * speed;
			
			result = 0.5f*(2f*pos1 + (-pos + pos2)*f + (2f*pos - 5f*pos1 + 4f*pos2 - pos3)*(f*f) + (-pos + 3f*pos1- 3f*pos2 + pos3)*(f*f*f));

			_obj.transform.localPosition = result;

			if(f > 1.0f)
			{
				break;
			}
			yield return 0;
		}
		_obj.transform.localPosition = pos2;
	}
	#endregion
	/// <summary>
	/// Bounces the local player's arrow between the start x plus 1 and plus 2 at 2 units per second
	/// until the game starts, then destroys every arrow.
	/// </summary>
	private IEnumerator ShowMe(Vector3 _startPos, int _color)
	{
		Vector3 startPos = _startPos;

		startPos.x += 1.0f;

		Vector3 pos = startPos;
		
		float speed = 2.0f;
		
		int sign = 1;
		
		float min = startPos.x;
		float max = startPos.x + 1.0f;
		
		
		m_Arrows[_color].SetActive(true);
		
		while(m_isGameStart == false)
		{
			pos.x += Time.deltaTime * speed * sign;
			m_Arrows[_color].transform.localPosition = pos;
			
			if(pos.x <= min)
			{
				pos.x = startPos.x;
				sign *= -1;
			}
			else if(pos.x >= max)
			{
				pos.x = startPos.x + 1.0f;
				sign *= -1;
			}
			
			yield return 0;
		}
		
		foreach (GameObject _go in m_Arrows)
		{
			GameObject.DestroyObject(_go);
		}
	}

	/// <summary>
	/// In multiplayer, restores the streak saved before this result and returns to mode select. In
	/// single play, it continues the finished round after GamePlayUI's 3-2-1 count; m_isSave marks
	/// that continue until SingleSavePlay clears it.
	/// </summary>
	public void SaveMe()
	{
		if(GamePlay.GameManager.CurGameState == GameState.MultiPlay)
		{
			UserData.WinCount = m_iLastWinCount;
			GamePlay.SceneManager.SetLoadEnd();	
			GamePlay.GameManager.SetGameState(GameState.ModeSelect);
		}
		else if(GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item)
		{
			UserData.Item_WinCount = m_iItemLastWinCount;
			GamePlay.SceneManager.SetLoadEnd();
			GamePlay.GameManager.SetGameState(GameState.ModeSelect);
		}
		else
		{
			m_isGameStart = true;
			m_isSave = true;
			m_isGameOver = false;
			ObstarcleManager.Instance.StartCheckScore();
			
			//trun off fire work effect
			StopCoroutine("FireWork");

			for(int i=0; i<m_particle_FireWork.Length; i++)
			{
				m_particle_FireWork[i].particleSystem.Stop();
				m_particle_FireWork[i].particleSystem.Clear();
			}
			GamePlayUI.Instance.StartCoroutine("Count");		// 3,2,1 Count then continue game
		}
	}

	/// <summary>
	/// Resumes play after a continue: it restarts the music, shows the pause button and starts the
	/// player's CollisionAfter invincibility window.
	/// </summary>
	public void SingleSavePlay()
	{
		GamePlay.Sound.PlaySound(SoundManager.SoundList.BGM_Game, false);

		GamePlayUI.Instance.ActivePauseBtn(true);
		
		m_Player_script.isUnbeatable = true;
		m_Player_script.StartCoroutine("CollisionAfter");
		m_isSave = false;
	}

	/// <summary>
	/// Starts the fever. In multiplayer, the broadcast makes every peer run MultiBlackMagic for
	/// this player as well.
	/// </summary>
	public void GoBlackMagic()
	{
		if(GamePlay.GameManager.CurGameState == GameState.MultiPlay || GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item)
		{
			if(GooglePlay.Google.IsRoomConnected() == true)
			{
				GooglePlay.Google.SendMessageToAll(true, (byte)DataMessageType.e_GoBlackMagic, true);
			}
			StartCoroutine("MultiBlackMagic", m_MyId);
		}
		else
		{
			StartCoroutine("BlackMagic");
		}

		StartCoroutine("CheckTransformAchivement");
	}

	private IEnumerator CheckTransformAchivement()
	{
		yield return new WaitForEndOfFrame();
		
		// 구글 로그인 되어있는 상태 검사
		if(GooglePlay.Google.IsAuthenticated ())
		{
			GooglePlay.Google.UnlockAcheivement("ACHIEVEMENT_TRANSFORM_1", 1);
			GooglePlay.Google.UnlockAcheivement("ACHIEVEMENT_TRANSFORM_2", 1);
			GooglePlay.Google.UnlockAcheivement("ACHIEVEMENT_TRANSFORM_3", 1);
			GooglePlay.Google.UnlockAcheivement("ACHIEVEMENT_TRANSFORM_4", 1);
			GooglePlay.Google.UnlockAcheivement("ACHIEVEMENT_TRANSFORM_5", 1);
		}
	}

	public void BackgroundFeverEffect_Off()
	{
		m_FeverEffect_Background.Stop();
		m_FeverEffect_Background.Clear();
		BackgroundManager.Instance.BlackMagicStop();
	}

	/// <summary>
	/// Black Magic Co-Routine
	/// Update에서 수행하는 코드가 가장 짧게 걸리므로, 타이머 역할로 사용
	/// </summary>
	/// <returns></returns>
	private IEnumerator BlackMagic()
	{
		m_Player_script.BlackMagicStart();
		GamePlay.Sound.PlaySound(SoundManager.SoundList.Game_Fever, false);
		m_FeverEffect_Background.Play();

		// Counts GamePlayData.FerverTime down, but not while m_isPause is set. One second before
		// the end it calls the pre-stop hook, and at zero it stops the fever; for example, with 10
		// s the hook fires after about 9 s and the stop comes after about 10 s.
		float _time = GamePlayData.FerverTime;

		while(_time >= 1.0f)
		{
			if(m_isPause == false)
			{
				_time -= Time.deltaTime;
			}
			yield return 0;
		}

		m_Player_script.BeforeOneSecond_BlackMagicStop();

		while(_time >= 0.0f)
		{
			if(m_isPause == false)
			{
				_time -= Time.deltaTime;
			}
			yield return 0;
		}

		m_Player_script.BlackMagicStop();
	}
	/// <summary>
	/// Runs the same timer for any player id, and returns at once after game over. Only the local
	/// player gets the sound, the background effect and the one-second warning. Pausing is local,
	/// so remote fevers pause only when this client does.
	/// </summary>
	private IEnumerator MultiBlackMagic(string _id)
	{
		if(m_isGameOver == true)
		{
			yield break;
		}

		m_Dic_Players_script[_id].BlackMagicStart();
		if(_id.Equals(m_MyId) == true)
		{
			GamePlay.Sound.PlaySound(SoundManager.SoundList.Game_Fever, false);
			m_FeverEffect_Background.Play();
		}

		float _time = GamePlayData.FerverTime;
		
		while(_time >= 1.0f)
		{
			if(m_isPause == false)
			{
				_time -= Time.deltaTime;
			}
			yield return 0;
		}
		
		if(_id.Equals(m_MyId) == true)
		{
			m_Dic_Players_script[_id].BeforeOneSecond_BlackMagicStop();
		}

		while(_time >= 0.0f)
		{
			if(m_isPause == false)
			{
				_time -= Time.deltaTime;
			}
			yield return 0;
		}
		
		m_Dic_Players_script[_id].BlackMagicStop();
		
	}

	public bool IsSelf()
	{
		return m_isSelf;
	}

	public string GetMyId()
	{
		return m_MyId;
	}

	public bool IsPause
	{
		get { return m_isPause; }
		set { m_isPause = value; }
	}

	public AudioClip GameBGM
	{
		get { return m_GamePlay_BGM; }
	}

	public Dictionary<string, int> PlayersScore
	{
		get { return m_PlayersScore; }
	}

	#region Item
	/// <summary>
	/// Uses the held item at the local player's position. Each use is broadcast, so the peers
	/// replay it as a remote use.
	/// </summary>
	public void UseItem()
	{
		switch(ItemManager.Instance.CurrItem)
		{
		case ItemManager.E_KindOfItem.Bomb:
			// 보낸 사람, 받는 사람 모두 BOMB 출력
			UseBomb((Vector2)m_Dic_Players[m_MyId].transform.localPosition, true, m_MyId);
			break;
		case ItemManager.E_KindOfItem.Fog:
			StartCoroutine(UseFog((Vector2)m_Dic_Players[m_MyId].transform.localPosition, true));
			break;
		case ItemManager.E_KindOfItem.Mine:
			StartCoroutine(UseMine((Vector2)m_Dic_Players[m_MyId].transform.localPosition, true, m_MyId));
			break;
		case ItemManager.E_KindOfItem.Paint:
			UsePaint(true);
			break;
		}

		StartCoroutine("CheckUseItemAchivement");
	}

	private IEnumerator CheckUseItemAchivement()
	{
		yield return new WaitForEndOfFrame();
		
		// 구글 로그인 되어있는 상태 검사
		if(GooglePlay.Google.IsAuthenticated ())
		{
			GooglePlay.Google.UnlockAcheivement("ACHIEVEMENT_USE_ITEM_1", 1);
			GooglePlay.Google.UnlockAcheivement("ACHIEVEMENT_USE_ITEM_2", 1);
			GooglePlay.Google.UnlockAcheivement("ACHIEVEMENT_USE_ITEM_3", 1);
			GooglePlay.Google.UnlockAcheivement("ACHIEVEMENT_USE_ITEM_4", 1);
			GooglePlay.Google.UnlockAcheivement("ACHIEVEMENT_USE_ITEM_5", 1);
		}
	}

	/// <summary>
	/// A local use broadcasts and plays the use sound, and remote uses are ignored after game over.
	/// It then takes the first inactive pooled bomb and records whose bomb it is.
	/// </summary>
	private void UseBomb(Vector2 pos, bool bSelf, string _id)
	{
		if(bSelf == true)
		{
			// 상대방에게 보내기
			if(GooglePlay.Google.IsAuthenticated ())
			{
				GooglePlay.Google.SendMessageToAll(true, (byte)DataMessageType.e_UseItem_Bomb, pos);
			}
			GamePlay.Sound.PlaySound(SoundManager.SoundList.Pumpkin_Use, false);
		}
		else if(m_isGameOver == true)
		{
			return;
		}
		
		for(int i=0; i<m_Bomb.Length; i++)
		{
			if(m_script_Bomb[i].Active == false)
			{
				m_script_Bomb[i].Active = true;
				m_script_Bomb[i].IsUseSelf = bSelf;
				m_script_Bomb[i].UseId = _id;
				
				if(bSelf == true)
				{
					GamePlay.Sound.PlaySound(SoundManager.SoundList.Pumpkin_Effect, false);
				}
				else
				{
					GamePlay.Sound.PlaySound(SoundManager.SoundList.Pumpkin_Effect, false, 0.5f);
				}
				StartCoroutine(FireBomb(i, pos));
				break;
			}
		}
	}

	/// <summary>
	/// Flies the bomb right at 10 units per second for 5 s while it bobs on a sine of amplitude 1.5
	/// around its start height. The phase grows 10 per second, a period of about 0.63 s. The bomb
	/// is then moved 500 up and its slot is freed.
	/// </summary>
	private IEnumerator FireBomb(int _idx, Vector2 _pos)
	{
		Transform trans = m_Bomb[_idx].GetComponent<Transform>();
		Vector2 pos = _pos;
		Vector2 originPos = _pos;
		// 물결 위 아래, 우측 가속, 시간
		float y = 0.0f;
		float radius = 1.5f;
		float updownSpeed = 10.0f;
		float rightSpeed = 10.0f;
		
		float time = 0.0f;
		float deltaTime = 0.0f;
		
		// Started by name so that it can be stopped by name when the last bomb lands.
		StartCoroutine("WaveWing", _idx);
		
		while(time <= 5.0f)
		{
			deltaTime = Time.deltaTime;
			time += deltaTime;
			
			y += deltaTime * updownSpeed;
			pos.y = Mathf.Sin(y) * radius + originPos.y;
			pos.x += deltaTime * rightSpeed;
			
			trans.localPosition = pos;
			yield return 0;
		}
		
		m_Bomb[_idx].transform.Translate(0, 500, 0);
		m_script_Bomb[_idx].Active = false;
		
		// Stops by name, which stops every running WaveWing, so only once no other bomb is in
		// flight.
		if(!Array.Exists(m_script_Bomb, bomb => bomb.Active))
			StopCoroutine("WaveWing");
		
		yield break;
	}
	
	/// <summary>
	/// Switches this bomb between two sprite frames every 0.1 s while it is active.
	/// </summary>
	private IEnumerator WaveWing(int _idx)
	{
		tk2dSprite _sprite = m_Bomb[_idx].GetComponentInChildren<tk2dSprite>();
		bool _bFlag = true;
		
		while(m_script_Bomb[_idx].Active == true)
		{
			if(_bFlag == true)
			{
				_sprite.SetSprite("bomb_1");
			}
			else
			{
				_sprite.SetSprite("bomb_2");
			}
			_bFlag = !_bFlag;
			yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// After a 0.1 s delay, places the first free fog at the given position; a local fog is marked
	/// as used by this client.
	/// </summary>
	private IEnumerator UseFog(Vector2 pos, bool bSelf)
	{
		if(bSelf == true)
		{
			// 상대방에게 보내기
			if(GooglePlay.Google.IsAuthenticated ())
			{
				GooglePlay.Google.SendMessageToAll(true, (byte)DataMessageType.e_UseItem_Fog, pos);
			}
			GamePlay.Sound.PlaySound(SoundManager.SoundList.Fog_Use, false);
		}
		else if(m_isGameOver == true)
		{
			yield break;
		}
		
		yield return new WaitForSeconds(0.1f);
		for(int i=0; i<m_Fog.Length; i++)
		{
			if(m_script_Fog[i].Active == false)
			{
				m_Fog[i].transform.localPosition = pos;
				m_script_Fog[i].Active = true;
				m_script_Fog[i].IsUseSelf = bSelf;
				break;
			}
		}
		
		yield return new WaitForEndOfFrame();
	}
	
	/// <summary>
	/// Works like UseFog, but also records the user's id on the mine.
	/// </summary>
	private IEnumerator UseMine(Vector2 pos, bool bSelf, string _id)
	{
		if(bSelf == true)
		{
			// 상대방에게 보내기
			if(GooglePlay.Google.IsAuthenticated ())
			{
				GooglePlay.Google.SendMessageToAll(true, (byte)DataMessageType.e_UseItem_Mine, pos);
			}
			GamePlay.Sound.PlaySound(SoundManager.SoundList.Mine_Use, false);
		}
		else if(m_isGameOver == true)
		{
			yield break;
		}

		yield return new WaitForSeconds(0.1f);
		for(int i=0; i<m_MIne.Length; i++)
		{
			if(m_script_Mine[i].Active == false)
			{
				m_MIne[i].transform.localPosition = pos;
				m_script_Mine[i].Active = true;
				m_script_Mine[i].IsUseSelf = bSelf;
				m_script_Mine[i].UseId = _id;
				break;
			}
		}
		
		yield return new WaitForEndOfFrame();
	}
	
	/// <summary>
	/// A local use fires three paint shots. A remote use splashes paint over this client's view and
	/// restarts the effect if one is already running.
	/// </summary>
	private void UsePaint(bool bSelf)
	{
		if(bSelf == true)
		{
			if(GooglePlay.Google.IsAuthenticated ())
			{
				GooglePlay.Google.SendMessageToAll(true, (byte)DataMessageType.e_UseItem_Paint);
			}
			
			StartCoroutine("ShotPaint");
		}
		else
		{
			if(m_isGameOver == true)
			{
				return;
			}
			StopCoroutine("PaintEffect");
			StartCoroutine("PaintEffect");
		}
	}

	/// <summary>
	/// Fires three shots 0.1 s apart. Each curve goes from the player's current position to a point
	/// 5 right of it at height 20, and the outer control points differ so the three arcs bend
	/// differently.
	/// </summary>
	private IEnumerator ShotPaint()
	{
		yield return 0;

		Vector3 pos0 = Vector3.zero;
		Vector3 pos2 = Vector3.zero;
		Vector3 pos1 = Vector3.zero;

		// first shot
		Vector3 localPos = m_Dic_Players[m_MyId].transform.localPosition;

		pos0.x = localPos.x - 30.0f;
		pos0.y = -10.0f;

		pos1.x = localPos.x + 5.0f;
		pos1.y = 20.0f;

		pos2.x = localPos.x + 30.0f;
		pos2.y = -30.0f;

		GamePlay.Sound.PlaySound(SoundManager.SoundList.Paint_Use, false);
		StartCoroutine(Curve(m_Useable_Paint[0], pos0, localPos, pos1, pos2));

		// second shot
		yield return new WaitForSeconds(0.1f);
		localPos = m_Dic_Players[m_MyId].transform.localPosition;

		pos0.x = localPos.x + 10.0f;
		pos0.y = -10.0f;

		pos1.x = localPos.x + 5.0f;
		pos1.y = 20.0f;

		pos2.x = localPos.x - 10.0f;
		pos2.y = 30.0f;

		GamePlay.Sound.PlaySound(SoundManager.SoundList.Paint_Use, false);
		StartCoroutine(Curve(m_Useable_Paint[1], pos0, localPos, pos1, pos2));

		// third shot
		yield return new WaitForSeconds(0.1f);
		localPos = m_Dic_Players[m_MyId].transform.localPosition;

		pos0.x = localPos.x + 30.0f;
		pos0.y = -10.0f;

		pos1.x = localPos.x + 5.0f;
		pos1.y = 20.0f;

		pos2.x = localPos.x + 10.0f;
		pos2.y = -30.0f;

		GamePlay.Sound.PlaySound(SoundManager.SoundList.Paint_Use, false);
		StartCoroutine(Curve(m_Useable_Paint[2], pos0, localPos, pos1, pos2));
	}

	/// <summary>
	/// Parks the three splashes and stops any running drips. After 0.5 s it drops them at fixed
	/// camera-local spots (-2, 2), (4, 2) and (0, -2), with random gaps of 0–0.5 s between them.
	/// </summary>
	private IEnumerator PaintEffect()
	{
		Vector3 tmpV3 = Vector3.zero;
		tmpV3.y = 500.0f;
		m_Paint[0].transform.localPosition = tmpV3;
		m_Paint[1].transform.localPosition = tmpV3;
		m_Paint[2].transform.localPosition = tmpV3;
		
		// Stopping by name ends every running PaintEffect_2 before the splashes restart.
		StopCoroutine("PaintEffect_2");
		tmpV3 = Vector3.zero;
		tmpV3.z = 3.0f;
		
		yield return new WaitForSeconds(0.5f);
		
		tmpV3.x = -2.0f;
		tmpV3.y = 2.0f;
		
		m_Paint[0].transform.localPosition = tmpV3;
		StartCoroutine("PaintEffect_2", 0);
		GamePlay.Sound.PlaySound(SoundManager.SoundList.Paint_Effect, false);
		
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.0f, 0.5f));
		tmpV3.x = 4.0f;
		tmpV3.y = 2.0f;
		
		m_Paint[1].transform.localPosition = tmpV3;
		StartCoroutine("PaintEffect_2", 1);
		GamePlay.Sound.PlaySound(SoundManager.SoundList.Paint_Effect, false);

		yield return new WaitForSeconds(UnityEngine.Random.Range(0.0f, 0.5f));
		tmpV3.x = 0;
		tmpV3.y = -2.0f;
		
		m_Paint[2].transform.localPosition = tmpV3;
		StartCoroutine("PaintEffect_2", 2);
		GamePlay.Sound.PlaySound(SoundManager.SoundList.Paint_Effect, false);
	}
	
	/// <summary>
	/// Runs one splash. It becomes opaque, is scaled 1.278, 1 or 0.8 by index, and for 1.8 s slides
	/// down 0.7 units per second while stretching vertically. It then fades at 2 alpha per second,
	/// about half a second, and is parked at y 500 with alpha set back to 1 for the next use.
	/// </summary>
	private IEnumerator PaintEffect_2(int _idx)
	{
		tk2dSprite _sprite = m_Paint[_idx].GetComponentInChildren<tk2dSprite>();
		Transform _transform = m_Paint[_idx].transform;
		float _deltaT = 0.0f;
		
		Color _tmpColor = _sprite.color;
		
		_tmpColor.a = 1.0f;
		_sprite.color = _tmpColor;
		
		_sprite.scale = Vector3.one;
		
		Vector3 _tmpScale = Vector3.one;
		_transform.localScale = _tmpScale;
		
		switch(_idx)
		{
		case 0:
			_tmpScale *= 1.278f;
			break;
		case 1:
			_tmpScale *= 1.0f;
			break;
		case 2:
			_tmpScale *= 0.8f;
			break;
		}
		_transform.localScale = _tmpScale;
		
		_tmpScale = _sprite.scale;
		
		float _timer = 0.0f;
		while(_timer <= 1.8f)
		{
			_deltaT = Time.deltaTime;
			_timer += _deltaT;
			
			_tmpScale.y += _deltaT * 0.13f;
			_sprite.scale = _tmpScale;
			
			_transform.Translate(-Vector2.up * _deltaT * 0.7f);
			yield return 0;
		}

		// The loop ends once alpha drops below 0.
		while(_tmpColor.a >= 0.0f)
		{
			_deltaT = Time.deltaTime;
			_tmpColor.a -= _deltaT * 2.0f;
			_sprite.color = _tmpColor;
			
			_tmpScale.y += _deltaT * 0.1f;
			_sprite.scale = _tmpScale;
			
			_transform.Translate(-Vector2.up * _deltaT * 0.7f);
			yield return 0;
		}
		
		Vector3 tmpV3 = Vector3.zero;
		tmpV3.y = 500.0f;
		
		_tmpColor.a = 1.0f;
		_sprite.color = _tmpColor;
		_transform.localPosition = tmpV3;
	}

	/// <summary>
	/// 목표 위치에 도달하면 접는다.
	/// </summary>
	/// <returns></returns>
	private IEnumerator CheckItemGameOver()
	{
		// Waits one frame, then polls until the local player passes GamePlayUI's goal x. Passing
		// it gives the player the next place and ends the local round.
		yield return 0;
		
		Transform _trans = m_Dic_Players[m_MyId].transform;

		float goalPos_x = GamePlayUI.Instance.GameOverGoalPosition;
		while(_trans.localPosition.x <= goalPos_x)
		{
			yield return 0;
		}

		// This counter is shared with the remote finishes, so the place depends on the order the
		// finishes are seen on this client.
		m_Rank ++;
		m_Dic_Rank[m_MyId] = m_Rank;
		MultiGameOver_Item();
	}
	#endregion
}
