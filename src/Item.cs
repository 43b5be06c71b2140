/*
 * Drives one pooled star, item box, bomb, fog or mine. The owner sets Kind and the particle
 * references, then setting Active to true starts a repeating CheckPos. CheckPos uses the
 * MainCamera edge markers found in Awake to retire the object once it scrolls past the left edge
 * and, for fog, to start its looping sound and animation once it is on screen. OnTriggerEnter2D
 * applies the effect when a Player-tagged collider touches it. Spent objects are parked by moving
 * them 500 units up, not by disabling them.
 */
using UnityEngine;

public class Item : MonoBehaviour {

	bool m_bActive = false;

	public bool Active
	{
		get
		{
			return m_bActive;
		}

		set
		{
			// Fog polls at once so its sound and animation can begin as soon as it is on screen;
			// Item, Star and Mine wait one second first, and Bomb and Paint start no poll here.
			if (value)
			{
				if (m_Kind == ItemManager.E_Kind.Item || m_Kind == ItemManager.E_Kind.Star || m_Kind == ItemManager.E_Kind.Mine)
				{
					InvokeRepeating("CheckPos", 1.0f, 1.0f);
				}
				else if (m_Kind == ItemManager.E_Kind.Fog)
				{
					InvokeRepeating("CheckPos", 0.0f, 1.0f);
				}
			}
			// Turning an item off here does not cancel CheckPos; only the eat and off-screen paths
			// call CancelInvoke.
			m_bActive = value;
		}
	}
	
	/// <summary>
	/// True when the local player placed this object: the local player then takes no hit from its
	/// own bomb or mine, and fog plays at full volume instead of half.
	/// </summary>
	private bool m_bUseSelf = false;
	public Transform m_CameraLeft;
	public Transform m_CameraRight;
	private ItemManager.E_Kind m_Kind;

	private Transform m_eat_star_particle;
	private GameObject[] m_explosion_particle;

	private Transform m_transform;

	/// <summary>
	/// Id of the player who placed this object; a remote player whose MyId equals it sets off no
	/// explosion and retires no mine.
	/// </summary>
	private string m_useId = string.Empty;

	// 이펙트 사운드가 한 번만 나도록
	bool isPlaySound = false;
	// boom 사운드가 한 번만 나도록
	int soundIndex = -1;
	
	// Use this for initialization
	void Awake () {
	
		m_transform = transform;
		// Needs an object named MainCamera when the item is created; its children named Left and
		// Right mark the screen edges that CheckPos compares x against.
		GameObject go = GameObject.Find("MainCamera");
		Transform[] cameraChild = go.GetComponentsInChildren<Transform>();		
		foreach (Transform _trans in cameraChild)
		{
			if (_trans.name.Equals("Left"))
			{
				m_CameraLeft = _trans;
			}
			else if (_trans.name.Equals("Right"))
			{
				m_CameraRight = _trans;
			}
		}
	}
	
	void Start () {	
	}

	void OnDestroy()
	{
		m_CameraLeft = null;
		m_CameraRight = null;
		m_eat_star_particle = null;
		m_transform = null;
		if (m_explosion_particle != null)
		{
			for (int i = 0; i < m_explosion_particle.Length; i++)
			{
				m_explosion_particle[i] = null;
			}
		}
		m_explosion_particle = null;
		m_useId = null;
	}
	
	void OnTriggerEnter2D(Collider2D _collider) {
		
		if (_collider.tag.Equals("Player"))
		{
			MyPlayer _MyPlayer = _collider.GetComponent<MyPlayer>();
			
			// Three cases: the local player gets the full effect (fever gauge, hit, item pickup);
			// a remote player inside the camera only shows the explosion and uses up mines; a
			// remote player off camera silently uses up mines.
			if (_MyPlayer.isSelf)
			{
				if (_MyPlayer.IsCanEatStar)
				{
					if (m_Kind == ItemManager.E_Kind.Star)
					{
						GamePlayUI.Instance.UpFeverGauge();
						GamePlay.Sound.PlaySound(SoundManager.SoundList.Game_EatStar, false, 1.0f);
						m_eat_star_particle.localPosition = m_transform.localPosition;
						m_eat_star_particle.particleSystem.Play();
						// Parks the star above the play area for reuse; CheckPos acts only on
						// objects below y 400.
						m_transform.Translate(0.0f, 500.0f, 0.0f);
						m_bActive = false;
						ItemManager.Instance.MinusStarCount();
						CancelInvoke("CheckPos");
					}
					else if (m_Kind == ItemManager.E_Kind.Bomb || m_Kind == ItemManager.E_Kind.Mine)
					{
						if (!m_bUseSelf)
						{
							// Takes the first explosion particle that is not already playing, so
							// overlapping blasts each get one; if all are busy, no particle or
							// sound plays but Coll still hits the player.
							for (int i = 0; i < m_explosion_particle.Length; i++)
							{
								if (!m_explosion_particle[i].particleSystem.isPlaying)
								{
									m_explosion_particle[i].transform.localPosition = m_transform.localPosition;
									m_explosion_particle[i].particleSystem.Play();

									if (m_Kind == ItemManager.E_Kind.Bomb)
									{
										GamePlay.Sound.PlaySound(SoundManager.SoundList.Pumpkin_Effect, false, 1.0f);
									}
									else
									{
										GamePlay.Sound.PlaySound(SoundManager.SoundList.Mine_Effect, false, 1.0f);
									}
									break;
								}
							}
							_MyPlayer.Coll();
							m_transform.Translate(0.0f, 500.0f, 0.0f);
							m_bActive = false;
							m_bUseSelf = false;
						}
					}
				}

				// This is checked outside IsCanEatStar, so item boxes are collected even when
				// stars cannot be.
				if (m_Kind == ItemManager.E_Kind.Item)
				{
					ItemManager.Instance.ObtainItem();
					GamePlay.Sound.PlaySound(SoundManager.SoundList.Game_EatStar, false, 1.0f);
					m_eat_star_particle.localPosition = m_transform.localPosition;
					m_eat_star_particle.particleSystem.Play();
					m_transform.Translate(0.0f, 500.0f, 0.0f);
					m_bActive = false;
					CancelInvoke("CheckPos");
				}
			}
			else if (_MyPlayer.isInCamera)
			{
				if (m_Kind == ItemManager.E_Kind.Bomb || m_Kind == ItemManager.E_Kind.Mine)
				{
					if (!m_useId.Equals(_MyPlayer.MyId))
					{
						for (int i = 0; i < m_explosion_particle.Length; i++)
						{
							if (!m_explosion_particle[i].particleSystem.isPlaying)
							{
								m_explosion_particle[i].transform.localPosition = m_transform.localPosition;
								m_explosion_particle[i].particleSystem.Play();
								if (m_Kind == ItemManager.E_Kind.Bomb)
								{
									GamePlay.Sound.PlaySound(SoundManager.SoundList.Pumpkin_Effect, false, 1.0f);
								}
								else
								{
									GamePlay.Sound.PlaySound(SoundManager.SoundList.Mine_Effect, false, 1.0f);
								}
								break;
							}
						}

						// Only a mine is used up by a remote player; a bomb stays where it is and
						// can go off again.
						if (m_Kind == ItemManager.E_Kind.Mine)
						{
							m_transform.Translate(0.0f, 500.0f, 0.0f);
							m_bActive = false;
							m_bUseSelf = false;
						}
					}
				}
			}
			else
			{
				if (!m_useId.Equals(_MyPlayer.MyId) && m_Kind == ItemManager.E_Kind.Mine)
				{
					m_transform.Translate(0.0f, 500.0f, 0.0f);
					m_bActive = false;
					m_bUseSelf = false;
				}
			}
		}
	}

	void CheckPos()
	{
		if (m_bActive && m_CameraLeft != null && m_CameraRight != null)
		{
			// Past the left edge and not parked: the object is retired, a star frees its slot in
			// ItemManager's live count, and fog stops its sound.
			if (m_CameraLeft.position.x > m_transform.position.x)
			{
				if (m_transform.position.y < 400.0f)
				{
					m_bActive = false;
					m_transform.Translate(0.0f, 500.0f, 0.0f);
					if (m_Kind == ItemManager.E_Kind.Star)
					{
						ItemManager.Instance.MinusStarCount();
					}
					else if (m_Kind == ItemManager.E_Kind.Fog)
					{
						animation.Stop();
						// 사운드 정지
						isPlaySound = false;
						GamePlay.Sound.StopSound(soundIndex);
					}
					
					CancelInvoke("CheckPos");
					return;
				}
			}
			
			// Not yet reached the right edge, so fog must not start yet.
			if (m_CameraRight.position.x < m_transform.position.x)
			{
				if (m_transform.position.y < 400.0f)
				{
					return;
				}
			}
			
			// isPlaySound lets the looping fog sound start only once per appearance; soundIndex
			// keeps the handle that the left-edge branch later hands to StopSound.
			if (m_Kind == ItemManager.E_Kind.Fog &&
			    !isPlaySound)
			{
				isPlaySound = true;
				if (m_bUseSelf)
					soundIndex = GamePlay.Sound.PlaySound(SoundManager.SoundList.Fog_Effect, true, 1.0f);
				else
					soundIndex = GamePlay.Sound.PlaySound(SoundManager.SoundList.Fog_Effect, true, 0.5f);
				isPlaySound = true;
				animation.Play();
				
			}			
		}
	}

	public void SetEatStarParticle(Transform _trans)
	{
		m_eat_star_particle = _trans;
	}

	public void SetExplosionParticle(GameObject[] _go)
	{
		m_explosion_particle = _go;
	}

	public ItemManager.E_Kind Kind
	{
		get
		{
			return m_Kind;
		}

		set
		{
			m_Kind = value;
		}
	}

	public bool IsUseSelf
	{
		get
		{
			return m_bUseSelf;
		}

		set
		{
			m_bUseSelf = value;
		}
	}

	public string UseId
	{
		get
		{
			return m_useId;
		}

		set
		{
			m_useId = value;
		}
	}
}
