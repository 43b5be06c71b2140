/*
 * Controls the multiplayer mode screen. The two Open methods show the select window in quick or
 * invite mode and disable btnCols beneath it. QuickMatch and ItemQuickMatch then either start a
 * quick match and move to the standby room, or, in invite mode, set the item flag and call
 * InviteFriends. Invite and inbox requests run RoomPreparing to block the buttons for a short
 * time. isQuickMatch and isItemPlay on GamePlay.GameManager carry the chosen mode forward.
 */
using System.Collections;
using UnityEngine;

public class ModeSelectManager : MonoBehaviour
{
	public GameObject SelectWindow;
	public bool isRoomPrepare = false;
	public Collider[] btnCols;
	
	[HideInInspector]
	public bool isInvite = false;
	
	public Transform normal_Label;
	public Transform item_Label;
	
	public GameObject normal_round;
	public GameObject item_round;
	
	private void Awake ()
	{
		GamePlay.MultiMode = this;
		
		// Syncs the UIToggle found by FindObjectOfType, and the listener volume, with the saved
		// sound flag.
		FindObjectOfType<UIToggle>().value = GameData.isSoundOn;
		if(GameData.isSoundOn) {
			AudioListener.volume = 1f;
		}
		else {
			AudioListener.volume = 0f;
		}
	}

	private void OnDestroy()
	{
		GamePlay.MultiMode = null;		
	}
	
	private void Start ()
	{
		// Entering this screen starts a sign-in if the player is not yet signed in.
		if(!GamePlay.GameManager.isGoogleSigned) {
			GooglePlay.Google.SignIn ();
		}
	}
	
	public void OpenQuickSelectMode()
	{
		isInvite = false;
		SelectWindow.SetActive(true);
		foreach (Collider col in btnCols) {
			col.enabled = false;
		}
		normal_round.SetActive(true);
		item_round.SetActive(true);
		// The labels sit at y 32 above the round markers in quick mode, and drop to y 10 when the
		// markers are hidden in invite mode.
		normal_Label.localPosition = new Vector3(0, 32, 0);
		item_Label.localPosition = new Vector3(0, 32, 0);
	}
	
	public void OpenInviteSelectMode()
	{
		isInvite = true;
		SelectWindow.SetActive(true);
		foreach (Collider col in btnCols) {
			col.enabled = false;
		}
		normal_round.SetActive(false);
		item_round.SetActive(false);
		normal_Label.localPosition = new Vector3(0, 10, 0);
		item_Label.localPosition = new Vector3(0, 10, 0);
	}
	
	public void CloseSelectWindow()
	{
		isInvite = false;
		// Clears the invite flag; each Open method sets it again to its own mode.
		SelectWindow.SetActive(false);
		foreach (Collider col in btnCols) {
			col.enabled = true;
		}
	}
	
	/// <summary>
	/// After an invite or inbox request, buttons stay disabled for 2.5 seconds to block repeat
	/// requests, and after that while the select window is still open over them.
	/// </summary>
	private IEnumerator RoomPreparing()
	{
		foreach (Collider col in btnCols) {
			col.enabled = false;
		}
		yield return new WaitForSeconds(2.5f);
		foreach (Collider col in btnCols) {
			col.enabled = !SelectWindow.activeSelf;
		}
	}
	
	public void QuickMatch()
	{
		// In invite mode the button only records the item choice and sends invitations instead of
		// matching.
		if(isInvite) {
			GamePlay.GameManager.isItemPlay = false;
			InviteFriends();
			return;
		}
		
		// An open room is left first, so the new match does not start from inside it.
		if(GooglePlay.Google.IsRoomConnected()) {
			GooglePlay.Google.LeaveRoom();
		}
		GamePlay.GameManager.isQuickMatch = true;
		GamePlay.GameManager.isItemPlay = false;
		// The plain and item matches differ here only in the last argument, 0 versus 100, and in
		// isItemPlay.
		GooglePlay.Google.QuickMatch(3, 3, 0);
		GamePlay.GameManager.SetGameState(GameState.StandbyRoom);
		
	}
	
	public void ItemQuickMatch()
	{
		if(isInvite) {
			GamePlay.GameManager.isItemPlay = true;
			InviteFriends();
			return;
		}
		
		if (GooglePlay.Google.IsRoomConnected()) 
		{
			GooglePlay.Google.LeaveRoom();
		}
		GamePlay.GameManager.isQuickMatch = true;
		GamePlay.GameManager.isItemPlay = true;
		GooglePlay.Google.QuickMatch(3, 3, 100);
		GamePlay.GameManager.SetGameState(GameState.StandbyRoom);
	}
	
	public void InviteFriends()
	{
		GamePlay.GameManager.isQuickMatch = false;
		// isItemPlay is set by the caller when coming from the select window; a direct call keeps
		// its previous value.
		GooglePlay.Google.QuickMatchWithInvitation(1, 3, 0);
		StartCoroutine("RoomPreparing");
	}
	
	public void Invitation()
	{
		GamePlay.GameManager.isQuickMatch = false;
		if(GooglePlay.Google.IsRoomConnected()) {
			GooglePlay.Google.LeaveRoom();
		}

		GooglePlay.Google.AcceptInvitationFromInbox ();
		StartCoroutine("RoomPreparing");
	}
	
	
	
	public void ClickSound()
	{
		// Flips the saved flag and the listener volume only; the toggle widget is not touched
		// here.
		GameData.isSoundOn = !GameData.isSoundOn;
		if(GameData.isSoundOn)
		{
			AudioListener.volume = 1f;
		}
		else
		{
			AudioListener.volume = 0f;
		}
	}
	
	public void ClickAchievement()
	{
		if(GooglePlay.Google.IsRoomConnected()) {
			GooglePlay.Google.LeaveRoom();
		}
		GooglePlay.Google.ShowAchievement();
	}
	
	public void BackButton()
	{
		// Leaves any open room before stepping back one game state.
		if(GooglePlay.Google.IsRoomConnected()) {
			GooglePlay.Google.LeaveRoom();
		}
		
		GamePlay.GameManager.BackGameState ();
	}
}
