using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The level data: the gap top (Up) and bottom (Down) of each pumpkin column, in two sets.
/// ItemManager takes the arrays in its Start, so they exist from the start and SetSingleData fills
/// them in place. A match plays one of the five levels of Data/Level (a line each: the gap height,
/// then the gap bottom of every column); the sender sends it to the peers part by part.
/// </summary>
public class ObstarcleLevel : MonoBehaviour
{
	public enum ReceiveData { Up, Down, Star }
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

	// The received parts by ReceiveData; the sender keeps them to send again.
	float[][] m_Parts = new float[3][];
	bool m_isBackground = false;

	public bool isDataAllReceived
	{
		get { return Array.IndexOf(m_Parts, null) < 0; }
	}

	/// <summary>
	/// The sender's level: its gaps, and a star in the middle of the gap of every column from the
	/// second on, one more than the 30 ItemManager places.
	/// </summary>
	public void SetLevel(int level)
	{
		TextAsset _file = Resources.Load("Data/Level") as TextAsset;
		string[] _values = _file.text.Split('\n')[level].Trim().Split(' ');
		float _gap = float.Parse(_values[0], CultureInfo.InvariantCulture);

		float[] _up = new float[_values.Length - 1];
		float[] _down = new float[_up.Length];
		float[] _star = new float[31 * 2];
		for (int i = 0; i < _up.Length; i++)
		{
			_down[i] = float.Parse(_values[i + 1], CultureInfo.InvariantCulture);
			_up[i] = _down[i] + _gap;
		}
		// The first column takes index 1 (ObstarcleManager steps before it places).
		for (int i = 0; i < 31; i++)
		{
			_star[i * 2] = ColumnX(i + 2);
			_star[i * 2 + 1] = (_up[i + 2] + _down[i + 2]) * 0.5f;
		}

		SetPart(ReceiveData.Up, _up);
		SetPart(ReceiveData.Down, _down);
		SetPart(ReceiveData.Star, _star);
		for (int i = 0; i < m_Parts.Length; i++)
		{
			GooglePlay.Google.SendMessageToAll(true, (byte)GamePlayManager.DataMessageType.e_Level, Pack((ReceiveData)i));
		}
		GamePlayManager.Instance.SetDataSelf(true);
	}

	/// <summary>
	/// A part from the sender: the part first, then its values.
	/// </summary>
	public void SetLevel(byte[] data)
	{
		float[] _values = GooglePlay.Google.ByteArrToFloatArr(data);
		float[] _part = new float[_values.Length - 1];
		Array.Copy(_values, 1, _part, 0, _part.Length);
		SetPart((ReceiveData)(int)_values[0], _part);
	}

	void SetPart(ReceiveData _part, float[] _values)
	{
		m_Parts[(int)_part] = _values;
		switch (_part)
		{
		case ReceiveData.Up:
			m_Up = _values;
			ItemManager.Instance.SetObstarclePos_UP(_values);
			break;
		case ReceiveData.Down:
			m_Down = _values;
			ItemManager.Instance.SetObstarclePos_Down(_values);
			break;
		case ReceiveData.Star:
			Vector2[] _stars = new Vector2[_values.Length / 2];
			for (int i = 0; i < _stars.Length; i++)
			{
				_stars[i] = new Vector2(_values[i * 2], _values[i * 2 + 1]);
			}
			ItemManager.Instance.SetStarPosition(_stars);
			// The item match ends at the column of its last point.
			ItemManager.Instance.fLastObstarcleX = ColumnX(GamePlayData.MultiItemObstarcleCount);
			break;
		}
	}

	/// <summary>
	/// The x of the n-th column, as ObstarcleManager places them: one star step apart from the
	/// camera's right edge.
	/// </summary>
	float ColumnX(int n)
	{
		return ObstarcleManager.Instance.m_CameraRight.localPosition.x + n * ItemManager.Instance.m_Star_DistanceGap;
	}

	float[] Pack(ReceiveData _part)
	{
		float[] _values = new float[m_Parts[(int)_part].Length + 1];
		_values[0] = (int)_part;
		m_Parts[(int)_part].CopyTo(_values, 1);
		return _values;
	}

	public void ReSendObstarcleInfo(string requesterId, byte[] data)
	{
		ReceiveData _part = (ReceiveData)GooglePlay.Google.ByteArrToInt(data);
		GooglePlay.Google.SendMessage(true, requesterId, (byte)GamePlayManager.DataMessageType.e_Level, Pack(_part));
	}

	public void ReceiveBackground()
	{
		m_isBackground = true;
	}

	/// <summary>
	/// A peer waits for every part and the background, asks the sender (participant 0) again each
	/// second for what is missing, and then tells the sender it has all.
	/// </summary>
	private IEnumerator CheckAllReceivedData()
	{
		string _senderId = GooglePlay.Google.GetConnectedParticipants()[0].ParticipantId;
		float _wait = 0.0f;

		while (!isDataAllReceived || !m_isBackground)
		{
			_wait += Time.deltaTime;
			if (_wait >= 1.0f)
			{
				_wait = 0.0f;
				for (int i = 0; i < m_Parts.Length; i++)
				{
					if (m_Parts[i] == null)
					{
						GamePlayManager.Instance.ReQuestObstarcleData((ReceiveData)i);
					}
				}
				if (!m_isBackground)
				{
					GooglePlay.Google.SendMessage(true, _senderId, (byte)GamePlayManager.DataMessageType.e_ReQuest_BackgroundNum);
				}
			}
			yield return 0;
		}

		GooglePlay.Google.SendMessage(true, _senderId, (byte)GamePlayManager.DataMessageType.e_Received_ObstarcleData, true);
	}
}
