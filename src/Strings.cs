/*
 * Text keys numbered from zero in declaration order and grouped by screen, with Empty last at 66,
 * so inserting a key shifts every later number.
 */
using UnityEngine;

//Strings List
public enum Strings
{
	Main_Title,
	Notice_Title,
	Notice_Today,
	Button_OK,
	Daily_Title,
	Daily_Reset,
	Daily_Gift,
	
	Mode_Single,
	Mode_Multy,
	Mode_Invite,
	Mode_Tournament,
	Mode_Friend,
	Mode_Invitation,
	Mode_5Wins,
	Mode_WithFriend,
	Mode_Top2Progress,
	
	Game_TapToPlay,
	Game_PlayTime,
	Game_Go,
	Game_Pause,
	Game_Round,
	
	Multy_Ready,
	Multy_NotStart,
	Multy_NoMember,
	
	Shop_Title,
	Shop_Ruby,
	Shop_Buy,
	Shop_Head,
	Shop_Body,
	Shop_Acc,
	
	Jackpot_Daily,
	Jackpot_GiftList,
	Jackpot_Fortune,
	Jackpot_CurRuby,
	
	Result_Title,
	Result_Gameover,
	Result_SaveMe,
	Result_Win,
	Result_Best,
	Result_Score,
	
	Data_Cloud,
	Data_Local,
	Data_UseCloud,
	Data_UseLocal,
	
	Tip_Invite,
	Tip_Gfit,
	Tip_QuickMatch,
	Tip_Achieve,
	Tip_Ranking,
	Tip_Costume,
	Tip_Hero,
	
	/// <summary>
	/// The second Jackpot group follows the tips at 51, apart from the first at 30.
	/// </summary>
	Jackpot_SubTitle,
	Jackpot_Success1,
	Jackpot_Success2,
	Jackpot_Success3,
	Jackpot_Fail1,
	Jackpot_Fail2,
	Jackpot_Fail3,
	Jackpot_DayReset,
	
	/// <summary>
	/// Achievement thresholds run from 20 to 100 percent in steps of 20, as values 59 to 63.
	/// </summary>
	Achieve_20per,
	Achieve_40per,
	Achieve_60per,
	Achieve_80per,
	Achieve_100per,
	
	Game_Round_Item, 
	NewVersion,
	Empty,
}
