/*
 * Game screens and modes numbered from zero, with None last at 11.
 */
using UnityEngine;

public enum GameState
{
	Logo,
	MainMenu,
	ModeSelect,
	SinglePlay,
	MultiPlay,
	MultiPlayReady,
	StandbyRoom,
    Shop,
	InGameShop,
	Jackpot,
	MultiPlay_Item,
    None
}
