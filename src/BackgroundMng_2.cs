/*
 * Scrolls a stage's background to the left: a floor and three looping layers (1, 2 and moonlight)
 * whose segments wrap behind their predecessor, plus clouds, stones and grasses that appear one at
 * a time off the right edge at random intervals and drift left. Awake fills the arrays once.
 * MoveStart sets m_bMove and starts one coroutine per layer, per drifting group and per spawner,
 * and each runs once per frame until it sees m_bMove false. Only the floor reads its speed every
 * frame, so BlackMagicStart and BlackMagicStop can change it mid-run.
 */
using UnityEngine;
using System.Collections;

public class BackgroundMng_2 : BackgroundManager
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

	public GameObject m_pf_Background_moonLight;
	private Background[] m_script_Background_moonLight;
	private GameObject[] m_Go_Background_moonLight;
	private Transform[] m_Transform_Backs_moonLight;
	/// <summary>
	/// One tk2dSprite per moonlight object, in the same order, taken from the object or its
	/// children; an entry is null when none is found.
	/// </summary>
	private tk2dSprite[] m_sprites_moonLight;
	public int m_BackgroundCount_moonLight;
	public float m_speed_Backs_moonLight;
	private float m_size_Backs_moonLight;

	private GameObject[] m_go_Clouds;
	private GameObject[] m_go_Stones;
	private GameObject[] m_go_Grasses;
	/// <summary>
	/// Index i gives the y and z of piece i when it spawns, so each prefab array must be at least
	/// as long as its matching script array.
	/// </summary>
	public GameObject[] m_pf_Clouds;
	public GameObject[] m_pf_Stones;
	public GameObject[] m_pf_Grasses;
	private Transform[] m_trans_clouds;
	private Transform[] m_trans_stones;
	private Transform[] m_trans_grasses;
	private Background[] m_script_clouds;
	private Background[] m_script_stones;
	private Background[] m_script_grasses;
	public float m_clouds_speed;
	public float m_stones_speed;
	public float m_grasses_speed;
	/// <summary>
	/// Seconds since each group's last spawn. These are fields rather than coroutine locals, so
	/// MoveStop followed by MoveStart resumes the countdown instead of restarting it.
	/// </summary>
	private float accumTime_cloud = 0;
	private float accumTime_stone = 0;
	private float accumTime_grass = 0;
	/// <summary>
	/// Waits before the next spawn. Starting at 0 makes the first spawn happen on the first frame
	/// of movement; after that each wait is drawn within the group's range.
	/// </summary>
	private float m_fApperTime_clouds = 0;
	private float m_fApperTime_stones = 0;
	private float m_fApperTime_grass = 0;

	protected override void Awake()
	{
		if (_instance == null) {
			// Set only when no instance exists yet, to the first BackgroundMng_2 the scene search
			// finds.
			_instance = FindObjectOfType (typeof(BackgroundMng_2)) as BackgroundManager ;
		}

		Init(m_BackgroundCount_1, out m_Go_Background_1, out m_Transform_Backs_1, m_pf_Background_1, out m_script_Background_1, out m_size_Backs_1);
		Init(m_BackgroundCount_2, out m_Go_Background_2, out m_Transform_Backs_2, m_pf_Background_2, out m_script_Background_2, out m_size_Backs_2);
		Init(m_BackgroundCount_moonLight, out m_Go_Background_moonLight, out m_Transform_Backs_moonLight, m_pf_Background_moonLight, out m_script_Background_moonLight, out m_size_Backs_moonLight);
		m_sprites_moonLight = new tk2dSprite[m_Go_Background_moonLight.Length];
		for (int i = 0; i < m_Go_Background_moonLight.Length; ++i) {
			m_sprites_moonLight[i] = m_Go_Background_moonLight[i].GetComponentInChildren<tk2dSprite> ();
		}

		// The floor's size is the width a wrapping floor segment is placed behind, and the spacing
		// Reset uses.
		Init_MainCamera(m_BackgroundCount_floor, out m_Go_Background_floor, out m_Transform_Backs_floor, m_pf_Background_floor, out m_script_Background_floor, out m_size_Backs_floor);

		Init_2(out m_go_Clouds, out m_trans_clouds, m_pf_Clouds, out m_script_clouds);
		Init_2(out m_go_Stones, out m_trans_stones, m_pf_Stones, out m_script_stones);
		Init_2(out m_go_Grasses, out m_trans_grasses, m_pf_Grasses, out m_script_grasses);
	}
	
	protected override void Start()
	{}

	protected override void OnDestroy ()
	{
		Dest(ref m_Go_Background_floor, ref m_Transform_Backs_floor, ref m_script_Background_floor);
		Dest(ref m_Go_Background_1, ref m_Transform_Backs_1, ref m_script_Background_1);
		Dest(ref m_Go_Background_2, ref m_Transform_Backs_2, ref m_script_Background_2);

		Dest(ref m_go_Clouds, ref m_trans_clouds, ref m_script_clouds);
		Dest(ref m_go_Stones, ref m_trans_stones, ref m_script_stones);
		Dest(ref m_go_Grasses, ref m_trans_grasses, ref m_script_grasses);
	}

	public override void MoveStart()
	{
		// Set before the coroutines start, because each loop tests it before its first pass and
		// would exit at once if it were false.
		m_bMove = true;
		// Coroutines of an earlier start that have not yet seen m_bMove go false are stopped
		// here, so a stop and start within one frame leaves a single set running.
		StopAllCoroutines();
		
		StartCoroutine(Move_Co(m_BackgroundCount_1, m_speed_Backs_1, m_script_Background_1, m_Transform_Backs_1, m_size_Backs_1));
		StartCoroutine(Move_Co(m_BackgroundCount_2, m_speed_Backs_2, m_script_Background_2, m_Transform_Backs_2, m_size_Backs_2));
		StartCoroutine(Move_Co(m_BackgroundCount_moonLight, m_speed_Backs_moonLight, m_script_Background_moonLight, m_Transform_Backs_moonLight, m_size_Backs_moonLight));
		StartCoroutine(Move_Co(m_BackgroundCount_floor, m_speed_Backs_floor, m_script_Background_floor, m_Transform_Backs_floor, m_size_Backs_floor));

		StartCoroutine(Move_2_Co(m_clouds_speed, m_script_clouds, m_trans_clouds));
		StartCoroutine(Move_2_Co(m_stones_speed, m_script_stones, m_trans_stones));
		StartCoroutine(Move_2_Co(m_grasses_speed, m_script_grasses, m_trans_grasses));

		// The first argument picks the shared timer pair: 0 for clouds, 1 for stones, 2 for
		// grasses. The last two give the wait range in seconds, so clouds reappear every 8 to 10
		// seconds and grasses every 1 to 3.
		StartCoroutine(ApperBackground_Co(0, m_script_clouds, m_trans_clouds, m_pf_Clouds, 8.0f, 10.0f));
		StartCoroutine(ApperBackground_Co(1, m_script_stones, m_trans_stones, m_pf_Stones, 3.0f, 5.0f));
		StartCoroutine(ApperBackground_Co(2, m_script_grasses, m_trans_grasses, m_pf_Grasses, 1.0f, 3.0f));
	}

	public override void MoveStop()
	{
		m_bMove = false;
	}
	
	/// <summary>
	/// Only the floor is laid out again; the other layers and drifting pieces keep their positions,
	/// and every coroutine ends at its next check of m_bMove.
	/// </summary>
	public override void Reset ()
	{
		m_bMove = false;

		ResetOriginPos(m_BackgroundCount_floor, m_Transform_Backs_floor, m_script_Background_floor, m_pf_Background_floor.transform.localPosition, m_size_Backs_floor);
	}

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
					// Segment 0's predecessor is the last one; with 3 segments, segment 0 goes
					// behind segment 2 and segment 1 behind segment 0.
					int idx = i - 1;
					if (idx < 0) {
						idx = _cnt - 1;
					}

					_Backgrounds [i].SetMyActive (true);
					pos = _trans [idx].localPosition;
					// Example: with a width of 10 and the neighbour at x=5, the segment goes to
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
	
	/// <summary>
	/// One pass of the same wrap logic. Active segments step by the base class's deltaTime field,
	/// while the correction for segment 0 uses Time.deltaTime.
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

	/// <summary>
	/// Moves active pieces left in world space by speed times the frame time; inactive pieces stay
	/// put until a spawner places them. The count comes from the script array, so the transform
	/// array must be at least as long.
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
	/// Each frame adds the frame time to the group's shared timer. Once the timer reaches the wait,
	/// it wakes the first inactive piece, zeroes the timer and draws a new wait. Example: grasses
	/// with a 2.0 s wait at 60 frames per second spawn after about 120 frames. If every piece is
	/// active, nothing resets, so a piece appears on the first frame one is free.
	/// </summary>
	IEnumerator ApperBackground_Co(int _case, Background[] _script, Transform[] _trans, GameObject[] _prefabs, float _min, float _max)
	{
		float accumTime = 0;
		float appearTime = 0;
		while (m_bMove) {
			switch(_case)		
			{
				case 0:
					accumTime_cloud += Time.deltaTime;
					accumTime = accumTime_cloud;
					appearTime = m_fApperTime_clouds;
					break;
				case 1:
					accumTime_stone += Time.deltaTime;
					accumTime = accumTime_stone;
					appearTime = m_fApperTime_stones;
					break;
				case 2:
					accumTime_grass += Time.deltaTime;
					accumTime = accumTime_grass;
					appearTime = m_fApperTime_grass;
					break;
			}
			
			if (accumTime >= appearTime) {
				for (int i = 0; i < _script.Length; ++i) {
					if (!_script [i].M_bActive) {
						_script [i].SetMyActive (true);
						// Only y and z come from the prefab; x is set three units to the right of
						// m_right's local x.
						pos = _prefabs [i].transform.localPosition;
						pos.x = m_right.localPosition.x + 3;
						_trans [i].localPosition = pos;
						accumTime = 0.0f;
						appearTime = Random.Range (_min, _max);
						// The shared fields carry the reset into the next frame, since the locals
						// are reloaded from them at the top of each pass.
						switch(_case)		
						{
							case 0:
								accumTime_cloud = 0.0f;
								m_fApperTime_clouds = Random.Range(_min, _max);
								break;
							case 1:
								accumTime_stone = 0.0f;
								m_fApperTime_stones = Random.Range(_min, _max);
								break;
							case 2:
								accumTime_grass = 0.0f;
								m_fApperTime_grass = Random.Range(_min, _max);
								break;
						}
						break;
					}
				}
			}
			
			yield return new WaitForEndOfFrame ();
		}
	}

	/// <summary>
	/// The same spawn step for a caller that keeps its own timer pair; the pair is passed by
	/// reference, so the reset reaches the caller.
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
	/// Lays floor segments end to end from the origin. Example: with a size of 4, segment 3 goes at
	/// origin.x + 12; deltaTime is never set, so the floor-speed term takes nothing off. Each one is
	/// also made active again.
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
		// Updates the stored floor speed, which the running floor coroutine reads from its next
		// frame on.
		m_speed_Backs_floor = GamePlayData.FeverSpeed;
	}
	
	/// <summary>
	/// Sets GamePlayData.BasicSpeed, not the floor speed set in the inspector, and the floor
	/// coroutine uses it from its next frame.
	/// </summary>
	public override void BlackMagicStop()
	{
		m_speed_Backs_floor = GamePlayData.BasicSpeed;
	}

	/// <summary>
	/// Pulses the moonlight between half and full brightness at 0.3 per second, setting red, green
	/// and blue alike and keeping the alpha of the first sprite's starting color. Example: from a
	/// red of 1.0 the value clamps at 1.0, turns down and reaches 0.5 after about 1.7 seconds. It
	/// needs at least one sprite and only ends through StopAllCoroutines, as MoveStart calls, or
	/// the object's destruction.
	/// </summary>
	IEnumerator Twinkle_MoonLight()
	{
		Color color = m_sprites_moonLight[0].color;
		float speed = 0.3f;
		float color_f = color.r;
		int sign = 1;

		while (true) {
			for (int i = 0; i < m_sprites_moonLight.Length; ++i) {
				m_sprites_moonLight [i].color = color;
			}
			color_f += Time.deltaTime * speed * sign;
			if (color_f < 0.5f) {
				color_f = 0.5f;
				sign *= -1;
			}
			else if (color_f > 1.0f) {
				color_f = 1.0f;
				sign *= -1;
			}
			color.r = color_f;
			color.g = color_f;
			color.b = color_f;
			yield return 0;
		}
	}
}
