/*
 * Tracks one obstacle that can bob up and down and is retired once the camera's left transform
 * passes it. MySetActive(true) starts a timed CheckPos poll, which does nothing until CameraLeft
 * is set. On a pass, CheckPos clears the flags, lifts the obstacle, notifies ObstarcleManager, and
 * stops both the Moving coroutine and the poll.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Obstarcle : MonoBehaviour 
{
		
		Transform m_CameraLeft;
		private bool m_bActive = false;
		private bool m_bMoving = false;
		Transform m_transform;
		tk2dSprite m_sprite;

		bool m_isSuccessPass = true;

		void Awake( )
		{
				m_sprite = GetComponentInChildren<tk2dSprite>( );
				m_transform = transform;
		}

		// Use this for initialization
		void Start () 
		{
		}

		void OnDestroy()
		{
				m_CameraLeft = null;
				m_transform = null;

		}

		/// <summary>
		/// Acts only when the camera's left transform is right of this obstacle and the obstacle
		/// sits below y 400. The lift is 500 units along the obstacle's own axes.
		/// </summary>
		void CheckPos()
		{
				if( m_bActive && m_CameraLeft != null )
						if( m_CameraLeft.position.x > m_transform.position.x )
								if( m_transform.position.y < 400f )
								{
										m_bActive = false;
										m_bMoving = false;
										m_isSuccessPass = true;
										m_transform.Translate( 0f, 500f, 0f, Space.Self );
										ObstarcleManager.Instance.MinusViewObstarcle( );
										StopCoroutine( "Moving" );
										CancelInvoke( "CheckPos" );


								}
		}

		/// <summary>
		/// Bobs local y at 1 unit per second between start−0.4 and start+0.4. For example, starting
		/// at y 2 it rises to just past 2.4, then falls toward 1.6.
		/// </summary>
		IEnumerator Moving()
		{

				Vector3 tmp = m_transform.localPosition;
				int direction = 1;

				float min = tmp.y - 0.4f;
				float max = tmp.y + 0.4f;
				float speed = 1f;

				while( m_bMoving )
				{
						yield return 0;

						tmp.y += Time.deltaTime * speed * direction;

						m_transform.localPosition = tmp;

						if( tmp.y < min )
						{
								direction = 1;
						}
						else if( tmp.y > max )
						{
								direction = -1;
						}

				}



		}

		void OnTriggerEnter2D( Collider2D _collider )
		{
		}

		public Transform CameraLeft
		{
				set
				{ 
						m_CameraLeft = value; 
				}
		}

		/// <summary>
		/// The poll begins after 1 second and repeats every 2 seconds. Passing false doesn't cancel
		/// it; CheckPos just does nothing while inactive.
		/// </summary>
		public void MySetActive( bool _b )
		{
				
				m_bActive = _b;

				if( m_bActive )
				{
					InvokeRepeating("CheckPos", 1.0f, 2.0f );
				}
		}

		public bool isActive
		{
				get{ return m_bActive; }

		}

		/// <summary>
		/// Passing false lets the running coroutine exit at its next loop check.
		/// </summary>
		public void isMoving( bool _b )
		{
				m_bMoving = _b;
	

				if( m_bMoving )
				{
						StartCoroutine( "Moving" );
				}
		}

		public bool isSuccessPass
		{
				get{
						return m_isSuccessPass;
				}
				set{
						m_isSuccessPass = value;

				}
		}



		/// <summary>
		/// _num 0 to 8 chooses one of nine sprites; any other value leaves spriteName null.
		/// </summary>
		public void SetPumpkinSprite( int _num )
		{
				string spriteName = null;
				switch (_num) {
				case 0:

					spriteName = "1_1";
					break;
				case 1:

					spriteName = "2_1";
					break;
				case 2:

					spriteName = "3_1";
					break;
				case 3:

					spriteName = "1_2";
					break;
				case 4:

					spriteName = "2_2";
					break;
				case 5:

					spriteName = "3_2";
					break;
				case 6:

					spriteName = "1_3";
					break;
				case 7:

					spriteName = "2_3";
					break;
				case 8:

					spriteName = "3_3";
					break;
				}
				
				m_sprite.SetSprite(spriteName);
				
				spriteName = null;
		}


}
