using UnityEngine;

public class Alarm : MonoBehaviour
{
	// Use this for initialization
	private void Start ()
	{
	}
	
	// Update is called once per frame
	private void Update ()
	{
	
	}
	
	public void ClickOK()
	{
		GamePlay.Popup.CloseAll ();
		// The store page opens after the popups close, and the new-version flag is then cleared so
		// this popup is not queued again.
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.Obnotix.GhostNightmare");
		GameData.isNewVersion = false;
	}
}
