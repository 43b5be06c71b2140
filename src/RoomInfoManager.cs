/*
 * Runs the multiplayer waiting room. It lists the other connected participants in slots 1 onward
 * and keeps asking each of them for costume data until all have answered. It then broadcasts the
 * game type and a ready message. SetCostumes records each answer. GameReady counts ready reports
 * and schedules the match to start two seconds after the count reaches the number of connected
 * participants.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;

public class RoomInfoManager : MonoBehaviour {

    public PlayerInfo[] Players;
	public Char_Info[] PlayerChars;
	/// <summary>
	/// Starts at 1 so the local player is already counted. For example, with four connected
	/// participants, the third GameReady call makes it 4 and schedules BeginGames.
	/// </summary>
	private int recvCount = 1;
	private string my_name;
	private string player_1_name;
	private string player_2_name;
	private string player_3_name;

	private string my_status;
	private string player_1_status;
	private string player_2_status;
	private string player_3_status;

	public GameObject[] indicators;

	/// <summary>
	/// Maps each participant id to whether that participant's costumes have arrived. Check keeps
	/// asking until every entry is true.
	/// </summary>
	private Dictionary<string, bool> equipState;

	void Awake()
	{
		GamePlay.Room = this;

		FindObjectOfType<UIToggle>().value = GameData.isSoundOn;
		if (GameData.isSoundOn) AudioListener.volume = 1;
		else AudioListener.volume = 0;

		// Slot 0 is the local player's own character.
		PlayerChars[0].EquipCostumes();
        GamePlay.GameManager.UserCostumes.Clear();
        equipState = new Dictionary<string, bool>();

	}

	void OnDestroy()
	{
		GamePlay.Room = null;
		CancelInvoke("BeginGames");

		for (int i = 0; i < Players.Length; i++)
			Players[i] = null;
		Players = null;
		for (int i = 0; i < PlayerChars.Length; i++)
			PlayerChars[i] = null;
		PlayerChars = null;
		players = null;
		tmpUsers = null;
		equipState = null;
	}

	Participant[] players;
	Participant[] tmpUsers;

    public void InitPlayerMember()
    {
        players = GooglePlay.Google.GetConnectedParticipants().ToArray();

		// Sized once, for everyone except the local player. Slot i here maps to UI slot i + 1.
		if(tmpUsers == null)
			tmpUsers = new Participant[players.Length -1];
		
		int count = 0;

		for (int i = 0; i < players.Length; i++)
        {
			if (players[i].ParticipantId.Equals(GooglePlay.Google.GetSelf().ParticipantId)) continue;
			tmpUsers[count] = players[i];
			count++;
			equipState[players[i].ParticipantId] = false;
        }

		
		for (int i = 0; i < tmpUsers.Length; i++)
		{
			Players[i + 1].SetUserState(tmpUsers[i]);
			StartCoroutine(PlayerChars[i + 1].ShowCharacter());
		}

		StartCoroutine("Check");
    }

	IEnumerator Check()
	{
		// Re-runs itself every 0.1 s while any participant has not answered, sending another
		// costume request on each pass. Only when all have answered does it send the game type and
		// the ready message and hide the indicators.
		bool waitingForCostumes = false;
		yield return new WaitForSeconds(0.1f);
		foreach (KeyValuePair<string,bool> keyValue in equipState)
		{
			if(!keyValue.Value)
			{
				GooglePlay.Google.SendMessage(true, keyValue.Key, GoogleServiceManager.MSG_ASK_COSTUMES, true);
				waitingForCostumes = true;
			}
		}

		if(waitingForCostumes)
		{
			StartCoroutine("Check");
			yield break;
		}
		// 게임 타입 설정
		SetGameType(GamePlay.GameManager.isItemPlay);
		GooglePlay.Google.SendMessageToAll(true, GoogleServiceManager.MSG_GAME_TYPE, GamePlay.GameManager.isItemPlay);

		// 초기화 메시지
		GooglePlay.Google.SendMessageToAll(true, GoogleServiceManager.MSG_READY, true);

		foreach (GameObject obj in indicators)
		{
			obj.SetActive(false);
		}
		yield break;
	}

    public void SetCostumes(string senderID, int[] costumeData)
    {
		// A costume message that arrives before the member list exists builds the list instead.
		// That message's data is dropped, and Check's repeated requests ask that sender again.
		if(tmpUsers == null)
		{
			InitPlayerMember();

			Debug.Log("SetCostumes :: tmpUsers null");
			return;
		}

			bool isFail = true;

		// 이벤트 리시브
		for (int i = 0; i < tmpUsers.Length; i++)
		{
			if (tmpUsers[i].ParticipantId.Equals(senderID))
			{
				isFail = false;
				// costumeData is passed in the order index 1, 0, 2. The first costumes received
				// from a sender are kept in UserCostumes, and later ones are not stored.
				PlayerChars[i + 1].EquipCostumes(costumeData[1], costumeData[0], costumeData[2]);
                if (!GamePlay.GameManager.UserCostumes.ContainsKey(senderID))
                    GamePlay.GameManager.UserCostumes.Add(senderID, costumeData);

				equipState[senderID] = true;
			}
		}
		
		if(isFail)
		{
			Debug.Log("SetCostumes :: FAIL");
			return;
		}
    }

    public void SetGameType(bool isItem)
    {
        // Only true is written, so a false message leaves isItemPlay as it was.
        if (isItem)
        {
            GamePlay.GameManager.isItemPlay = isItem;
        }
    }

    public void GameReady()
    {
        int count = GooglePlay.Google.GetConnectedParticipants().Count;
        recvCount++;
        if(recvCount == count)
        {
            // Started two seconds later; OnDestroy cancels it if the room closes first.
            Invoke("BeginGames", 2.0f);
        }
    }

    public void BeginGames()
    {
        if(GamePlay.GameManager.isItemPlay)
            GamePlay.GameManager.SetGameState(GameState.MultiPlay_Item);
        else
            GamePlay.GameManager.SetGameState(GameState.MultiPlay);
    }

    public void OpenRoomFailedToast()
    {
        GamePlay.GameManager.OpenToast(Strings.Empty, MsgStrings.Empty);
    }

	public void ClickSound()
	{
		GameData.isSoundOn = !GameData.isSoundOn;
		if (GameData.isSoundOn) AudioListener.volume = 1;
		else AudioListener.volume = 0;
	}

    public void BackButton()
    {
        GooglePlay.Google.LeaveRoom();
        GamePlay.GameManager.BackGameState();
    }
}
