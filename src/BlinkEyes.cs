/*
 * Animates six eye sprites so they blink on their own. Start launches one endless coroutine per
 * element of eyes, and each coroutine repeats a cycle: a random lead-in, hide, a hidden wait,
 * show, then a visible wait. eyes must hold at least six sprites, because the six coroutines use
 * indexes 0 to 5 in order. This class never stops the loops itself.
 */
using UnityEngine;

public class BlinkEyes : MonoBehaviour {
	
	public UISprite[] eyes;	
	
	/// <summary>
	/// Drops each sprite reference, then the array itself, on teardown.
	/// </summary>
	private void OnDestroy () {
		for(int i = 0; i < eyes.Length; i++) {
			eyes[i] = null;
		}
		eyes = null;
	}
	
	// Use this for initialization
	private void Start () {
		// Each coroutine is started only once here and only drives its own eye.
		StartCoroutine (BlinkEye_1());
		StartCoroutine (BlinkEye_2());
		StartCoroutine (BlinkEye_3());
		StartCoroutine (BlinkEye_4());
		StartCoroutine (BlinkEye_5());
		StartCoroutine (BlinkEye_6());
	}
	
	private System.Collections.IEnumerator BlinkEye_1 () {
		while (true) {
			// Each eye waits a random 0 to 1 second before each blink, so the eyes do not
			// blink together.
			yield return new WaitForSeconds (UnityEngine.Random.value);
			
			eyes[0].enabled = false;
			
			// The sprite stays hidden for 0.2 to 1.2 seconds, since Random.value lies in the 0 to
			// 1 range.
			yield return new WaitForSeconds (0.2f + UnityEngine.Random.value);
			eyes[0].enabled = true;
			
			// The coroutines differ only in their fixed offsets. Here a shown eye waits 0.5 to 1.5
			// s, plus the next loop's 0 to 1 s lead-in, so it stays visible for 0.5 to 2.5 s in
			// all.
			yield return new WaitForSeconds (0.5f + UnityEngine.Random.value);
		}
	}
	
	private System.Collections.IEnumerator BlinkEye_2 () {
		while (true) {
			yield return new WaitForSeconds (UnityEngine.Random.value);
			
			eyes[1].enabled = false;
			
			yield return new WaitForSeconds (0.2f + UnityEngine.Random.value);
			
			eyes[1].enabled = true;
			
			yield return new WaitForSeconds (0.4f + UnityEngine.Random.value);
		}
	}
	
	private System.Collections.IEnumerator BlinkEye_3 () {		
		while (true) {
			yield return new WaitForSeconds (UnityEngine.Random.value);
			
			eyes[2].enabled = false;
			
			yield return new WaitForSeconds (0.25f + UnityEngine.Random.value);
			eyes[2].enabled = true;
			
			yield return new WaitForSeconds (0.35f + UnityEngine.Random.value);
		}
	}
	
	private System.Collections.IEnumerator BlinkEye_4 () {		
		while (true) {
			yield return new WaitForSeconds (UnityEngine.Random.value);
			
			eyes[3].enabled = false;

			yield return new WaitForSeconds (0.2f + UnityEngine.Random.value);
			eyes[3].enabled = true;
			
			yield return new WaitForSeconds (0.55f + UnityEngine.Random.value);
		}
	}
	
	private System.Collections.IEnumerator BlinkEye_5 () {
		while (true) {
			yield return new WaitForSeconds (UnityEngine.Random.value);
			
			eyes[4].enabled = false;
			
			yield return new WaitForSeconds (0.15f + UnityEngine.Random.value);
			eyes[4].enabled = true;
			
			yield return new WaitForSeconds (0.5f + UnityEngine.Random.value);
		}
	}
	
	private System.Collections.IEnumerator BlinkEye_6 () {		
		while (true) {
			yield return new WaitForSeconds (UnityEngine.Random.value);
			
			eyes[5].enabled = false;
			
			// For the sixth eye, the sprite is hidden for 0.29 to 1.29 s, then visible for 0.15 to
			// 2.15 s counting the next lead-in. This is the shortest visible spell of the six.
			yield return new WaitForSeconds (0.29f + UnityEngine.Random.value);
			eyes[5].enabled = true;
			
			yield return new WaitForSeconds (0.15f + UnityEngine.Random.value);
		}
	}
}
