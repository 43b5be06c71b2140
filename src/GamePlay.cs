/*
 * Global static slots, one per manager, so any script can reach them; each stays null until
 * assigned, and WholeGameManager fills and clears GameManager itself.
 */
using UnityEngine;

public class GamePlay
{
    public static WholeGameManager GameManager = null;
    public static LogoSceneManager LogoManager = null;
    public static SceneControlManager SceneManager = null;
    public static MainMenuManager MainManager = null;
    public static ModeSelectManager MultiMode = null;
    public static RoomInfoManager Room = null;
    public static ShopManager Shop = null;
    public static PopupManager Popup = null;
    public static JackpotManager Jackpot = null;
    public static SoundManager Sound = null;
}
