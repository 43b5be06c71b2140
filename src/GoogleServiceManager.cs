/*
 * Wraps Google Play Games for sign-in, achievements, the leaderboard and real-time rooms, and is
 * itself the room listener that the platform calls back. Awake publishes this object as
 * GooglePlay.Google and takes invitations; OnDestroy clears that reference. Incoming messages
 * split on their first byte: standby-room types are handled here and passed on to GamePlay.Room,
 * and the rest go to GamePlayManager by reliability. Senders build payloads with BitConverter, and
 * every ByteArrTo reader starts past the type byte.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;

/// <summary>
/// The game's door to Google Play Games: sign-in, achievements, leaderboard, real-time rooms and
/// their messages. A message is its type byte followed by its payload.
/// </summary>
public class GoogleServiceManager : MonoBehaviour, RealTimeMultiplayerListener
{
	public GameObject m_invitePopup;

	private const string LEADERBOARD_ID = "LEADERBOARD_HISCORE";

	// 대기실 메시지
	public const byte MSG_READY = 95;
	public const byte MSG_GAME_TYPE = 96;
	public const byte MSG_ASK_COSTUMES = 97;
	private const byte MSG_COSTUMES = 98;

	/// <summary>
	/// Registering here means an invitation that arrives while this object lives opens the invite
	/// popup.
	/// </summary>
	void Awake()
	{
		GooglePlay.Google = this;
		PlayGamesPlatform.Instance.RegisterInvitationDelegate(OnInvitationReceived);
	}

	void OnDestroy()
	{
		// Other code then finds null instead of a destroyed object.
		GooglePlay.Google = null;
	}

	#region Sign-in, achievements, leaderboard
	public void SignIn()
	{
		// A failed sign-in changes nothing. A successful one marks the player signed in, records
		// FirstLogin as 1 and refreshes the main menu if one exists.
		PlayGamesPlatform.Instance.Authenticate((bool success) =>
		{
			if (success)
			{
				GamePlay.GameManager.isGoogleSigned = true;
				PlayerPrefs.SetInt("FirstLogin", 1);
				if (GamePlay.MainManager != null)
					GamePlay.MainManager.OnEnable();
			}
		});
	}

	public bool IsAuthenticated()
	{
		return PlayGamesPlatform.Instance.IsAuthenticated();
	}

	public void ShowAchievement()
	{
		PlayGamesPlatform.Instance.ShowAchievementsUI();
	}

	public void ShowLeaderBoard()
	{
		PlayGamesPlatform.Instance.ShowLeaderboardUI();
	}

	public void UnlockAcheivement(string id, int steps)
	{
		// Adds steps to the achievement's progress; the result of the call is ignored.
		PlayGamesPlatform.Instance.IncrementAchievement(id, steps, (bool success) => { });
	}

	public void UpdateLeaderBoard(int score)
	{
		PlayGamesPlatform.Instance.ReportScore(score, LEADERBOARD_ID, (bool success) => { });
	}
	#endregion

	#region Rooms
	public void QuickMatch(int minOpponents, int maxOpponents, int variant)
	{
		// This object is passed as the listener, so room setup, connection and messages come back
		// to the callbacks below.
		PlayGamesPlatform.Instance.RealTime.CreateQuickGame((uint)minOpponents, (uint)maxOpponents, (uint)variant, this);
	}

	public void QuickMatchWithInvitation(int minOpponents, int maxOpponents, int variant)
	{
		PlayGamesPlatform.Instance.RealTime.CreateWithInvitationScreen((uint)minOpponents, (uint)maxOpponents, (uint)variant, this);
	}

	public void AcceptInvitation(string invitationId)
	{
		// Only an accepted invitation clears isQuickMatch here.
		GamePlay.GameManager.isQuickMatch = false;
		PlayGamesPlatform.Instance.RealTime.AcceptInvitation(invitationId, this);
	}

	public void AcceptInvitationFromInbox()
	{
		PlayGamesPlatform.Instance.RealTime.AcceptFromInbox(this);
	}

	public bool IsRoomConnected()
	{
		return PlayGamesPlatform.Instance.RealTime.IsRoomConnected();
	}

	public void LeaveRoom()
	{
		PlayGamesPlatform.Instance.RealTime.LeaveRoom();
	}

	public List<Participant> GetConnectedParticipants()
	{
		return PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants();
	}

	public Participant GetSelf()
	{
		return PlayGamesPlatform.Instance.RealTime.GetSelf();
	}

	private void OnInvitationReceived(Invitation invitation, bool shouldAutoAccept)
	{
		// The popup is made 400 units below the origin.
		GameObject p = Instantiate(m_invitePopup, Vector3.up * -400, Quaternion.identity) as GameObject;
		p.GetComponentInChildren<InvitePopup>().InitPopup(invitation);
	}

	public void OnRoomSetupProgress(float percent)
	{
	}

	public void OnRoomConnected(bool success)
	{
		// On failure, a failure toast shows only if the standby room UI exists.
		if (!success)
		{
			if (GamePlay.Room != null)
				GamePlay.Room.OpenRoomFailedToast();
			return;
		}

		// 초대로 들어온 방은 여기서 대기실로 간다.
		if (GamePlay.GameManager.CurGameState != GameState.StandbyRoom)
			GamePlay.GameManager.SetGameState(GameState.StandbyRoom);
		// It is started by name so that OnLeftRoom can stop it by name.
		StartCoroutine("InitRoomMember");
	}

	private IEnumerator InitRoomMember()
	{
		// Waits one frame at a time, because the standby room UI may come up only after the state
		// change above.
		while (GamePlay.Room == null)
			yield return 0;
		GamePlay.Room.InitPlayerMember();
	}

	public void OnLeftRoom()
	{
		StopCoroutine("InitRoomMember");
	}

	public void OnPeersConnected(string[] participantIds)
	{
	}

	public void OnPeersDisconnected(string[] participantIds)
	{
	}

	public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
	{
		// Every type byte from MSG_READY (95) up is a room message and is dropped when no room UI
		// exists. Lower types go to GamePlayManager, but only while one exists.
		if (data[0] >= MSG_READY)
		{
			if (GamePlay.Room == null)
				return;

			switch (data[0])
			{
			case MSG_ASK_COSTUMES:
				// Replies only to the asker, with its own body, head and accessory ids in that
				// order.
				SendMessage(true, senderId, MSG_COSTUMES, new int[] { GamePlay.GameManager.equipBody, GamePlay.GameManager.equipHead, GamePlay.GameManager.equipAcce });
				break;
			case MSG_COSTUMES:
				GamePlay.Room.SetCostumes(senderId, ByteArrToIntArr(data));
				break;
			case MSG_GAME_TYPE:
				GamePlay.Room.SetGameType(ByteArrToBool(data));
				break;
			case MSG_READY:
				GamePlay.Room.GameReady();
				break;
			}
		}
		else if (GamePlayManager.Instance != null)
		{
			if (isReliable)
				GamePlayManager.Instance.MessageReceived_ReliableTrue(senderId, data);
			else
				GamePlayManager.Instance.MessageReceived_ReliableFalse(senderId, data);
		}
	}
	#endregion

	#region Messages
	public void SendMessageToAll(bool reliable, byte type)
	{
		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(reliable, Pack(type));
	}

	public void SendMessageToAll(bool reliable, byte type, bool value)
	{
		// A bool payload is 1 byte; an int or a float is 4, in the machine's byte order.
		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(reliable, Pack(type, BitConverter.GetBytes(value)));
	}

	public void SendMessageToAll(bool reliable, byte type, int value)
	{
		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(reliable, Pack(type, BitConverter.GetBytes(value)));
	}

	public void SendMessageToAll(bool reliable, byte type, float value)
	{
		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(reliable, Pack(type, BitConverter.GetBytes(value)));
	}

	public void SendMessageToAll(bool reliable, byte type, Vector2 value)
	{
		// Sent as x then y, 8 bytes in all.
		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(reliable, Pack(type, FloatsToBytes(value.x, value.y)));
	}

	public void SendMessageToAll(bool reliable, byte type, Vector2 value1, Vector2 value2)
	{
		// Sent as x1, y1, x2, y2, 16 bytes in all.
		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(reliable, Pack(type, FloatsToBytes(value1.x, value1.y, value2.x, value2.y)));
	}

	public void SendMessageToAll(bool reliable, byte type, float[] values)
	{
		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(reliable, Pack(type, FloatsToBytes(values)));
	}

	public void SendMessage(bool reliable, string participantId, byte type)
	{
		PlayGamesPlatform.Instance.RealTime.SendMessage(reliable, participantId, Pack(type));
	}

	public void SendMessage(bool reliable, string participantId, byte type, bool value)
	{
		PlayGamesPlatform.Instance.RealTime.SendMessage(reliable, participantId, Pack(type, BitConverter.GetBytes(value)));
	}

	public void SendMessage(bool reliable, string participantId, byte type, int value)
	{
		PlayGamesPlatform.Instance.RealTime.SendMessage(reliable, participantId, Pack(type, BitConverter.GetBytes(value)));
	}

	public void SendMessage(bool reliable, string participantId, byte type, ObstarcleLevel.ReceiveData value)
	{
		// The enum goes as its int value, so the receiver reads it back with ByteArrToInt.
		SendMessage(reliable, participantId, type, (int)value);
	}

	public void SendMessage(bool reliable, string participantId, byte type, float[] values)
	{
		PlayGamesPlatform.Instance.RealTime.SendMessage(reliable, participantId, Pack(type, FloatsToBytes(values)));
	}

	public void SendMessage(bool reliable, string participantId, byte type, int[] values)
	{
		// Each int fills 4 bytes, so three costume ids make a 12-byte payload and a 13-byte
		// message.
		byte[] payload = new byte[values.Length * 4];
		for (int i = 0; i < values.Length; i++)
			BitConverter.GetBytes(values[i]).CopyTo(payload, i * 4);
		PlayGamesPlatform.Instance.RealTime.SendMessage(reliable, participantId, Pack(type, payload));
	}

	/// <summary>
	/// With no payload the message is the type byte alone; a bool payload makes it 2 bytes.
	/// </summary>
	private static byte[] Pack(byte type, params byte[] payload)
	{
		byte[] data = new byte[payload.Length + 1];
		data[0] = type;
		payload.CopyTo(data, 1);
		return data;
	}

	private static byte[] FloatsToBytes(params float[] values)
	{
		byte[] bytes = new byte[values.Length * 4];
		// Value i lands at bytes 4i to 4i+3, keeping the order of the arguments.
		for (int i = 0; i < values.Length; i++)
			BitConverter.GetBytes(values[i]).CopyTo(bytes, i * 4);
		return bytes;
	}

	public float BytesToFloat(byte[] data)
	{
		// Offset 1 skips the type byte; the readers below do the same.
		return BitConverter.ToSingle(data, 1);
	}

	public int ByteArrToInt(byte[] data)
	{
		return BitConverter.ToInt32(data, 1);
	}

	public bool ByteArrToBool(byte[] data)
	{
		return BitConverter.ToBoolean(data, 1);
	}

	public Vector2 ByteArrToVector2(byte[] data)
	{
		// y starts at offset 5, right after the 4 bytes of x.
		return new Vector2(BitConverter.ToSingle(data, 1), BitConverter.ToSingle(data, 5));
	}

	public float[] ByteArrToFloatArr(byte[] data)
	{
		// The count is the payload length divided by 4, so trailing bytes short of a whole value
		// are ignored; for example, a 13-byte message gives 3 values.
		float[] values = new float[(data.Length - 1) / 4];
		for (int i = 0; i < values.Length; i++)
			values[i] = BitConverter.ToSingle(data, 1 + i * 4);
		return values;
	}

	private int[] ByteArrToIntArr(byte[] data)
	{
		int[] values = new int[(data.Length - 1) / 4];
		for (int i = 0; i < values.Length; i++)
			values[i] = BitConverter.ToInt32(data, 1 + i * 4);
		return values;
	}
	#endregion
}
