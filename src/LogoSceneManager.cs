/*
 * Runs the logo scene. It registers itself as GamePlay.LogoManager, starts the logo music and
 * picks a localization language from the system language. After two 3 second delays, the first
 * loading the full-screen ad and the second resetting the game state, it leaves the scene.
 */
using UnityEngine;

public class LogoSceneManager : MonoBehaviour {
	public AudioClip LogoBGM;
	
	private string lang = string.Empty;
	
	private void Awake () {
		GamePlay.LogoManager = this;
	}
	
	// Use this for initialization
	private void Start () {
		// Sign-in is retried only for players who have logged in before, as marked by the
		// FirstLogin key.
		if (PlayerPrefs.HasKey("FirstLogin")) {
			if(!GamePlay.GameManager.isGoogleSigned) {
				GooglePlay.Google.SignIn();
			}
		}
		
		GamePlay.Sound.PlaySound(SoundManager.SoundList.BGM_Logo, false, 1f);
		
		Invoke ("LoadBanner", 3f);
		
		// Only five languages are mapped; any other system language falls back to English for both
		// localization tables.
		if(Application.systemLanguage == SystemLanguage.Korean)
  			lang = "KOREAN";
 		else if(Application.systemLanguage == SystemLanguage.English)
 			lang = "ENGLISH";
 		else if(Application.systemLanguage == SystemLanguage.Japanese)
 			lang = "JAPANESE";
 		else if(Application.systemLanguage == SystemLanguage.Chinese)
 			lang = "CHINESE";
 		else if(Application.systemLanguage == SystemLanguage.Thai)
 			lang = "THAI";
 		else
	 		lang = "ENGLISH";
		
	    SetLanguage();
	}
	
	private void LoadBanner ()
	{
		InmobiManager.Instance.LoadFullScreenAds();
		Invoke ("ForcedSceneChange", 3f);
	}
	
	private void ForcedSceneChange()
	{
		GamePlay.GameManager.ResetGameState();
	}
	
	private void OnDestroy ()
	{
		GamePlay.LogoManager = null;
	}
	
	public void SetLanguage()
	{
		XmlLoader.Instance.GetLocalizationData(lang);
		XmlLoader.Instance.GetMsgLocalizationData(lang);
	}
}
