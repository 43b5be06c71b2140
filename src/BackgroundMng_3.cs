/*
 * Scrolls a stage's background to the left: a floor and five looping layers whose segments wrap
 * behind their predecessor, plus houses that appear one at a time off the right edge every 4 to 6
 * seconds and drift left. MoveStart sets m_bMove and starts one coroutine per layer, one house
 * mover and one spawner, and each runs once per frame until m_bMove is false after MoveStop or
 * Reset. Only the floor reads its speed every frame, which lets BlackMagicStart and BlackMagicStop
 * change it mid-run.
 */
using UnityEngine;
using System.Collections;

public class BackgroundMng_3 : BackgroundManager
{
	public GameObject m_pf_Background_floor;
	private Background[] m_script_Background_floor;
	private GameObject[] m_Go_Background_floor;
	private Transform[] m_Transform_Backs_floor;
	public int m_BackgroundCount_floor;
	public float m_speed_Backs_floor;
	private float m_size_Backs_floor;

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

	public GameObject m_pf_Background_5;
	private Background[] m_script_Background_5;
	private GameObject[] m_Go_Background_5;
	private Transform[] m_Transform_Backs_5;
	public int m_BackgroundCount_5;
	public float m_speed_Backs_5;
	private float m_size_Backs_5;
	
	public GameObject m_pf_Background_6;
	private Background[] m_script_Background_6;
	private GameObject[] m_Go_Background_6;
	private Transform[] m_Transform_Backs_6;
	public int m_BackgroundCount_6;
	public float m_speed_Backs_6;
	private float m_size_Backs_6;

	private GameObject[] m_go_House;
	/// <summary>
	/// Index i supplies the y and z of house i when it spawns, so this array must be at least as
	/// long as the script array.
	/// </summary>
	public GameObject[] m_pf_House;
	private Transform[] m_trans_House;
	private Background[] m_script_House;
	public float m_House_speed;
	/// <summary>
	/// Seconds since the last house and the wait before the next. Both start at 0, so a house
	/// spawns on the first frame of movement, and because they are fields they survive a MoveStop
	/// and MoveStart.
	/// </summary>
	private float accumTime_House = 0;
	private float m_fApperTime_House = 0;

	private Material test;

	protected override void Awake()
	{
		if (_instance == null) {
			// Set only when no instance exists yet, to the first BackgroundMng_3 the scene search
			// finds.
			_instance = FindObjectOfType (typeof(BackgroundMng_3)) as BackgroundManager ;
		}

		Init(m_BackgroundCount_1, out m_Go_Background_1, out m_Transform_Backs_1, m_pf_Background_1, out m_script_Background_1, out m_size_Backs_1);
		Init(m_BackgroundCount_2, out m_Go_Background_2, out m_Transform_Backs_2, m_pf_Background_2, out m_script_Background_2, out m_size_Backs_2);
		Init(m_BackgroundCount_3, out m_Go_Background_3, out m_Transform_Backs_3, m_pf_Background_3, out m_script_Background_3, out m_size_Backs_3);

		Init(m_BackgroundCount_5, out m_Go_Background_5, out m_Transform_Backs_5, m_pf_Background_5, out m_script_Background_5, out m_size_Backs_5);
		Init(m_BackgroundCount_6, out m_Go_Background_6, out m_Transform_Backs_6, m_pf_Background_6, out m_script_Background_6, out m_size_Backs_6);

		// The floor's size is the width a wrapping floor segment is placed behind, and the spacing
		// Reset uses.
		Init_MainCamera(m_BackgroundCount_floor, out m_Go_Background_floor, out m_Transform_Backs_floor, m_pf_Background_floor, out m_script_Background_floor, out m_size_Backs_floor);
		
		// Houses get parallel object, transform and script arrays that the mover and spawner index
		// together.
		Init_2(out m_go_House, out m_trans_House, m_pf_House, out m_script_House);
	}
	
	protected override void Start()
	{}
	
	protected override void OnDestroy()
	{
		Dest(ref m_Go_Background_floor, ref m_Transform_Backs_floor, ref m_script_Background_floor);
		Dest(ref m_Go_Background_1, ref m_Transform_Backs_1, ref m_script_Background_1);
		Dest(ref m_Go_Background_2, ref m_Transform_Backs_2, ref m_script_Background_2);
		Dest(ref m_Go_Background_3, ref m_Transform_Backs_3, ref m_script_Background_3);
		Dest(ref m_Go_Background_5, ref m_Transform_Backs_5, ref m_script_Background_5);
		Dest(ref m_Go_Background_6, ref m_Transform_Backs_6, ref m_script_Background_6);

		Dest(ref m_go_House, ref m_trans_House, ref m_script_House);
	}
	
	public override void MoveStart()
	{
		// Set before the coroutines start, because each loop tests it before its first pass.
		m_bMove = true;
		// Coroutines of an earlier start that have not yet seen m_bMove go false are stopped
		// here, so a stop and start within one frame leaves a single set running.
		StopAllCoroutines();
		
		// One coroutine per layer. Each captures its speed and size now, but the floor reads its
		// speed again every frame; each stops once m_bMove is false.
		StartCoroutine(Move_Co(m_BackgroundCount_1, m_speed_Backs_1, m_script_Background_1, m_Transform_Backs_1, m_size_Backs_1));
		StartCoroutine(Move_Co(m_BackgroundCount_2, m_speed_Backs_2, m_script_Background_2, m_Transform_Backs_2, m_size_Backs_2));
		StartCoroutine(Move_Co(m_BackgroundCount_3, m_speed_Backs_3, m_script_Background_3, m_Transform_Backs_3, m_size_Backs_3));
		StartCoroutine(Move_Co(m_BackgroundCount_5, m_speed_Backs_5, m_script_Background_5, m_Transform_Backs_5, m_size_Backs_5));
		StartCoroutine(Move_Co(m_BackgroundCount_6, m_speed_Backs_6, m_script_Background_6, m_Transform_Backs_6, m_size_Backs_6));
		StartCoroutine(Move_Co(m_BackgroundCount_floor, m_speed_Backs_floor, m_script_Background_floor, m_Transform_Backs_floor, m_size_Backs_floor));

		StartCoroutine(Move_2_Co(m_House_speed, m_script_House, m_trans_House));
		// Waits a random 4 to 6 seconds between houses.
		StartCoroutine(ApperBackground_Co(m_script_House, m_trans_House, m_pf_House, 4.0f, 6.0f));
	}
	
	public override void MoveStop()
	{
		m_bMove = false;
	}
	
	/// <summary>
	/// Only the floor is laid out again; the other layers and houses keep their positions, and the
	/// coroutines end at their next check of m_bMove.
	/// </summary>
	public override void Reset ()
	{
		m_bMove = false;
		
		ResetOriginPos(m_BackgroundCount_floor, m_Transform_Backs_floor, m_script_Background_floor, m_pf_Background_floor.transform.localPosition, m_size_Backs_floor);
	}
	
	/// <summary>
	/// Moves each active segment left by speed times the frame time. An inactive one is made active
	/// and placed one width past its predecessor. _cnt must not exceed either array's length.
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
					// Segment 0's predecessor is the last; with 4 segments, segment 0 follows 3
					// and segment 1 follows 0.
					int idx = i - 1;
					if (idx < 0) {
						idx = _cnt - 1;
					}
					
					_Backgrounds [i].SetMyActive (true);
					pos = _trans [idx].localPosition;
					// Example: with a width of 10 and the predecessor at x=5, the new x is 15.
					// Segment 0's predecessor, the last, moves later in this loop, so this
					// frame's step is taken off in advance; any other has moved already.
					pos.x += _boundsSizeX;
					if (idx > i)
						pos.x -= Time.deltaTime * _speed;
					_trans [i].localPosition = pos;
				}
			}
			yield return new WaitForEndOfFrame ();
		}
	}
	
	/// <summary>
	/// One pass of the same logic. Active segments step by the base class's deltaTime field, while
	/// the correction for segment 0 uses Time.deltaTime.
	/// </summary>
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
	/// Per-frame world-space move of active houses. The count comes from the script array, so the
	/// transform array must be at least as long.
	/// </summary>
	IEnumerator Move_2_Co(float _speed, Background[] _Backgrounds, Transform[] _trans)
	{
		while (m_bMove) {
			for (int i = 0; i < _Backgrounds.Length; ++i) {
				if (_Backgrounds [i].M_bActive) {
					pos = _trans [i].position;
					pos.x -= Time.deltaTime * _speed;
					_trans [i].position = pos;
				}
			}
			yield return new WaitForEndOfFrame ();
		}
	}
	
	/// <summary>
	/// Each frame adds the frame time to the shared timer. Once the timer reaches the wait, it
	/// wakes the first inactive house three units right of m_right, zeroes the timer and draws a
	/// new wait. Example: a 5.0 s wait at 30 frames per second spawns after about 150 frames. If
	/// every house is active, a house appears on the first frame one is free.
	/// </summary>
	IEnumerator ApperBackground_Co(Background[] _script, Transform[] _trans, GameObject[] _prefabs, float _min, float _max)
	{
		while (m_bMove) {
			accumTime_House += Time.deltaTime;
			if (accumTime_House >= m_fApperTime_House) {
				for (int i = 0; i < _script.Length; ++i) {
					if (!_script [i].M_bActive) {
						_script [i].SetMyActive (true);
						pos = _prefabs [i].transform.localPosition;
						pos.x = m_right.localPosition.x + 3;
						_trans [i].localPosition = pos;
						accumTime_House = 0.0f;
						m_fApperTime_House = Random.Range (_min, _max);
						break;
					}
				}
			}
			yield return new WaitForEndOfFrame ();
		}
	}
	
	/// <summary>
	/// The same step for a caller that holds its own timer pair, passed by reference so the reset
	/// reaches the caller.
	/// </summary>
	void ApperBackground (ref float _accumTime, ref float _appearTime, Background[] _script, Transform[] _trans, GameObject[] _prefabs, float _min, float _max)
	{
		if (_accumTime >= _appearTime) {
			for (int i = 0; i < _script.Length; ++i) {
				if (!_script [i].M_bActive) {
					_script [i].SetMyActive (true);
					pos = _prefabs [i].transform.localPosition;
					pos.x = m_right.localPosition.x + 3;
					_trans [i].localPosition = pos;
					_accumTime = 0.0f;
					_appearTime = Random.Range (_min, _max);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Places floor segments side by side from the origin. Example: with a size of 5, segment 2
	/// sits at origin.x + 10; deltaTime is never set, so the floor-speed term takes nothing off. Each
	/// is marked active again.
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
		// Only the stored floor speed changes; the running floor coroutine reads it from its
		// next frame on.
		m_speed_Backs_floor = GamePlayData.FeverSpeed;
	}
	
	/// <summary>
	/// Sets GamePlayData.BasicSpeed rather than the floor speed set in the inspector; the floor
	/// coroutine uses it from its next frame.
	/// </summary>
	public override void BlackMagicStop()
	{
		m_speed_Backs_floor = GamePlayData.BasicSpeed;
	}
}
