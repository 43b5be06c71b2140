/*
 * Message keys numbered from zero, with Empty last at 9.
 */
using UnityEngine;

public enum MsgStrings
{
	Main_Title, 
	Popup_Invite, 
	Popup_Accept, 
	Review_Title, 
	Review_Msg, 
	Review_Msg2, 
	Review_Msg3, 
	Review_OK, 
	Review_NO, 
	Empty,
}
