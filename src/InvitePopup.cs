/*
 * Shows a short-lived popup in one of two modes: InitPopupMessage for a plain localized message,
 * or InitPopup for a multiplayer invitation with an accept button. Both modes play the open
 * animation and schedule ClosePopup, which plays the animation backwards and then destroys the
 * whole root object.
 */
using GooglePlayGames.BasicApi.Multiplayer;

using UnityEngine;

public class InvitePopup : MonoBehaviour
{
	[HideInInspector]
	public string invitationId;
	[HideInInspector]
	public string userName;
	public Animation OpenUIAni;
	public UILabel msgString;
	public UISprite back;
	public GameObject btn;
	public CustomLocalization localization;

	public void InitPopupMessage(Strings text, MsgStrings msg)
	{
		msgString.overflowMethod = UILabel.Overflow.ResizeFreely;
		localization.InitText(text, msg);
		btn.SetActive(false);
		
		// The background follows the freely resized label, padded by 80 units in width.
		back.width = msgString.width + 80;
		
		OpenUIAni.Play();
		Invoke ("ClosePopup", 4f);
	}

	private void ClosePopup()
	{
		// Plays the open clip in reverse from its 1 second mark, so the 1 second delay before
		// PopupDestroy lets the clip finish first.
		OpenUIAni["InvitePopupAni"].time = 1f;
		OpenUIAni["InvitePopupAni"].speed = -1f;
		OpenUIAni.Play();
		Invoke ("PopupDestroy", 1f);
	}
	
	private void PopupDestroy()
	{
		Destroy (transform.root.gameObject);
	}

	public void InitPopup(Invitation invitation)
	{		
		msgString.overflowMethod = UILabel.Overflow.ShrinkContent;
		msgString.width = 600;

		localization.InitText(Strings.Empty, MsgStrings.Popup_Invite);
		btn.SetActive(true);
		
		// The inviter's name is put in front of the localized invite text; invitationId is kept
		// for AcceptInvite.
		msgString.text = msgString.text.Insert(0, invitation.Inviter.DisplayName);
		
		msgString.pivot = UIWidget.Pivot.Left;
		
		invitationId = invitation.InvitationId;
		userName = invitation.Inviter.DisplayName;
		
		OpenUIAni.Play();
		Invoke ("ClosePopup", 6f);
	}
	
	public void AcceptInvite()
	{
		GooglePlay.Google.AcceptInvitation (invitationId);
	}
	
	private void OnDestroy()
	{
		invitationId = null;
		userName = null;
		OpenUIAni = null;
		msgString = null;
	}
}
