/*
 * Drives one player character in a side-scrolling tap-to-fly game, for both the local player and
 * remote players in a match. For the local player, presses on JumpCollider go through JumpTest to
 * StartJump or Jump. Update scrolls the camera and body together. Trigger hits with the floor,
 * ceiling and obstacles end the run in single play, or start the CollisionAfter or
 * SecondCollisionAfter recovery coroutines in a match. For remote players, SyncPosition fills a
 * ten-slot snapshot buffer that Update replays about 0.1 s late, and CheckOutOfPlayer swaps the
 * sprite for an edge arrow when the received position leaves the view. Fever mode starts in
 * BlackMagicStart, where MinusFeverTime counts m_FlowUnbeatableTime down and several coroutines
 * poll that shared value to grow, blink, shrink and slow the character back to normal.
 */
using UnityEngine;
using System;
using System.Collections;
using static GamePlay;
using static GooglePlay;

public class MyPlayer : MonoBehaviour
{
	/// <summary>
	/// Upward speed set on each jump. Fever lerps it, and BlackMagicStop and CollisionAfter restore
	/// it from originHeight, which is captured in Start.
	/// </summary>
	public float m_height = 1f;
	
	/// <summary>
	/// Edge markers found under the main camera in Awake. Their local x plus the camera x gives the
	/// visible left and right bounds used by CheckOutOfPlayer, Update and SyncPosition.
	/// </summary>
	private Transform m_Left;
	private Transform m_Right;
	
	private float m_MoveSpeed;
	
	/// <summary>
	/// Arrival time of the last SyncPosition call and the gap before it. syncTime counts seconds
	/// since that arrival, so syncTime / syncDelay is the weight Update uses to ease toward the
	/// interpolated position.
	/// </summary>
	private float lastSynchronizationTime = 0f;
	private float syncDelay = 0f;
	private float syncTime = 0f;
	private string m_MyId = "";
	
	/// <summary>
	/// While set, Update does not scroll and JumpTest drops taps. Collisions and SetPause set it;
	/// the recovery coroutines, SetPlay and SingleSetStart clear it.
	/// </summary>
	private bool bColl = false;
	private bool m_isOutRight = false;
	private bool m_isOutLeft = false;
	private bool m_isSelf;
	/// <summary>
	/// Stays false until CheckStart finishes, which routes the first tap to StartJump and holds
	/// back Move.
	/// </summary>
	private bool m_bFirstTouch = false;
	public bool bUnbeatable = false;
	
	
	private Animation m_childAnimation;
	
	/// <summary>
	/// One received snapshot of a remote player, stamped in Network.time seconds.
	/// </summary>
	struct State
	{
	    internal double timestamp;
	    internal Vector2 pos;
	    internal Vector2 vel;
	}

	/// <summary>
	/// The newest snapshot is at index 0, and SyncPosition shifts older ones up. Only the first
	/// m_TimestampCount slots hold received data.
	/// </summary>
	private State[] m_BufferedState = new State[10];
	/// <summary>
	/// Remote players are shown this many seconds in the past, so two snapshots are usually on hand
	/// to blend between.
	/// </summary>
	private double m_InterpolationBackTime = 0.1;
	
	/// <summary>
	/// Velocity template for jumps. Its x is 4 during StartJump and is zeroed in CheckStart, so
	/// later Jump calls push straight up.
	/// </summary>
	private Vector3 m_velocity = Vector3.zero;
	
	private Transform m_mainCameraTransform;
	private Transform m_Transform;
	private Rigidbody2D m_Rigidbody2d;
	private GameObject m_child_char;
	private GameObject m_child_Arrow;
	private GameObject m_child_FeverChar;
	private tk2dSprite[] m_FeverCharSprites;
	private GameObject m_GhostParticle;
	private ParticleSystem m_Fever_Tail_Particle;
	private ParticleSystem m_Fever_Particle;
	private GameObject m_BumpAnimation;
	private ParticleSystem m_ChangeEffect;
	
	
	private bool m_isCanEatStar = true;
	private bool m_isFeverPlay;
	private tk2dSprite m_cloak;
	
	private int m_ColorNum;
	private bool m_isPause;
	/// <summary>
	/// Authored local x and start size of the fever particle, read in Awake. CollisionAfter and
	/// UnChangeFeverCharacter overwrite the live values with 0.36 and 3.25, and
	/// ChangeFeverCharacter puts these back.
	/// </summary>
	private float m_FeverChild_x;
	private float m_FeverChild_size;
	/// <summary>
	/// Lets the hit sound and bump effect play once per fall. The recovery coroutines and
	/// SingleSetStart clear it.
	/// </summary>
	private bool m_bColl_Pumpkin = false;
	private int m_JumpCount = 0;
	
	private bool m_isLive = true;
	/// <summary>
	/// Pool of five jump effects; PlayJumpAnimation takes the first idle one.
	/// </summary>
	private GameObject[] m_JumpAnimation = new GameObject[5];
	private int m_TimestampCount = 0;
	/// <summary>
	/// Set by SyncPosition and cleared by MultiGameOver. Update replays remote motion only while it
	/// is set.
	/// </summary>
	private bool bReceived = false;
	/// <summary>
	/// Set together with m_bFirstTouch at the end of CheckStart; Update calls Move only when both
	/// are set.
	/// </summary>
	private bool bStartPos = false;

	/// <summary>
	/// Children are matched by exact name. If the "fever", "character", "Arrow" or "FeverChar"
	/// child is missing, the dereferences below throw.
	/// </summary>
	void Awake()
	{
		m_mainCameraTransform = Camera.main.transform;
		
		m_childAnimation = GetComponentInChildren<Animation>();
		
		Transform[] transforms = GetComponentsInChildren<Transform>();
		foreach(Transform child in transforms)
		{
			if(child.name.Equals("character"))
				m_child_char = child.gameObject;
			else if(child.name.Equals("Arrow"))
				m_child_Arrow = child.gameObject;
			else if(child.name.Equals("fever_tail"))
				m_Fever_Tail_Particle = child.GetComponent<ParticleSystem>();
			else if(child.name.Equals("fever"))
				m_Fever_Particle = child.GetComponent<ParticleSystem>();
			else if(child.name.Equals("FeverChar"))
				m_child_FeverChar = child.gameObject;
			else if(child.name.Equals("change"))
				m_ChangeEffect = child.GetComponent<ParticleSystem>();
		}
		
		m_FeverChild_x = m_Fever_Particle.transform.localPosition.x;
		m_FeverChild_size = m_Fever_Particle.startSize;
		
		for(int i=0;i<transforms.Length;i++)
			transforms[i] = null;
		transforms = null;
		
		m_child_char.SetActive(true);
		m_child_Arrow.SetActive(false);
			
		// originScale is the full size that the fever character grows to and shrinks from.
		originScale = m_child_FeverChar.transform.localScale;
		m_FeverCharSprites = m_child_FeverChar.GetComponentsInChildren<tk2dSprite>();
		foreach(tk2dSprite _sprite in m_FeverCharSprites)
		{
			if(_sprite.gameObject.name.Equals("cloak"))
				m_cloak = _sprite;
		}
		m_child_FeverChar.SetActive(false);
		
		// Left and Right are looked up among the camera's descendants, so they move with the
		// camera.
		transforms = Camera.main.GetComponentsInChildren<Transform>();
		foreach(Transform _child in transforms)
		{
			if(_child.name.Equals("Left"))
			{
				m_Left = _child;
				continue;
			}
			else if(_child.name.Equals("Right"))
			{
				m_Right = _child;
				continue;
			}
		}
		
		for(int i=0;i<transforms.Length;i++)
			transforms[i] = null;
		transforms = null;

		// The effect prefabs are instantiated without a parent. They stay where they were played
		// while the player moves on.
		GameObject JumpAnimation = Resources.Load("Prefabs/GamePlay/Effect/jump") as GameObject;
		for(int i = 0 ; i < m_JumpAnimation.Length ; i ++ )
		{
			m_JumpAnimation[i] = Instantiate(JumpAnimation , JumpAnimation.transform.position , JumpAnimation.transform.localRotation) as GameObject;
		}
		JumpAnimation = null;
		
		
		GameObject BumpAnimation = Resources.Load("Prefabs/GamePlay/Effect/bump") as GameObject;
		m_BumpAnimation = Instantiate(BumpAnimation , BumpAnimation.transform.position , BumpAnimation.transform.localRotation) as GameObject;
		BumpAnimation = null;
		
		
		GameObject ghost = Resources.Load("Prefabs/GamePlay/Effect/ghost") as GameObject;
		m_GhostParticle = Instantiate(ghost , ghost.transform.position , ghost.transform.localRotation) as GameObject;
		// Draws the ghost effect above sprites with a lower sorting order.
		m_GhostParticle.particleSystem.renderer.sortingOrder = 100;
		ghost = null;

		m_Transform = transform;
		m_Rigidbody2d = rigidbody2D;
	}
	
	// Use this for initialization
	void Start ()
	{
		// JumpCollider must exist and carry a UIEventTrigger. Its onPress calls JumpTest on every
		// player instance, and the m_isSelf checks in StartJump and Jump make remote players
		// ignore it.
		GameObject jumpcollider = GameObject.Find("JumpCollider");
		EventDelegate.Add(jumpcollider.GetComponent< UIEventTrigger >().onPress , JumpTest);

		// Captured once, before any fever or recovery changes, as the values that BlackMagicStop
		// and CollisionAfter restore.
		originHeight = m_height;
		originGravity = rigidbody2D.gravityScale;
		
		m_MoveSpeed = GamePlayData.BasicSpeed;
	}
	
	/// <summary>
	/// Runs only for remote players in a match, started from SetIsSelf. Every 0.2 s it tests the
	/// last raw received x against the left edge + 2 and the right edge - 4. For example, with
	/// camera x 10 and Left local x -9, the player counts as out on the left at x &lt;= 3. The loop
	/// ends when the match stops.
	/// </summary>
	IEnumerator CheckOutOfPlayer()
	{
		while(GamePlayManager.Instance.isMultiGameStart == false) yield return 0;
		while(GamePlayManager.Instance.isMultiGameStart)
		{
			if(receivePosition.x <= m_mainCameraTransform.localPosition.x + m_Left.localPosition.x + 2f)
			{
				m_isOutLeft = true;
				OutOfCamera();
			}
			else if(receivePosition.x >= m_mainCameraTransform.localPosition.x + m_Right.localPosition.x - 4f)
			{
				m_isOutRight = true;	
				OutOfCamera();
			}
			else
			{
				InOfCamera();
			}
			
			yield return new WaitForSeconds(0.2f);
		}
	}

	/// <summary>
	/// Releases the effect objects, unloads unreferenced assets and forces a garbage collection.
	/// </summary>
	void OnDestroy()
	{
		Resources.UnloadUnusedAssets();
		
		m_child_char = null;
		m_child_Arrow = null;
		m_child_FeverChar = null;
		m_mainCameraTransform = null;
		m_Left = null;
		m_Right = null;
		m_childAnimation = null;
		DestroyImmediate(m_GhostParticle);
		m_GhostParticle = null;
		m_Fever_Tail_Particle = null;
		m_Fever_Particle = null;
		DestroyImmediate(m_BumpAnimation);
		m_BumpAnimation = null;
		
		// The pooled jump effects, like the ghost and bump effects above, are created outside
		// this object's hierarchy, so they are destroyed by hand here.
		for(int i=0;i<m_JumpAnimation.Length;i++)
		{
			DestroyImmediate(m_JumpAnimation[i]);
			
			if(m_JumpAnimation[i] != null)
				m_JumpAnimation[i] = null;
		}
		m_JumpAnimation = null;
		
		m_cloak = null;
		           
		System.GC.Collect();
    }
	
	// Update is called once per frame
	void Update ()
	{
		// Move itself does nothing for remote players.
		if(!bColl && GamePlayManager.Instance.isGameStart && m_bFirstTouch && bStartPos)
			Move();
		
		// In a match, nothing is replayed until the match has started.
		if(GamePlay.GameManager.CurGameState == GameState.MultiPlay && GamePlayManager.Instance.isMultiGameStart == false)
			return;
		
		if(bReceived)
		{
			if(!m_isSelf)
			{
				// This is the target playback time of the received position.
			    interpolationTime = Network.time - m_InterpolationBackTime;
				
				syncTime += Time.deltaTime;  

			    // Use interpolation if the pos for the requested time is on file..
			    if (m_BufferedState[0].timestamp > interpolationTime)
			    {
					// Finds the newest snapshot at or before the playback time, or the oldest
					// filled one. Example: timestamps 10.2, 10.0, 9.8 and playback time 9.95 give
					// i = 2, so lhs is 9.8, rhs is 10.0, length is 0.2 and t is 0.75.
					for (int i=0;i<m_TimestampCount;i++)
						if (m_BufferedState[i].timestamp <= interpolationTime || i == m_TimestampCount-1)
			            {
			                // The state next in time // this value is NOT lagged because it is the future
			                var rhs = m_BufferedState[Mathf.Max(i-1, 0)];
							
			                // The state previous in time // this value is lagged because it is BEFORE
			                var lhs = m_BufferedState[i];
							
			                // Use the time between the two slered packages eg 0.9 = 90% of the time between the 2 packets
							length = rhs.timestamp - lhs.timestamp;
			                // If the two snapshots share a timestamp, t stays 0 and the result is
			                // lhs.pos.
			                t = 0f;
			                if (length > 0.0001) //double can have really small lengths, if they are too small, just ignore it and warp to destination
								t = (float)((interpolationTime - lhs.timestamp) / length);
							
							// if out of range
							if(m_isOutLeft)
							{
								// While out of view, both snapshots get the same clamped x, so
								// only y interpolates and the body sits just inside the edge under
								// the arrow.
								x = m_mainCameraTransform.localPosition.x + m_Left.localPosition.x + 2f;
								
								tmpV2 = lhs.pos; tmpV2.x = x; lhs.pos = tmpV2;
								tmpV2 = rhs.pos; tmpV2.x = x; rhs.pos = tmpV2;
								m_Rigidbody2d.position = Vector3.Lerp(lhs.pos ,rhs.pos, t);
							}
							else if(m_isOutRight)
							{
								x = m_mainCameraTransform.localPosition.x + m_Right.localPosition.x - 7f;
								tmpV2 = lhs.pos; tmpV2.x = x; lhs.pos = tmpV2;
								tmpV2 = rhs.pos; tmpV2.x = x; rhs.pos = tmpV2;
								m_Rigidbody2d.position = Vector3.Lerp(lhs.pos ,rhs.pos, t);	
							}
							else
							{
								// itmp is the snapshot just older than lhs, capped at the last
								// slot. The velocity is the slope from it to rhs.
								itmp = Mathf.Min(i + 1, m_BufferedState.Length - 1);
								// The body eases from where it is toward the interpolated point
								// instead of snapping. Example: with packets 0.2 s apart, 0.05 s
								// after an arrival the weight is 0.25. Vector3.Lerp clamps the
								// weight at 1 once the next packet is due.
								m_Rigidbody2d.position = Vector3.Lerp(m_Rigidbody2d.position ,Vector3.Lerp(lhs.pos ,rhs.pos, t), syncTime / syncDelay);
								m_Rigidbody2d.velocity = (rhs.pos - m_BufferedState[itmp].pos) / (float)(rhs.timestamp - m_BufferedState[itmp].timestamp);
							}
			                return;
			            }
			    }
			    else // Use exterpolation
			    {
					// Even the newest snapshot is older than the playback time here. The body is
					// placed at that snapshot and given its velocity, so physics carries it
					// forward until the next packet.
					m_Rigidbody2d.position = m_BufferedState[0].pos;
					m_Rigidbody2d.velocity = m_BufferedState[0].vel;
			    }
			}
		}
	}
	
	public void JumpTest()
	{
		// Taps are dropped while bColl is set, which includes pause, because SetPause sets it.
		if(!bColl && GamePlayManager.Instance.isGameStart)
		{
			if(!m_bFirstTouch)
			{
				StartJump();
			}
				
			else
			{
				Jump();
			}
		}
	}
	
	void Move()
	{
		if(m_isSelf)
		{
			// Camera and player move by the same world x step, so the player keeps its screen
			// position. At speed 5 and 60 fps that is about 0.083 units per frame.
			m_mainCameraTransform.Translate(Time.deltaTime * m_MoveSpeed, 0, 0,Space.World);
			m_Transform.Translate(Time.deltaTime * m_MoveSpeed, 0, 0,Space.World);
		}
	}

	void Jump()
	{
		if(m_isSelf)
		{
			// A tap clears m_bCollAfter, so a later landing counts as a new fall (CollisionAfter in
			// a match, game over in single play) rather than running SecondCollisionAfter.
			if(m_bCollAfter)
			{
				m_bCollAfter = false;
			}
			
			if(GamePlay.GameManager.CurGameState != GameState.MultiPlay &&
			   GamePlay.GameManager.CurGameState != GameState.MultiPlay_Item)
			{
				// Jumps are counted only outside the two match states.
				m_JumpCount++;
				// Run as a coroutine so the check happens after the frame ends; each milestone fires
				// only when the count equals it exactly.
				StartCoroutine("CheckJumpAchivement");
			}

			Sound.PlaySound(SoundManager.SoundList.Game_Touch, false, 1f);
			
			// Each jump replaces the vertical velocity, whatever it was, with m_height.
			m_velocity.y = m_height;
			m_Rigidbody2d.velocity = m_velocity;
			
			m_childAnimation.CrossFadeQueued("Jump", 0.2f, QueueMode.PlayNow);

			PlayJumpAnimation();
		}
	}
	
	/// <summary>
	/// Counts reached while not signed in are not checked again, because only exact values unlock.
	/// </summary>
	IEnumerator CheckJumpAchivement()
	{
		yield return new WaitForEndOfFrame();
		
		if(Google.IsAuthenticated())
		{
			if(m_JumpCount == 5)
				Google.UnlockAcheivement("ACHIEVEMENT_ID_JUMP_5",5);
			else if(m_JumpCount == 20)
				Google.UnlockAcheivement("ACHIEVEMENT_ID_JUMP_20",20);
			else if(m_JumpCount == 50)
				Google.UnlockAcheivement("ACHIEVEMENT_ID_JUMP_50",50);
			else if(m_JumpCount == 70)
				Google.UnlockAcheivement("ACHIEVEMENT_ID_JUMP_70",70);
			else if(m_JumpCount == 100)
				Google.UnlockAcheivement("ACHIEVEMENT_ID_JUMP_100",100);
		}
	}
	
	/// <summary>
	/// First tap: turns physics on and launches at (4, m_height), so the body drifts right until
	/// CheckStart stops it at x -3.1.
	/// </summary>
	void StartJump()
	{
		if(m_isSelf)
		{
			StartCoroutine("CheckStart");
			
			Sound.PlaySound(SoundManager.SoundList.Game_Touch, false, 1f);
	
			m_Rigidbody2d.isKinematic = false;
			m_velocity.x = 4f;
			m_velocity.y = m_height;

			m_Rigidbody2d.velocity = m_velocity;
			m_childAnimation.CrossFadeQueued("Jump", 0.2f, QueueMode.PlayNow);
			
			PlayJumpAnimation();
		}
	}
	bool bCheck = false;
	
	/// <summary>
	/// bCheck stops a second tap from starting a parallel copy while the first is still waiting.
	/// </summary>
	IEnumerator CheckStart()
	{
		if(bCheck)//중복호출 방지
			yield break;
		bCheck = true;
		
		GamePlayUI.Instance.ActiveTapToFly(false);
		// Waits frame by frame for the drift from StartJump to reach x -3.1. The start calls below
		// wait until it does.
		while(transform.localPosition.x < -3.1f)
			yield return 0;
			
		GamePlayUI.Instance.ActivePauseBtn(true);
		
		Vector2 tmp = transform.localPosition;
		// Overshoot from the last frame is snapped back to -3.1 and horizontal velocity is
		// removed. From here on only Move provides forward motion.
		if(transform.localPosition.x >= -3.1f)
		{
			tmp.x = -3.1f;
			m_Transform.localPosition = tmp;
			tmp = m_Rigidbody2d.velocity;
			tmp.x = 0;
			m_Rigidbody2d.velocity = tmp;
		}
		
		BackgroundManager.Instance.MoveStart();
		ObstarcleManager.Instance.StartCreate();
		ItemManager.Instance.CreateStar();
		
		m_velocity.x = 0f;
		
		BackgroundManager.Instance.MoveFloor();
		
		bStartPos = true;
		m_bFirstTouch = true;
		
		bCheck = false;
	}
	
	void OnTriggerEnter2D(Collider2D _collider)
	{
		// Floor and ceiling are handled even while unbeatable; only obstacle hits are skipped.
		// Names must match exactly, so obstacles must keep their clone name.
		if(_collider.name.Equals("Floor"))
			FloorColl();
		if(_collider.name.Equals("Celling"))
			Coll();
		if(bUnbeatable)
			return;
		if(_collider.name.Equals("Obstarcle(Clone)"))
			Coll();
		
	}
	
	/// <summary>
	/// First floor fall in a match. It freezes the body and scrolling for 1 s, then shields the
	/// player and relaunches upward at 18 with the start height and gravity. It drops the shield
	/// after another second, waiting out pauses before each step. Setting m_bCollAfter makes a
	/// further floor hit before the next tap run SecondCollisionAfter.
	/// </summary>
	IEnumerator CollisionAfter()
	{
		if(!GamePlayManager.Instance.isGameStart)	
			yield break;
		
		// Each recovery coroutine stops the other, so the two do not run together.
		StopCoroutine("SecondCollisionAfter");
		m_Fever_Particle.Stop();
		m_Fever_Particle.Clear();
		
		m_bCollAfter = true;
		// Uses the fever particle as a spot effect at offset 0.36 and size 3.25.
		// ChangeFeverCharacter restores the fever values.
		Vector3 tmp = m_Fever_Particle.transform.localPosition;
		tmp.x = 0.36f;
		m_Fever_Particle.transform.localPosition = tmp;
		m_Fever_Particle.startSize = 3.25f;
		m_Fever_Particle.Play();
		m_Rigidbody2d.isKinematic = true;
		bColl = true;
		BackgroundManager.Instance.MoveStop();
		
		BackgroundManager.Instance.StopFloor();
		
		yield return new WaitForSeconds(1f);
		
		// The shield turns on only after the 1 s freeze, just before the relaunch.
		bUnbeatable = true;
		
		while(GamePlayManager.Instance.IsPause)
			yield return 0;
		
		m_isCanEatStar = true;
		m_Rigidbody2d.isKinematic = false;
		
		m_height = originHeight;
		m_Rigidbody2d.gravityScale = originGravity;

		Vector2 height = Vector2.zero;
		height.y = 18f;
		m_Rigidbody2d.velocity = Vector2.zero;
		m_Rigidbody2d.velocity = height;
		bColl = false;
		m_bObstarcleColl = false;
		m_childAnimation.CrossFadeQueued("Jump", 0.2f, QueueMode.PlayNow);
		BackgroundManager.Instance.MoveStart();
		
		BackgroundManager.Instance.MoveFloor();
		
		yield return new WaitForSeconds(1f);
		
		while(GamePlayManager.Instance.IsPause)
			yield return 0;
		
		bUnbeatable = false;
		
		m_bColl_Pumpkin = false;
		
		m_Fever_Particle.Stop();
		m_Fever_Particle.Clear();
	}
	
	/// <summary>
	/// Repeat fall before any tap. There is no freeze, the shield is on at once, the relaunch is
	/// weaker at 13, and height and gravity are not reset. The shield drops after 1 s plus any
	/// paused time.
	/// </summary>
	IEnumerator SecondCollisionAfter()
	{
		if(!GamePlayManager.Instance.isGameStart)	
			yield break;
		
		StopCoroutine("CollisionAfter");
		m_isCanEatStar = true;
		bColl = true;
		
		bUnbeatable = true;
		
		while(GamePlayManager.Instance.IsPause)
			yield return 0;
		
		m_Rigidbody2d.isKinematic = false;
		
		Vector3 height = new Vector3(0,13f,0f);
		m_Rigidbody2d.velocity = Vector2.zero;
		m_Rigidbody2d.velocity = height;
		bColl = false;
		m_bObstarcleColl = false;
		m_childAnimation.CrossFadeQueued("Jump", 0.2f, QueueMode.PlayNow);
		
		yield return new WaitForSeconds(1f);
		
		while(GamePlayManager.Instance.IsPause)
			yield return 0;
		
		bUnbeatable = false;
		
		m_bColl_Pumpkin = false;
		
		m_Fever_Particle.Stop();
		m_Fever_Particle.Clear();
	}
	
	
	/// <summary>
	/// Obstacle or ceiling hit for the local player. It starts no recovery. bColl and
	/// m_bObstarcleColl stay set until a recovery coroutine or SingleSetStart clears them.
	/// </summary>
	public void Coll()
	{
		if(m_isSelf)
		{
			m_isCanEatStar = false;
			
			if(!m_bColl_Pumpkin)
			{
				Sound.PlaySound(SoundManager.SoundList.Game_Wall, false, 1f);
				m_bColl_Pumpkin = true;
				
				m_BumpAnimation.transform.localPosition = transform.localPosition;
				m_BumpAnimation.transform.Translate(0.05f , 0.05f , 0f , Space.World);
				m_BumpAnimation.particleSystem.Play();
			}
			bColl = true;
			// Keeps SetPlay from clearing bColl after a pause.
			m_bObstarcleColl = true;
			
			BackgroundManager.Instance.MoveStop();
			BackgroundManager.Instance.StopFloor();
			
			if(GamePlay.GameManager.CurGameState != GameState.MultiPlay_Item && 
			   GamePlay.GameManager.CurGameState != GameState.MultiPlay)
			{
				GamePlayUI.Instance.ActivePauseBtn(false);
			}
		}
	}
	
	bool m_bCollAfter = false;
	
	private void FloorColl()
	{
		// In a match, a floor hit costs a recovery instead of ending the game.
		if(GamePlay.GameManager.CurGameState == GameState.MultiPlay || 
			GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item)
		{
			if(m_isSelf)
			{
				m_isCanEatStar = false;

				if(!m_bColl_Pumpkin)
				{
					Sound.PlaySound(SoundManager.SoundList.Game_Bottom, false, 1f);
					m_bColl_Pumpkin = true;
				}
				
				// Snaps to floor height -3.24, so the ghost effect plays at floor level.
				vv = transform.localPosition; vv.y = -3.24f; m_Transform.localPosition = vv;
				
				m_GhostParticle.transform.localPosition = transform.localPosition;
	            m_GhostParticle.particleSystem.Clear();
	            m_GhostParticle.particleSystem.Play();

				Sound.PlaySound(SoundManager.SoundList.Game_Disappear, false, 1f);
				
				// Fever is stopped on the manager's coroutine as well as locally, so its timer does
				// not later run the fever-end calls on this player.
				if(m_isFeverPlay)
				{
					// In a match the manager's coroutine is named MultiBlackMagic; single play
					// stops BlackMagic below.
					GamePlayManager.Instance.StopCoroutine("MultiBlackMagic");
					BeforeOneSecond_BlackMagicStop();
					BlackMagicStop();
				}

				// CollisionAfter sets m_bCollAfter and Jump clears it, so falling again without a
				// tap runs the shorter second recovery.
				if(!m_bCollAfter)
					StartCoroutine("CollisionAfter");
				else
				{
					StartCoroutine("SecondCollisionAfter");
					m_bCollAfter = false;
				}
					
			}
			else
			{
				// For a remote player, the fall stops its motion and ends its fever locally. The
				// arrow blinks only when the fall happened off screen.
				m_Rigidbody2d.velocity = Vector2.zero;
				
				if(!m_isInCamera)
	                StartCoroutine("BlickArrow");
				BeforeOneSecond_BlackMagicStop();
				BlackMagicStop();
				
				m_isFeverPlay = false;
			}
		}
		else
		{
			// In single play, a set m_bCollAfter grants one more recovery instead of a game over.
			if(m_bCollAfter)
			{
				StartCoroutine("SecondCollisionAfter");
				m_bCollAfter = false;
				return;
			}
			
			m_isCanEatStar = false;

			if(!m_bColl_Pumpkin)
			{
				Sound.PlaySound(SoundManager.SoundList.Game_Bottom, false, 1f);
				m_bColl_Pumpkin = true;
			}
			
			vv = m_Transform.localPosition; vv.y = -3.24f; m_Transform.localPosition = vv;
			
			m_GhostParticle.transform.localPosition = transform.localPosition;
            m_GhostParticle.particleSystem.Clear();
            m_GhostParticle.particleSystem.Play();
			
			Sound.PlaySound(SoundManager.SoundList.Game_Disappear, false, 1f);
			
			// Freezes the body so it stays on the floor during game over.
			m_Rigidbody2d.isKinematic = true;
			bColl = true;

			if(m_isFeverPlay)
			{
				GamePlayManager.Instance.StopCoroutine("BlackMagic");
				BeforeOneSecond_BlackMagicStop();
				BlackMagicStop();
			}
			
			GamePlayUI.Instance.ActivePauseBtn(false);
	        GamePlayManager.Instance.SingleGameOver();
		}
	}
	
	/// <summary>
	/// Resets per-round state for a new single run and returns the camera to its start. The jump
	/// count is kept.
	/// </summary>
	public void SingleSetStart()
	{
		m_GhostParticle.particleSystem.Stop();
        m_GhostParticle.particleSystem.Clear();
		m_Fever_Tail_Particle.Stop();
		m_Fever_Tail_Particle.Clear();
		m_Fever_Particle.Stop();
		m_Fever_Particle.Clear();
		
		AllStopJumpAnimation();
		
		GamePlayUI.Instance.ActiveTapToFly(true);
		GamePlayUI.Instance.SetScore(0);
		
		m_bFirstTouch = false;
		bColl = false;
		m_bColl_Pumpkin = false;
		bStartPos = false;
		m_bObstarcleColl = false;
		
		m_Transform.GetChild(0).rotation = Quaternion.identity;
		
		m_mainCameraTransform.localPosition = new Vector3(0f, 0, -30);
	}
	
	public void MultiSetStart()
	{
		m_mainCameraTransform.localPosition = new Vector3(0f, 0f, -30);
	}
	
	/// <summary>
	/// For remote players, the game state must already be a match state when this is called, or
	/// CheckOutOfPlayer is never started.
	/// </summary>
	public void SetIsSelf(bool _b)
	{
		m_isSelf = _b;

		if(GamePlay.GameManager.CurGameState == GameState.MultiPlay ||
		   GamePlay.GameManager.CurGameState == GameState.MultiPlay_Item)
		{
			if(!m_isSelf)
			{
				StartCoroutine("CheckOutOfPlayer");
			}	
		}
		
	}

	public bool isSelf
	{
		get {
			return m_isSelf;
		}
	}
	
	/// <summary>
	/// Stops the first recovery, brings an off-screen player back into view, ends fever, stops
	/// remote replay and freezes the body.
	/// </summary>
	public void MultiGameOver()
	{
		StopCoroutine("CollisionAfter");
		InOfCamera();
		BeforeOneSecond_BlackMagicStop();
		BlackMagicStop();
 
		bReceived = false;
		
		m_Rigidbody2d.velocity = Vector2.zero;
		m_Rigidbody2d.isKinematic = true;
		m_child_char.animation.Stop();
		m_child_char.transform.rotation = Quaternion.identity;
	}
	/// <summary>
	/// Called for each received packet. Example: packets at Time.time 5.0 and 5.2 give syncDelay
	/// 0.2, so the new snapshot is stamped Network.time + 0.2.
	/// </summary>
	public void SyncPosition(Vector2 _pos, Vector2 _vel)
	{
		syncTime = 0f;
		bReceived = true;
		m_isLive = true;
		
		receivePosition = _pos;
		
		syncDelay = Time.time - lastSynchronizationTime;
		lastSynchronizationTime = Time.time;
		Vector2 tempPosition = _pos;
		
		// Shifts every snapshot one slot older; the oldest of the ten is dropped.
		for (int i = m_BufferedState.Length-1; i >= 1; i--)
		{
			m_BufferedState[i] = m_BufferedState[i-1];
		}
			
		// Clamped as in Update. The right edge uses -7, three units further in than the -4
		// detection bound.
		if(m_isOutLeft)
		{
			tempPosition.x = m_mainCameraTransform.localPosition.x + m_Left.localPosition.x + 2f;
		}
		else if(m_isOutRight)
		{
			tempPosition.x = m_mainCameraTransform.localPosition.x + m_Right.localPosition.x - 7f;
		}
		
		// Update current state slot
		m_BufferedState[0].timestamp = Network.time + syncDelay;
		m_BufferedState[0].pos = tempPosition;
		m_BufferedState[0].vel = _vel;
		
		// increment state count but never exceed buffer size
		m_TimestampCount = Mathf.Min(m_TimestampCount + 1, m_BufferedState.Length);
	}
	
	public bool isLive
	{
		get { return m_isLive; }
		set { m_isLive = value; }
	}
	
	
	private bool m_isInCamera = true;
	
	
	/// <summary>
	/// Runs once per exit, because m_isInCamera guards it. The side flag, set before the call,
	/// turns the arrow: unflipped on the left, flipped on the right.
	/// </summary>
	private void OutOfCamera()
	{
		if(!m_isInCamera)
			return;
		
		m_isInCamera = false;
		
		m_child_Arrow.SetActive(true);
		
		m_child_char.SetActive(false);
		
		m_child_FeverChar.SetActive(false);
		
		if(m_isOutLeft)
		{
			m_child_Arrow.GetComponent<tk2dSprite>().FlipX = false;
		}
		else if(m_isOutRight)
		{
			m_child_Arrow.GetComponent<tk2dSprite>().FlipX = true;
		}
	}
	
	/// <summary>
	/// Clears both side flags, so the next exit decides its side afresh.
	/// </summary>
	public void InOfCamera()
	{
		if(m_isInCamera == true)
			return;
		
		m_isInCamera = true;
		
		m_isOutLeft = false;
	    m_isOutRight = false;
		
	    m_child_Arrow.SetActive(false);
	        
	    m_child_char.SetActive(true);
		
		if(m_isFeverPlay)
			m_child_FeverChar.SetActive(true);
	}
	
	public int ColorNum
	{
		set
		{
			m_ColorNum = value;
		}
		get
		{
			return m_ColorNum;
		}
	}
	
	/// <summary>
	/// Stopping MinusFeverTime freezes m_FlowUnbeatableSecond, so every coroutine that polls the
	/// remaining time sees the clock stand still.
	/// </summary>
	public void SetPause()
	{
		m_isPause = true;
		
		if(m_isFeverPlay)
		{
			StopCoroutine("MinusFeverTime");			
		}
		m_childAnimation.Stop();
		m_Rigidbody2d.isKinematic = true;
		bColl = true;
	}

	public void SetPlay()
	{
		m_isPause = false;
		
		if(m_isFeverPlay)
		{
			// Passing false resumes from the stored remaining time instead of refilling it.
			StartCoroutine("MinusFeverTime",false);
		}
		m_Rigidbody2d.isKinematic = false;
		if(!m_bObstarcleColl)
			bColl = false;
	}
	
	public bool isColl
	{
		get
		{
			return bColl;
		}
	}
	
	private bool isBlick = false;
	
	/// <summary>
	/// Alpha moves 5 per second, so each fade takes 0.2 s and the arrow blinks about five times in
	/// 2 s, ending opaque. isBlick ignores overlapping starts.
	/// </summary>
	private IEnumerator BlickArrow()
	{
		if(isBlick)
			yield break;
		isBlick = true;
		
		float time = 2f;
		float speed = 5f;
		int sign = -1;
		float a = 1f;
		
		tk2dSprite sprite = m_child_Arrow.GetComponent<tk2dSprite>();
		Color color = sprite.color;
		
		while(time > 0f)
		{
			float delta = Time.deltaTime;
			
			time -= delta;
			
			a += delta * speed * sign;
			
			color.a = a;
			sprite.color = color;
			
			if(a >= 1f)
			{
				sign *= -1;
				a = 1f;
			}
			else if(a <= 0f)
			{
				sign *= -1;
				a = 0f;
			}	
			
			yield return 0;
		}
		
		color.a = 1f;
		sprite.color = color;
		sprite = null;
		
		isBlick = false;
	}
	
	/// <summary>
	/// Order matters. StartCoroutine runs MinusFeverTime up to its first yield, so
	/// m_FlowUnbeatableTime is already near FerverTime when ChangeFeverCharacter and its helpers
	/// first read it.
	/// </summary>
	public void BlackMagicStart()
	{
		StopCoroutine("CollisionAfter");
		StopCoroutine("SecondCollisionAfter");
		
		BackgroundManager.Instance.BlackMagicStart();
		
		StartCoroutine("MinusFeverTime",true);
		
		bUnbeatable = true;
		m_isCanEatStar = false;
		m_isFeverPlay = true;
		
		StartCoroutine("ChangeFeverCharacter");
	}
	
	/// <summary>
	/// Remote players only. m_bFeverShown and m_bFeverHidden make each show or hide run once per
	/// visibility change instead of every frame. The loop ends when MinusFeverTime publishes -1.
	/// </summary>
	private IEnumerator FeverState()
	{
		while(m_FlowUnbeatableTime >= 0f)
		{
			if(m_isFeverPlay)
			{
				if(isInCamera && !m_bFeverShown)
				{
					m_bFeverShown = true;
					m_bFeverHidden = false;
					m_child_FeverChar.SetActive(true);
					m_child_char.SetActive(false);
					
					//파티클 재생
					m_Fever_Tail_Particle.Play();
					m_Fever_Particle.Play();
				}
				else if(!isInCamera && !m_bFeverHidden)
				{
					m_bFeverShown = false;
					m_bFeverHidden = true;
					m_child_FeverChar.SetActive(false);
					m_child_char.SetActive(false);
					
					
					//파티클 중지
					m_Fever_Tail_Particle.Stop();
					m_Fever_Tail_Particle.Clear();
					m_Fever_Particle.Stop();
					m_Fever_Particle.Clear();
				}
			}
			
			yield return 0;
		}
		
		//파티클 중지
		m_Fever_Tail_Particle.Stop();
		m_Fever_Tail_Particle.Clear();
		m_Fever_Particle.Stop();
		m_Fever_Particle.Clear();
	}
	
	
	private float originHeight;
	private float originGravity;
	
	/// <summary>
	/// m_ColorNum 0 to 3 picks the two cloak frames, which alternate every 0.1 s while fever runs.
	/// Paused frames keep the toggle moving but leave the sprite unchanged.
	/// </summary>
	private IEnumerator WaveCloak()
	{
		bool b = false;
		
		string sprite1 = null;
		string sprite2 = null;
		
		switch(m_ColorNum)
		{
			case 0:
				sprite1 = "b_cloak_1";
				sprite2 = "b_cloak_2";
				break;
			case 1:
				sprite1 = "g_cloak_1";
				sprite2 = "g_cloak_2";
				break;
			case 2:
				sprite1 = "p_cloak_1";
				sprite2 = "p_cloak_2";
				break;
			case 3:
				sprite1 = "y_cloak_1";
				sprite2 = "y_cloak_2";
				break;
		}
		
		while(m_isFeverPlay)
		{
			if(!m_isPause)
			{
				if(!b)
					m_cloak.SetSprite(sprite1);
				else
					m_cloak.SetSprite(sprite2);
			}
			
			yield return new WaitForSeconds(0.1f);
			b = !b;
		}
	}
	
	private bool m_bFeverShown;
	private bool m_bFeverHidden;
	
	//피버모드
	private IEnumerator ChangeFeverCharacter()
	{
		// Restores the authored fever particle offset and size captured in Awake.
		Vector3 tmpv3 = m_Fever_Particle.transform.localPosition;
		tmpv3.x = m_FeverChild_x;
		m_Fever_Particle.transform.localPosition = tmpv3;
		m_Fever_Particle.startSize = m_FeverChild_size;
		
		while(m_isPause)
			yield return 0;
		
		// Remote players get their visuals from FeverState, which follows camera visibility; the
		// local player shows them at once.
		if(!m_isSelf)
		{
			StartCoroutine("FeverState");
		}
		else
		{
			m_ChangeEffect.Play();
			m_Fever_Tail_Particle.Play();
			m_Fever_Particle.Play();
			
			StartCoroutine("WaveCloak");
			
			m_child_FeverChar.SetActive(true);
			m_child_char.SetActive(false);
		}
		
		//겉모습 원래대로
		Color color = Color.white; color.a = 1f;
		foreach(tk2dSprite _sprite in m_FeverCharSprites)
			_sprite.color = color;
		
		m_Rigidbody2d.velocity = Vector2.zero;
		
		StartCoroutine("LerpSpeedAndGravity");
		
		
		// Grows from zero at 0.1 per unpaused second; with originScale.x 0.5 that takes about 5 s.
		// Only then do blink and shrink start, and each waits for its own threshold.
		Vector3 scale = Vector3.zero;
		while(scale.x <= originScale.x)
		{
			if(!m_isPause)
			{
				scale.x += Time.deltaTime * 0.1f;
				scale.y = scale.x;
			
				m_child_FeverChar.transform.localScale = scale;
			}
			yield return 0;
		}
		m_child_FeverChar.transform.localScale = originScale;
		
		
		StartCoroutine("BlinkFeverCharacter");
		StartCoroutine("UnChangeFeverCharacter");
	}
	
	/// <summary>
	/// Ends the gameplay side of fever: background effect, star eating, speed and particles.
	/// BlackMagicStop ends the character side, and FloorColl and MultiGameOver call both in this
	/// order.
	/// </summary>
	public void BeforeOneSecond_BlackMagicStop()
	{
		GamePlayManager.Instance.BackgroundFeverEffect_Off();
		
		m_isCanEatStar = true;
		
		m_MoveSpeed = GamePlayData.BasicSpeed;
		
		m_Fever_Tail_Particle.Stop();
		m_Fever_Tail_Particle.Clear();
		m_Fever_Particle.Stop();
		m_Fever_Particle.Clear();
		
		if(m_isSelf)
			GamePlayUI.Instance.ResetFeverGauge();
	}
	
	/// <summary>
	/// Restores jump height and gravity to the Start values, and shows the character or arrow
	/// according to camera visibility.
	/// </summary>
	public void BlackMagicStop()
	{
		bUnbeatable = false;
		
		m_isFeverPlay = false;
		
		m_bFeverShown = false;
		m_bFeverHidden = false;
		m_height = originHeight;
		m_Rigidbody2d.gravityScale = originGravity;
		
		if(m_isInCamera)
		{
			m_child_char.SetActive(true);
			m_child_FeverChar.SetActive(false);
			m_child_Arrow.SetActive(false);
		}
		else
		{
			m_child_char.SetActive(false);
			m_child_Arrow.SetActive(true);
			m_child_FeverChar.SetActive(false);
		}

		m_child_FeverChar.transform.localScale = originScale;
	}
	
	//점막기 애니메이션
	public IEnumerator BlinkFeverCharacter()
	{
		Color color = Color.white;
		float alpha = 1f;
		
		int sign = 1;
		float speed = 4f;
		while(m_FlowUnbeatableTime > 3f)
			yield return 0;
		
		while(m_isPause)
			yield return 0;

		while(m_FlowUnbeatableTime <= 3f && m_FlowUnbeatableTime > 1f)
		{
			alpha += Time.deltaTime * speed * sign;
			
			if(alpha >= 1f)
			{
				alpha = 1f;
				sign *= -1;
			}
			else if(alpha <= 0f)
			{
				alpha = 0f;
				sign *= -1;
			}
			
			color.a = alpha;
			
			foreach(tk2dSprite _sprite in m_FeverCharSprites)
				_sprite.color = color;
			
			yield return 0;
		}
		
		color.a = 1f;
		foreach(tk2dSprite _sprite in m_FeverCharSprites)
			_sprite.color = color;
	}
	
	//스피드, 점프높이 서서히 원래대로
	private IEnumerator LerpSpeedAndGravity()
	{
		float feverTotalTime = GamePlayData.FerverTime - 1f;
			
		float t = 0f;
		
		float feverSpeed = GamePlayData.FeverSpeed;
		float basicSpeed = GamePlayData.BasicSpeed;
		
		float feverJump = GamePlayData.FeverJump;
		float basicJump = GamePlayData.BasicJump;
		
		float feverGravity = GamePlayData.FeverGravity;
		float basicGravity = GamePlayData.BasicGravity;
		
		float time = m_FlowUnbeatableTime;
	
		while(time + 1f> 1f)
		{
			if(!m_isPause)
			{
				time = m_FlowUnbeatableTime - 1f;
				t = 1f - time / feverTotalTime;
				
				m_MoveSpeed = Mathf.Lerp(feverSpeed, basicSpeed, t);
				m_height = Mathf.Lerp(feverJump, basicJump, t);
				m_Rigidbody2d.gravityScale = Mathf.Lerp(feverGravity, basicGravity, t);
			}
			
			yield return 0;
		}
		
		m_MoveSpeed = basicSpeed;
		m_height = basicJump;
		m_Rigidbody2d.gravityScale = basicGravity;
	}

	//흔들림->원래모양
	public IEnumerator UnChangeFeverCharacter()
	{
		while(m_FlowUnbeatableTime > 2f)
			yield return 0;
		
		while(m_isPause)
			yield return 0;
		
		Vector3 scale = originScale;
		while(scale.x >= 0f)
		{
			if(!m_isPause)
			{
				scale.x -= Time.deltaTime;
				scale.y = scale.x;
			
				m_child_FeverChar.transform.localScale = scale;
			}
				
			yield return 0;
		}
		
		m_bFeverShown = false;
		m_bFeverHidden = false;
		
		if(m_isInCamera)
		{
			m_child_char.SetActive(true);
			m_child_FeverChar.SetActive(false);
		}
		else
		{
			m_child_Arrow.SetActive(true);
			m_child_char.SetActive(false);
			m_child_FeverChar.SetActive(false);			
		}

		Vector3 tmp = m_Fever_Particle.transform.localPosition;
		tmp.x = 0.36f;
		m_Fever_Particle.transform.localPosition = tmp;
		m_Fever_Particle.startSize = 3.25f;
		
		while(m_FlowUnbeatableTime > 1f)
		{
			yield return 0;
		}
		
		m_child_FeverChar.transform.localScale = originScale;
		
		m_isFeverPlay = false;
	}
	
	public bool isUnbeatable
	{
		get { return bUnbeatable; }
		set { bUnbeatable = value; }
	}
	
	/// <summary>
	/// If all five effects are playing, this jump shows none.
	/// </summary>
	private void PlayJumpAnimation()
	{
		Vector2 pos = m_Transform.localPosition;
		for( int i = 0 ; i < m_JumpAnimation.Length ; i ++ )
		{
			if( !m_JumpAnimation[i].particleSystem.isPlaying )
			{
				m_JumpAnimation[i].transform.localPosition = pos;
				m_JumpAnimation[i].particleSystem.Play();
				return;
			}
		}
	}
	
	private void AllStopJumpAnimation()
	{
		for(int i=0;i<m_JumpAnimation.Length;i++)
		{
			m_JumpAnimation[i].particleSystem.Stop();
			m_JumpAnimation[i].particleSystem.Clear();
		}
	}
	
	public bool isInCamera
	{
		get
		{
			return m_isInCamera;
		}
	} 
	
	//유니크 아이디
	public string MyId
	{
		set
		{
			m_MyId = value;
		}
		
		get
		{
			return m_MyId;
		}
	}
	
	//남은 무적시간
	private float m_FlowUnbeatableTime = -1f;
	#region 블랙매직
	/// <summary>
	/// Remaining fever seconds owned by MinusFeverTime. The value survives a pause so SetPlay can
	/// resume from it. m_FlowUnbeatableTime is the published copy and reads -1 whenever no
	/// countdown runs.
	/// </summary>
	private float m_FlowUnbeatableSecond = 0f;

	/// <summary>
	/// Counts down by frame time; for example, 6 s at 60 fps lasts about 360 frames.
	/// </summary>
	IEnumerator MinusFeverTime(bool _isFull)
	{
		if(_isFull)
		{
			m_FlowUnbeatableSecond = GamePlayData.FerverTime;
		}
		
		while(m_FlowUnbeatableSecond >= 0f)
		{
			m_FlowUnbeatableSecond -= Time.deltaTime;
			m_FlowUnbeatableTime = m_FlowUnbeatableSecond;
			yield return 0;
		}
		
		m_FlowUnbeatableTime = -1f;
	}
	#endregion 블랙매직
	
	public bool IsFirstJump
	{
		get
		{
			return m_bFirstTouch;
		}
	}
	
	public int JumpCount
	{
		set
		{
			m_JumpCount = value;
		}
		
		get
		{
			return m_JumpCount;
		}
	}
	
	public bool IsCanEatStar
	{
		get
		{
			return m_isCanEatStar;
		}
		
		set
		{
			m_isCanEatStar = value;
		}
	}
	
	public bool IsFeverPlaying
	{
		get
		{
			return m_isFeverPlay;
		}
	}
	
	public bool IsObstarcleColl
	{
		get
		{
			return m_bObstarcleColl;
		}
	}
	
	 
	#region test 코드
	/// <summary>
	/// Last raw received position, before edge clamping, read by CheckOutOfPlayer.
	/// </summary>
	private Vector2 receivePosition = Vector2.zero;
	#endregion test 끝
	
	
	#region 보간 코드
	  
	/// <summary>
	/// Scratch values for Update's interpolation, kept as fields and overwritten each frame.
	/// </summary>
	double interpolationTime;
	double length;
	float t;
	float x;
	
	Vector2 tmpV2 = Vector2.zero;

	int itmp;
	#endregion 끝
	
	/// <summary>
	/// Scratch vector for the floor snap in FloorColl.
	/// </summary>
	private Vector3 vv = Vector3.zero;
	
	private Vector3 originScale = Vector3.zero;
	
	/// <summary>
	/// Set by Coll and cleared by the recovery coroutines and SingleSetStart.
	/// </summary>
	private bool m_bObstarcleColl = false;
}
