using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The level data: the gap top (Up) and bottom (Down) of each pumpkin column, in two sets.
/// ItemManager takes the arrays in its Start, so they exist from the start and SetSingleData fills
/// them in place.
/// </summary>
public class ObstarcleLevel : MonoBehaviour
{
	public enum ReceiveData { }
	public static ObstarcleLevel Instance = null;

	// ItemManager turns to the second set when its index passes 20, so the first holds more than
	// 21 columns.
	float[] m_Up = new float[30];
	float[] m_Down = new float[30];
	float[] m_Up2 = new float[30];
	float[] m_Down2 = new float[30];

	// Every gap lies between these heights, clear of the floor and the ceiling.
	float m_GapLowest = -2.4f;
	float m_GapHighest = 4.0f;

	void Awake()
	{
		Instance = this;
	}

	public float[] GetLevelData_Up()
	{
		return m_Up;
	}

	public float[] GetLevelData_Down()
	{
		return m_Down;
	}

	public float[] GetLevelData2_Up()
	{
		return m_Up2;
	}

	public float[] GetLevelData2_Down()
	{
		return m_Down2;
	}

	/// <summary>
	/// Single play draws its own gaps at random heights: 4 high in the first set, 3.4 in the second.
	/// </summary>
	public void SetSingleData()
	{
		SetGaps(m_Up, m_Down, 4.0f);
		SetGaps(m_Up2, m_Down2, 3.4f);
	}

	void SetGaps(float[] _up, float[] _down, float _gap)
	{
		for (int i = 0; i < _up.Length; i++)
		{
			_down[i] = UnityEngine.Random.Range(m_GapLowest, m_GapHighest - _gap);
			_up[i] = _down[i] + _gap;
		}
	}

	// The multiplayer issue writes these.
	public bool isDataAllReceived { get { throw new NotImplementedException(); } }
	public void SetLevel(int level) { throw new NotImplementedException(); }
	public void SetLevel(byte[] data) { throw new NotImplementedException(); }
	public void ReSendObstarcleInfo(string senderId, byte[] data) { throw new NotImplementedException(); }
	public void ReceiveBackground() { throw new NotImplementedException(); }
	private IEnumerator CheckAllReceivedData() { throw new NotImplementedException(); }
}
