/*
 * Drives the main menu. Awake chooses between the one-time intro story, when no LaunchFirst key
 * exists yet, and the normal menu with music and the sound toggle. When the menu is active, Start
 * queues the new-version, daily-check and notice popups through GamePlay.Popup in that order, and
 * starts the free-jackpot blink. The story coroutine sets LaunchFirst and resets the game state
 * after about 6.5 seconds, so later launches take the normal path. The Click methods are UI
 * handlers that switch the game state, toggle sound or open external pages.
 */
using System;

using System.Collections;
using UnityEngine;

public class MainMenuManager : MonoBehaviour {
	public GameObject m_jackpotFree;
	
	public AudioClip MainBGM;
	public AudioClip IntroBGM;
	public GameObject main;
	public GameObject popup;
	public GameObject story;
	public GameObject story_1;
	public GameObject story_2;
	public GameObject story_3;
	public GameObject SigninBtn;
	
	/// <summary>
	/// A value of 0 means the notice popup is shown; any other value, stored under Announce_01,
	/// hides it.
	/// </summary>
	private int showToday;
	
	public Animation pumpkinAni;
	
	/// <summary>
	/// Four 0.01 unit nudges that cancel out, so the shake ends where it began.
	/// </summary>
	private Vector3[] vibeList = new Vector3[] {Vector3.left*0.01f, Vector3.up*0.01f, Vector3.down*0.01f, Vector3.right*0.01f};
	
	
	private void Awake ()
	{
		GamePlay.MainManager = this;
		InmobiManager.DestroyBanner ();
		InmobiManager.CreateBanner (InMobiAdPosition.BOTTOM);
		
		if (!PlayerPrefs.HasKey("LaunchFirst"))
		{		
			main.SetActive(false);
			popup.SetActive(false);
			story.SetActive(true);
			StartCoroutine("StoryStart");
		}
		else {
			if(!PlayerPrefs.HasKey("Announce_01")) {
				PlayerPrefs.SetInt("Announce_01", 0);
				showToday = 0;
			}
			else {
				showToday = PlayerPrefs.GetInt("Announce_01");
			}
			
			if(!PlayerPrefs.HasKey("DailyCheck")) {
				PlayerPrefs.SetInt("DailyCheck", 1);
			}
			
			GamePlay.Sound.PlaySound(SoundManager.SoundList.BGM_Main, false, 1f);
			// Syncs the UIToggle found by FindObjectOfType, and the listener volume, with the
			// saved sound flag.
			FindObjectOfType<UIToggle>().value = GameData.isSoundOn;
			if(GameData.isSoundOn)
			{
				AudioListener.volume = 1f;
			}
			else
			{
				AudioListener.volume = 0f;
			}
		}
		
		
	}	

	private void OnDestroy()
	{
		m_jackpotFree = null;
		MainBGM = null;
		popup = null;
		GamePlay.MainManager = null;
	}
	private IEnumerator StoryStart ()
	{
		// Setting the key before the first yield means the story plays only once, even if the
		// scene is left partway through.
		PlayerPrefs.SetInt("LaunchFirst", 1);		
		
		// The loop body runs once and ends with break. Its waits add up to 1.5 + 1.5 + 1.5 + 0.4 +
		// 1 + 0.6 = 6.5 seconds.
		while(true)
		{
			GamePlay.Sound.PlaySound(SoundManager.SoundList.BGM_Intro, false, 1f);
			
			yield return new WaitForSeconds (1.5f);
			
			story_1.SetActive(true);
			
			yield return new WaitForSeconds (1.5f);
			
			story_2.SetActive(true);
			
			yield return new WaitForSeconds (1.5f);
			
			story_3.SetActive(true);
			
			yield return new WaitForSeconds (0.4f);
			
			// EffectVibrate is started by name so that StopCoroutine with the same name can stop
			// it one second later.
			StartCoroutine("EffectVibrate");
			
			yield return new WaitForSeconds (1f);
			
			StopCoroutine("EffectVibrate");
			
			yield return new WaitForSeconds (0.6f);
			GamePlay.GameManager.ResetGameState();
			break;
		}
	}
	

	private IEnumerator EffectVibrate ()
	{
		int i = 0;
		while (true) {
			yield return new WaitForEndOfFrame ();
			
			// Moves the story object by one offset each frame, cycling through indexes 0 to 3.
			story.transform.Translate (vibeList[i]);			
			
			i++;
			if (i > 3) {
				i = 0;
			}
		}
	}

	private void Start() {
		// The story path leaves main inactive, so no popups are queued during the intro.
		if(main.activeSelf) {
			
			if(GameData.isNewVersion) {		
				GamePlay.Popup.OpenNewVersionQueue ();
			}
			
			// A missing key for today's date means this is the first visit today. The daily popup
			// is queued, a free jackpot is granted and the notice is forced on. The daily popup
			// itself writes the key.
			if(!PlayerPrefs.HasKey(DateTime.Now.ToString("yyyy.MM.dd"))) {
				showToday = 0;
				GamePlay.Popup.OpenDailyQueue ();
				
				UserData.FreeJackpotCount += 1;
			}
			
			if(showToday == 0) GamePlay.Popup.OpenNoticeQueue();
			
			if(UserData.FreeJackpotCount > 0) {
				StartCoroutine(BlinkJackpot());
			}
			
			if(!PlayerPrefs.HasKey("PlayCount")) {
				PlayerPrefs.SetInt("PlayCount", 0);
			}
			
			if(GamePlay.GameManager.isFirst) {
				GamePlay.GameManager.isFirst = false;
			}
		}
	}
	
	public void OnEnable() 
	{
		if(GooglePlay.Google.IsAuthenticated()) {
			SigninBtn.SetActive(false);
		}
		else {
			SigninBtn.SetActive(true);
		}
	}
	
	public void GoogleSignIn()
	{
		GooglePlay.Google.SignIn();
	}
	
	//jackpot갯수가 0이 되면 코루틴 종료
	public IEnumerator BlinkJackpot()
	{
		// Toggles the free-jackpot badge every 0.8 s. The loop exits at most 0.8 s after the count
		// reaches 0, and the badge is then hidden.
		while(UserData.FreeJackpotCount > 0) {
			yield return new WaitForSeconds(0.8f);
			m_jackpotFree.SetActive(!m_jackpotFree.activeSelf);
		}
		
		m_jackpotFree.SetActive(false);
	}
	
	public void PlayPumpkinAnimation()
	{		
		if(!pumpkinAni.isPlaying) {
				pumpkinAni.Play ();
		}
	}
	
	public void ClickJackpot()
	{
		GamePlay.GameManager.SetGameState (GameState.Jackpot);
	}
	
	public void ClickSinglePlay()
	{
		// Counts each single-play start in PlayCount, which Start creates with 0.
		PlayerPrefs.SetInt("PlayCount", PlayerPrefs.GetInt("PlayCount") + 1);
		GamePlay.GameManager.SetGameState (GameState.SinglePlay);
	}
	
	public void ClickMultyPlay()
	{
		GamePlay.GameManager.SetGameState (GameState.ModeSelect);
	}
	
	public void ClickShop()
	{
		GamePlay.GameManager.SetGameState (GameState.Shop);
	}
	
	public void ClickSound()
	{
		GameData.isSoundOn = !GameData.isSoundOn;
		FindObjectOfType<UIToggle>().value = GameData.isSoundOn;
		if(GameData.isSoundOn)
		{
			AudioListener.volume = 1f;
		}
		else
		{
			AudioListener.volume = 0f;
		}
	}
	
	public void ClickLeaderBoard()
	{
		// Any open multiplayer room is left before the leaderboard is shown.
		if(GooglePlay.Google.IsRoomConnected()) {
			GooglePlay.Google.LeaveRoom();
		}
		GooglePlay.Google.ShowLeaderBoard();
	}
	
	public void ClickAchievement()
	{
		if(GooglePlay.Google.IsRoomConnected()) {
			GooglePlay.Google.LeaveRoom();
		}
		GooglePlay.Google.ShowAchievement();
	}
	
	public void ClickPopupOFF()
	{
		GamePlay.Popup.CloseAll ();
	}
	
	public void ClickReview()
	{
		// Adds 5 rubies on each click, then opens the store page.
		UserData.Ruby += 5;
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.Obnotix.GhostNightmare");
	}
	
	public void ClickAnnounce()
	{
		Application.OpenURL ("https://www.facebook.com/ghostsnightmare");
	}
	
	public void ClickNotToday()
	{
		// Flips between showing (0) and hiding (1) the notice and saves the choice.
		showToday = (showToday == 0) ? 1 : 0;
		PlayerPrefs.SetInt ("Announce_01", showToday);
	}
}
