using UnityEngine;
using System.Collections;

/// <summary>
/// Stage-one background manager: three looping layers plus a floor, each scrolled left at its own
/// speed.
/// </summary>
public class BackgroundMng_1 : BackgroundManager
{
	public GameObject m_pf_Background_1;
	private Background[] m_script_Background_1;
	private GameObject[] m_Go_Background_1;
	private Transform[] m_Transform_Backs_1;
	public int m_BackgroundCount_1;
	public float m_speed_Backs_1;
	private float m_size_Backs_1;

	public GameObject m_pf_Background_2;
	private Background[] m_script_Background_2;
	private GameObject[] m_Go_Background_2;
	private Transform[] m_Transform_Backs_2;
	public int m_BackgroundCount_2;
	public float m_speed_Backs_2;
	private float m_size_Backs_2;
	
	public GameObject m_pf_Background_3;
	private Background[] m_script_Background_3;
	private GameObject[] m_Go_Background_3;
	private Transform[] m_Transform_Backs_3;
	public int m_BackgroundCount_3;
	public float m_speed_Backs_3;
	private float m_size_Backs_3;

	public GameObject m_pf_Background_floor;
	private Background[] m_script_Background_floor;
	private GameObject[] m_Go_Background_floor;
	private Transform[] m_Transform_Backs_floor;
	public int m_BackgroundCount_floor;
	public float m_speed_Backs_floor;
	private float m_size_Backs_floor;
	
	protected override void Awake()
	{
		if (_instance == null) {
			// Keeps the first manager found as the shared instance, so later copies in the scene
			// do not replace it.
			_instance = FindObjectOfType (typeof(BackgroundMng_1)) as BackgroundManager ;
		}

		Init(m_BackgroundCount_1, out m_Go_Background_1, out m_Transform_Backs_1, m_pf_Background_1, out m_script_Background_1, out m_size_Backs_1);
		Init(m_BackgroundCount_2, out m_Go_Background_2, out m_Transform_Backs_2, m_pf_Background_2, out m_script_Background_2, out m_size_Backs_2);
		Init(m_BackgroundCount_3, out m_Go_Background_3, out m_Transform_Backs_3, m_pf_Background_3, out m_script_Background_3, out m_size_Backs_3);
		// The floor goes through Init_MainCamera instead of Init, unlike the other layers.
		Init_MainCamera(m_BackgroundCount_floor, out m_Go_Background_floor, out m_Transform_Backs_floor, m_pf_Background_floor, out m_script_Background_floor, out m_size_Backs_floor);
	}
	
	protected override void Start()
	{}
	
	protected override void OnDestroy()
	{
		Dest(ref m_Go_Background_1, ref m_Transform_Backs_1, ref m_script_Background_1);
		Dest(ref m_Go_Background_2, ref m_Transform_Backs_2, ref m_script_Background_2);
		Dest(ref m_Go_Background_3, ref m_Transform_Backs_3, ref m_script_Background_3);
		Dest(ref m_Go_Background_floor, ref m_Transform_Backs_floor, ref m_script_Background_floor);
	}

	/// <summary>
	/// Starts one coroutine per layer. Each runs only while m_bMove stays true, so MoveStop ends
	/// them and the next MoveStart starts a fresh set.
	/// </summary>
	public override void MoveStart()
	{
		m_bMove = true;
		// Coroutines of an earlier start that have not yet seen m_bMove go false are stopped
		// here, so a stop and start within one frame leaves a single set running.
		StopAllCoroutines();
		
		StartCoroutine(Move_Co(m_BackgroundCount_1, m_speed_Backs_1, m_script_Background_1, m_Transform_Backs_1, m_size_Backs_1));
		StartCoroutine(Move_Co(m_BackgroundCount_2, m_speed_Backs_2, m_script_Background_2, m_Transform_Backs_2, m_size_Backs_2));
		StartCoroutine(Move_Co(m_BackgroundCount_3, m_speed_Backs_3, m_script_Background_3, m_Transform_Backs_3, m_size_Backs_3));
		// Speed and size are passed by value here, so each running coroutine keeps the numbers it
		// was started with; only the floor reads its speed again every frame.
		StartCoroutine(Move_Co(m_BackgroundCount_floor, m_speed_Backs_floor, m_script_Background_floor, m_Transform_Backs_floor, m_size_Backs_floor));
	}
	
	public override void MoveStop()
	{
		m_bMove = false;
	}
	
	public override void Reset ()
	{
		// Clearing m_bMove ends the running coroutines after their current frame. Only the floor
		// is put back to its start positions.
		m_bMove = false;

		ResetOriginPos(m_BackgroundCount_floor, m_Transform_Backs_floor, m_script_Background_floor, m_pf_Background_floor.transform.localPosition, m_size_Backs_floor);
	}

	/// <summary>
	/// Scrolls one layer each frame until m_bMove is false. An inactive segment is moved to sit
	/// just right of the segment before it, so the strip stays unbroken.
	/// </summary>
	IEnumerator Move_Co(int _cnt, float _speed, Background[] _Backgrounds, Transform[] _trans, float _boundsSizeX)
	{
		while (m_bMove == true) {
			// The floor reads its stored speed every frame, so the fever's change applies at once.
			if (_trans == m_Transform_Backs_floor)
				_speed = m_speed_Backs_floor;
			for (int i = 0; i < _cnt; ++i) {
				if (_Backgrounds [i].M_bActive) {
					_trans [i].Translate ((-Vector2.right) * Time.deltaTime * _speed);
				}
				else {
					// The previous index wraps: segment 0 follows the last segment.
					int idx = i - 1;
					if (idx < 0) {
						idx = _cnt - 1;
					}
					
					_Backgrounds [i].SetMyActive (true);
					pos = _trans [idx].localPosition;
					// Example: with a width of 10 and the neighbour at x=5, the segment lands at
					// 15. Segment 0's neighbour, the last, moves later in this loop, so this
					// frame's move is taken off in advance; any other has moved already.
					pos.x += _boundsSizeX;
					if (idx > i)
						pos.x -= Time.deltaTime * _speed;
					_trans [i].localPosition = pos;
				}
			}
			yield return new WaitForEndOfFrame ();
		}
	}

	protected override void Move (int _cnt, float _speed, Background[] _Backgrounds, Transform[] _trans, float _boundsSizeX)
	{
		for (int i = 0; i < _cnt; ++i) {
			if (_Backgrounds [i].M_bActive) {
				_trans [i].Translate ((-Vector2.right) * deltaTime * _speed);
			} else {
				int idx = i - 1;
				if (idx < 0) {
					idx = _cnt - 1;
				}

				_Backgrounds [i].SetMyActive (true);
				pos = _trans [idx].localPosition;
				pos.x += _boundsSizeX;
				if (idx > i)
					pos.x -= Time.deltaTime * _speed;
				_trans [i].localPosition = pos;
			}
		}
	}

	/// <summary>
	/// Moves only active items, in world space. Inactive items stay where they are until they are
	/// placed again.
	/// </summary>
	protected override void Move_2 (float _speed, Background[] _Backgrounds, Transform[] _trans)
	{
		for (int i = 0; i < _Backgrounds.Length; ++i) {
			if (_Backgrounds [i].M_bActive) {
				pos = _trans [i].position;
				pos.x -= deltaTime * _speed;
				_trans [i].position = pos;
			}
		}
	}

	/// <summary>
	/// Lays segments end to end from the prefab's position. Example: with a size of 4, segment 2
	/// starts at origin.x + 8; deltaTime is never set, so the floor-speed term takes nothing off.
	/// </summary>
	protected override void ResetOriginPos (int _cnt, Transform[] _trans, Background[] _script, Vector3 _originPos, float _size)
	{
		for (int i = 0; i < _cnt; i++) {
			pos = _originPos;
			pos.x += _size * i;
			pos.x -= deltaTime * m_speed_Backs_floor;
			_trans[i].transform.localPosition = pos;
			_script[i].SetMyActive(true);
		}
	}
	
	public override void BlackMagicStart()
	{
		// Changes the stored floor speed, which the running floor coroutine reads from its next
		// frame on.
		m_speed_Backs_floor = GamePlayData.FeverSpeed;
	}
	
	public override void BlackMagicStop()
	{
		m_speed_Backs_floor = GamePlayData.BasicSpeed;
	}
}
