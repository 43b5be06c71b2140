/*
 * Abstract base for scrolling background managers. It builds rows of Background tiles as children
 * of a camera and gives each tile the left reference point it compares against. It also clears the
 * tile arrays on teardown. Derived classes supply the lifecycle and movement methods and work on
 * the arrays and tile width that the Init helpers return. MoveFloor and StopFloor only flip a flag
 * for them to read.
 */
using UnityEngine;

public abstract class BackgroundManager : MonoBehaviour
{
	/// <summary>
	/// Protected so that derived classes can assign the shared instance that Instance returns.
	/// </summary>
	protected static BackgroundManager _instance = null;
	public static BackgroundManager Instance
	{
		get
		{
			return _instance;
		}
	}

	public Transform m_Camera;
	public Transform m_left;		// 시작 포지션
	public Transform m_right;		// 마지막 포지션(지우질 말 것)

	public Transform m_MainLeft;	// 메인 시작 포지션 X 

	protected Vector3 pos = Vector3.zero;

	protected float deltaTime;
	protected bool m_bMove = false;

	protected bool m_bFloor = false;

	protected abstract void Awake();
	protected abstract void Start();
	protected abstract void OnDestroy();
	protected abstract void Move(int _cnt, float _speed, Background[] _Backgrounds, Transform[] _trans, float _boundsSizeX);
	protected abstract void Move_2(float _speed, Background[] _Backgrounds, Transform[] _trans);

	public abstract void MoveStart();
	public abstract void MoveStop();
	public abstract void Reset();
	public abstract void BlackMagicStart();
	public abstract void BlackMagicStop();
	protected abstract void ResetOriginPos(int _cnt, Transform[] _trans
		, Background[] _script, Vector3 _originPos, float _size);

	/// <summary>
	/// Clears every slot, then nulls the caller's own array variables through ref. The loop uses
	/// _go's length, so _trans and _script must be at least as long.
	/// </summary>
	protected void Dest(ref GameObject[] _go, ref Transform[] _trans, ref Background[] _script)
	{
		for (int i = 0; i < _go.Length; i++)
		{
			_go[i] = null;
			_trans[i] = null;
			_script[i] = null;
		}
		
		_go = null;
		_trans = null;
		_script = null;
		
	}

	/// <summary>
	/// Tiles are laid edge to edge: copy i is shifted right by i collider widths from the prefab's
	/// local position. For example, a width of 20 and a prefab x of 5 give x values of 5, 25 and
	/// 45. Each copy gets m_left before SetMyActive(true), because activation starts the check that
	/// reads it. _size is the first copy's width.
	/// </summary>
	protected void Init(int _Count, out GameObject[] _go, out Transform[] _trans
		, GameObject _pf, out Background[] _script, out float _size)
	{
		_go = new GameObject[_Count];
		_trans = new Transform[_Count];
		_script = new Background[_Count];

		for (int i = 0; i < _Count; i++)
		{
			_go[i] = Instantiate(_pf, _pf.transform.localPosition, Quaternion.identity) as GameObject;
			_go[i].transform.parent = m_Camera;
			pos = _pf.transform.localPosition;
			pos.x += _go[i].collider2D.bounds.size.x * i;
			_go[i].transform.localPosition = pos;
			_script[i] = _go[i].GetComponent<Background>();
			_script[i].SetLeftPoint(m_left);
			_script[i].SetMyActive(true);
			_trans[i] = _go[i].transform;
		}
		_size = _go[0].collider2D.bounds.size.x;
	}

	/// <summary>
	/// Makes one copy per prefab, keeps it at the prefab's local position and leaves it inactive,
	/// so its sprite stays hidden until it is activated.
	/// </summary>
	protected void Init_2(out GameObject[] _go, out Transform[] _trans, GameObject[] _pf, out Background[] _script)
	{
		int cnt = _pf.Length;
		_go = new GameObject[cnt];
		_trans = new Transform[cnt];
		_script = new Background[cnt];

		for (int i = 0; i < cnt; i++)
		{
			_go[i] = Instantiate(_pf[i], _pf[i].transform.localPosition, Quaternion.identity) as GameObject;
			_go[i].transform.parent = m_Camera;
			_script[i] = _go[i].GetComponent<Background>();
			_script[i].SetLeftPoint(m_left);
			_script[i].SetMyActive(false);
			_trans[i] = _go[i].transform;
		}
	}

	/// <summary>
	/// Same layout as Init, but the copies are parented under Camera.main and compared against
	/// m_MainLeft.
	/// </summary>
	protected void Init_MainCamera(int _Count, out GameObject[] _go, out Transform[] _trans
		, GameObject _pf, out Background[] _script, out float _size)
	{
		_go = new GameObject[_Count];
		_trans = new Transform[_Count];
		_script = new Background[_Count];

		for (int i = 0; i < _Count; i++)
		{
			_go[i] = Instantiate(_pf, _pf.transform.localPosition, Quaternion.identity) as GameObject;
			_go[i].transform.parent = Camera.main.transform;
			pos = _pf.transform.localPosition;
			pos.x += _go[i].collider2D.bounds.size.x * i;
			_go[i].transform.localPosition = pos;
			_script[i] = _go[i].GetComponent<Background>();
			_script[i].SetLeftPoint(m_MainLeft);
			_script[i].SetMyActive(true);
			_trans[i] = _go[i].transform;
		}
		_size = _go[0].collider2D.bounds.size.x;
	}
	
		
	public void MoveFloor()
	{
		m_bFloor = true;
	}

	public void StopFloor()
	{
		m_bFloor = false;
	}
}
