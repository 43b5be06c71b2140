/*
 * Holds fixed gameplay tuning numbers in private static fields and exposes each through a get-only
 * static property, so any code can read them but nothing outside this class can change them.
 */
using UnityEngine;

public static class GamePlayData
{
	private static	float				m_fBasicSpeed = 5;

	/// <summary>
	/// Twice BasicSpeed (10 against 5), so changing either value changes that ratio.
	/// </summary>
	private static	float				m_fFeverSpeed = 10;

	private static	float				m_fFeverTime = 6;

	/// <summary>
	/// Kept as a float although it holds a count, so an int tally compared against it is converted
	/// to float first.
	/// </summary>
	private static	float				m_fEatCountForFever_Single = 7;

	private static	float				m_fEatCountForFever_Multi = 7;

	private static	float				m_fEatCountForFever_Multi_Item = 7;

	private static	int					m_iMultiItemStage_ObstarcleCnt = 40;

	private static	float				m_fBasicGravity = 4.0f;

	/// <summary>
	/// One-eighth of BasicGravity (0.5 against 4.0).
	/// </summary>
	private static  float				m_fFeverGravity = 0.5f;

	private static	float				m_fFeverJump = 3.0f;

	private static	float				m_fBasicJump = 11.5f;

	public static  float				BasicSpeed
	{
		get
		{
			return m_fBasicSpeed;
		}
	}

	public static  float				FeverSpeed
	{
		get
		{
			return m_fFeverSpeed;
		}
	}

	public static  float				FerverTime
	{
		get
		{
			return m_fFeverTime;
		}
	}

	public static  float				EatcountForFever_Single
	{
		get
		{
			return m_fEatCountForFever_Single;
		}
	}

	public static  float				EatcountForFever_Multi
	{
		get
		{
			return m_fEatCountForFever_Multi;
		}
	}

	public static  float				EatcountForFever_Multi_Item
	{
		get
		{
			return m_fEatCountForFever_Multi_Item;
		}
	}

	public static  float				FeverJump
	{
		get
		{
			return m_fFeverJump;
		}
	}

	public static  float				BasicJump
	{
		get
		{
			return m_fBasicJump;
		}
	}

	public static  float				FeverGravity
	{
		get
		{
			return m_fFeverGravity;
		}
	}

	public static  float				BasicGravity
	{
		get
		{
			return m_fBasicGravity;
		}
	}

	/// <summary>
	/// The only setting held as an int.
	/// </summary>
	public static  int					MultiItemObstarcleCount
	{
		get
		{
			return m_iMultiItemStage_ObstarcleCnt;
		}
	}


}
