/*
 * Fills one player slot in the room view. It switches the slot from waiting to connected and shows
 * the participant's name. The status label is shown only for auto-matched participants and is
 * hidden otherwise.
 */
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;

public class PlayerInfo : MonoBehaviour {

    public GameObject waitObj;
    public GameObject connectObj;

    public UILabel userName;
    public UILabel userState;

    void OnDestroy()
    {
        waitObj = null;
        connectObj = null;
        userName = null;
        userState = null;
    }


    public void SetUserState(Participant user)
    {
        if (connectObj != null)
            connectObj.SetActive(true);
        if (waitObj != null)
            waitObj.SetActive(false);

        if(userName != null)
            userName.text = user.DisplayName;
		if (!user.IsAutomatch)
			userState.enabled = false;
		else
		{
			userState.text = user.Status.ToString();
		}
    }

}
