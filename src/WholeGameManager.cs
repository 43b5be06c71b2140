/*
 * Keeps one persistent manager that tracks screens as a stack of GameState values and loads the
 * scene matching the top through GamePlay.SceneManager. Awake reads the play count and sound
 * option from PlayerPrefs, keeps the object alive across scene loads and registers it in
 * GamePlay.GameManager. Start restores the equipped costume from GameData and loads the logo
 * scene. SetGameState pushes a new screen or unwinds to one already on the stack, BackGameState
 * pops, and ResetGameState clears the history back to MainMenu. Update turns Escape into a back
 * step or quitting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WholeGameManager : MonoBehaviour {

    /// <summary>
    /// The top entry is the current screen, and the entries below it are where back navigation
    /// returns.
    /// </summary>
    [HideInInspector]
    public Stack<GameState> gameState = new Stack<GameState>();

    GameState _curGameState = GameState.None;

    public bool isGoogleSigned = false;

    //인게임에서 사용할 폰트
    public UIFont font;

    //플레이어가 착용한 모자
    public ItemEquipInfo itemHead = null;

    //플레이어가 착용한 상체옷
    public ItemEquipInfo itemBody = null;

    //플레이어가 착용한 악세서리
    public ItemEquipInfo itemAcce = null;

    public bool isQuickMatch = false;

    //아이템 모드일 경우 플레이에 영향
    public bool isItemPlay = false;

    /// <summary>
    /// Loaded from the PlayCount key in Awake, which writes 0 there on first launch.
    /// </summary>
    public int startGamePlayCount = 0;

    public int multiPlayCount = 0;

    public bool isFirst = true;

    /// <summary>
    /// A value of -1 means no head item; Start replaces it with the set number of the equipped
    /// item.
    /// </summary>
    public int equipHead = -1;

    public int equipBody = -1;

    public int equipAcce = -1;

    //얼음&이팩트 매니저가 이 스킨을 가진 상태인지 검사합니다
    public System.Collections.Generic.Dictionary<string, int[]> UserCostumes = new Dictionary<string, int[]>();

    /// <summary>
    /// The getter derives its value from the stack top and returns None whenever the stack is
    /// empty.
    /// </summary>
    public GameState CurGameState
    {
        get
        {
            if (gameState.Count != 0)
            {
                _curGameState = gameState.Peek();
            }
            else
            {
                return GameState.None;
            }

            return _curGameState;
        }

        set { _curGameState = value; }
    }


	// Use this for initialization
	void Awake ( ) {
        //게임 시작할때 PlayerPrefs에서 Value가 저장되어있는지 확인(저장되어있으면 PlayCount를 가져오고, 없으면 0으로 초기화)
        if (PlayerPrefs.HasKey("PlayCount"))
        {
            startGamePlayCount = PlayerPrefs.GetInt("PlayCount");
        }
        else
        {
            startGamePlayCount = 0;
            PlayerPrefs.SetInt("PlayCount", 0);
        }

        //멀티/싱글 종료시 구글 서버 메시지 데이터 안 씻겨 내려감 문제 해결용
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        DontDestroyOnLoad(this.gameObject);
        CurGameState = GameState.None;
        GamePlay.GameManager = this;

        //사운드 시작할때 SoundOption 체크해서 끄고 키기 켜놓기
        if (!PlayerPrefs.HasKey("SoundOption"))
        {
            PlayerPrefs.SetInt("SoundOption", 1);
        }

        //false = 0, true = 1
        GameData.isSoundOn = PlayerPrefs.GetInt("SoundOption") == 1 ? true : false;
	}

    private void Start()
    {
        IAP.init("YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY");

        // The saved costume is worn from the start, as the shop would set it.
        for (int row = 0; row < GameData.ItemCount_Total; row++)
        {
            // Normal rows keep their index, and later rows are offset to start at 100; with
            // ItemCount_Normal of 5, row 4 gives 4 and row 6 gives 6-5+100 = 101.
            int set = row < GameData.ItemCount_Normal ? row : row - GameData.ItemCount_Normal + 100;
            // Columns 0, 1 and 2 of a row hold body, head and accessory info; if several rows
            // report Equip for one slot, the last row wins.
            if (GameData.GetItemState(set, ItemType.Body) == ItemStatus.Equip) { equipBody = set; itemBody = GameData.itemEquipInfo[row][0]; }
            if (GameData.GetItemState(set, ItemType.Head) == ItemStatus.Equip) { equipHead = set; itemHead = GameData.itemEquipInfo[row][1]; }
            if (GameData.GetItemState(set, ItemType.Accessory) == ItemStatus.Equip) { equipAcce = set; itemAcce = GameData.itemEquipInfo[row][2]; }
        }

        CurGameState = GameState.Logo;
        // Loads the logo scene directly instead of through SetGameState, so the stack stays empty
        // at this point.
        Application.LoadLevel(StringData.Scene.Logo);

    }

    void OnDestroy ( )
    {
        _curGameState = GameState.None;
        // Clears the global reference so other scripts do not reach a destroyed manager.
        GamePlay.GameManager = null;
    }


    // Update is called once per frame
    void Update ( ) {
        //뒤로가기 키
        if (Input.GetKeyDown(KeyCode.Escape) && CurGameState != GameState.MultiPlay && CurGameState != GameState.MultiPlay_Item && CurGameState != GameState.SinglePlay &&
            LoadingSceneManager.Instance == null)
        {
            // Escape is ignored during single or multi play and while a LoadingSceneManager
            // instance exists; on MainMenu it quits the application.
            if (CurGameState == GameState.MainMenu)
            {
                Application.Quit();
            }
            else
            {
                BackGameState();
            }
        }

        #region For Debug Achievement
        // Space shows the toast for the 100-percent achievement; Slash builds a local real-time
        // invitation from a fixed participant and shows the invite popup for it.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            //100키로 클리어시 메시지
            OpenToast(Strings.Achieve_100per, MsgStrings.Empty);
        }

        if(Input.GetKeyDown(KeyCode.Slash))
        {
            GooglePlayGames.BasicApi.Multiplayer.Participant participant = new GooglePlayGames.BasicApi.Multiplayer.Participant(
                    "Display Name",
                    "participantId",
                    GooglePlayGames.BasicApi.Multiplayer.Participant.ParticipantStatus.Joined,
                    new GooglePlayGames.BasicApi.Multiplayer.Player("Display Name", "participantId"), true);

            GooglePlayGames.BasicApi.Multiplayer.Invitation receivedInvitation = new GooglePlayGames.BasicApi.Multiplayer.Invitation(
                        GooglePlayGames.BasicApi.Multiplayer.Invitation.InvType.RealTime,
                        "PlayerTest",
                        participant,
                        0);

            GameObject p = Instantiate(GooglePlay.Google.m_invitePopup, Vector3.up * -400, Quaternion.identity) as GameObject;
            p.GetComponentInChildren<InvitePopup>().InitPopup(receivedInvitation);
        }
        #endregion
    }

    #region 게임 정보 세팅 관련 (GameState)

    public void OpenToast ( Strings text, MsgStrings msgText )
    {
        // Needs GooglePlay.Google to be set; the popup is placed 400 units below the origin.
        GameObject p = Instantiate(GooglePlay.Google.m_invitePopup, Vector3.up * -400, Quaternion.identity) as GameObject;
        p.GetComponentInChildren<InvitePopup>().InitPopupMessage(text, msgText);
    }


    /// <summary>
    /// Pops the top screen and reloads the one below it, falling back to MainMenu when nothing is
    /// left. Closing InGameShop only pops, because that shop was loaded additively over the screen
    /// beneath it. On an empty stack (the logo) it goes to MainMenu.
    /// </summary>
    public void BackGameState ( )
    {
        if (CurGameState != GameState.InGameShop)
        {
            // The count check avoids popping an empty stack, which would throw.
            if (gameState.Count > 0)
                gameState.Pop();
            if (gameState.Count == 0)
            {
                gameState.Push(GameState.MainMenu);
            }
            // SetGameState then finds this state already on top, so it pops nothing, pushes
            // nothing and simply reloads that screen.
            CurGameState = gameState.Peek();
            SetGameState(CurGameState);
        }
        else //the current state is InGameShop
        {
            // The screen underneath is still loaded, so no scene is reloaded here.
            gameState.Pop();
            CurGameState = gameState.Peek();
        }
    }

    public void ResetGameState ( )
    {
        gameState.Clear();
        gameState.Push(GameState.MainMenu);
        CurGameState = gameState.Peek();

        // Coroutines on the scene manager are stopped before MainMenu is loaded directly with
        // Application.LoadLevel.
        GamePlay.SceneManager.StopAllCoroutines();
        Application.LoadLevel(StringData.Scene.MainMenu);
    }

    public void SetGameState ( GameState state )
    {

        // An existing state unwinds the history; with the stack [MainMenu, ModeSelect,
        // StandbyRoom], SetGameState(ModeSelect) pops StandbyRoom and reloads ModeSelect.
        if (gameState.Contains(state))
        {
            while (state != gameState.Peek())
            {
                gameState.Pop();
                if (gameState.Count == 0)
                {
                    SetGameState(GameState.MainMenu);
                    return;
                }
            }
            state = gameState.Peek();
        }
        else
        {
            // A new state is only pushed when absent, so this method never adds a duplicate entry.
            gameState.Push(state);
        }

        CurGameState = state;

        switch (CurGameState)
        {
            case GameState.Logo:
                GamePlay.SceneManager.LoadScene(StringData.Scene.Logo);
                break;

            case GameState.MainMenu:
                GamePlay.SceneManager.LoadScene(StringData.Scene.MainMenu);
                break;

            case GameState.ModeSelect:
                GamePlay.SceneManager.LoadScene(StringData.Scene.ModeSelect);
                break;

            case GameState.SinglePlay:
                GamePlay.SceneManager.LoadScene(StringData.Scene.PlayGame);
                break;

            case GameState.MultiPlay:
                // MultiPlay and MultiPlay_Item load the same PlayGame scene, both with the second
                // argument true.
                GamePlay.SceneManager.LoadScene(StringData.Scene.PlayGame, true);
                break;

            case GameState.MultiPlay_Item:
                GamePlay.SceneManager.LoadScene(StringData.Scene.PlayGame, true);
                break;

            case GameState.Shop:
                GamePlay.SceneManager.LoadScene(StringData.Scene.Shop);
                break;

            case GameState.InGameShop:
                // Loaded additively over the current scene, which is why BackGameState only pops
                // when leaving it.
                GamePlay.SceneManager.LoadSceneAdditive(StringData.Scene.InAppShop);
                break;

            case GameState.StandbyRoom:
                GamePlay.SceneManager.LoadScene(StringData.Scene.MultiRoom);
                break;

            case GameState.Jackpot:
                GamePlay.SceneManager.LoadScene(StringData.Scene.Jackpot);
                break;
        }
    }
    #endregion
}
