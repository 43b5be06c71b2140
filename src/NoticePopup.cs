/*
 * Shows the notice image. SetTexture uses the Korean texture for a Korean system language and the
 * English one for any other.
 */
using UnityEngine;

public class NoticePopup : MonoBehaviour {
	public Texture2D notice_kor;
	public Texture2D notice_eng;
	
	public UITexture texture;
	
	public void SetTexture() {
		if(Application.systemLanguage == SystemLanguage.Korean) {
			texture.mainTexture = notice_kor;
		}
		else {
			texture.mainTexture = notice_eng;
		}
	}
}
