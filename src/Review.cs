/*
 * Lays out the review popup's six labels for the system language. Korean uses three labels, with
 * the second and third on one row. Japanese uses four, Chinese two, and any other language five,
 * all but the fourth. Only the first three labels are repositioned; the others keep the positions
 * they already have.
 */
using UnityEngine;

public class Review : MonoBehaviour {
	public UILabel review_1;
	public UILabel review_2;
	public UILabel review_3;
	public UILabel review_4;
	public UILabel review_5;
	public UILabel review_6;
	
	private void Start() {
		if(Application.systemLanguage == SystemLanguage.Korean) {
			// For Korean, labels 2 and 3 share the row at y 0 with left and right pivots, under
			// label 1 at y 49.
			review_1.transform.localPosition = Vector3.up * 49;
			review_2.transform.localPosition = Vector3.zero;
			review_3.transform.localPosition = new Vector3(9, 0, 0);
			review_2.pivot = UIWidget.Pivot.Left;
			review_3.pivot = UIWidget.Pivot.Right;
			review_4.gameObject.SetActive(false);
			review_5.gameObject.SetActive(false);
			review_6.gameObject.SetActive(false);
		}
		else if(Application.systemLanguage == SystemLanguage.Japanese) {
			review_1.transform.localPosition = Vector3.up * 74;
			review_2.transform.localPosition = Vector3.up * 24;
			review_3.transform.localPosition = Vector3.up * -27;
			review_4.gameObject.SetActive(true);
			review_5.gameObject.SetActive(false);
			review_6.gameObject.SetActive(false);
		}
		else if(Application.systemLanguage == SystemLanguage.Chinese) {
			review_1.transform.localPosition = Vector3.up * 56;
			review_2.transform.localPosition = Vector3.up * 5;
			review_3.gameObject.SetActive(false);
			review_4.gameObject.SetActive(false);
			review_5.gameObject.SetActive(false);
			review_6.gameObject.SetActive(false);
		}
		else {
			// The default layout uses the Japanese spacing of 74, 24 and -27, but shows labels 5
			// and 6 in place of label 4.
			review_1.transform.localPosition = Vector3.up * 74;
			review_2.transform.localPosition = Vector3.up * 24;
			review_3.transform.localPosition = Vector3.up * -27;
			review_4.gameObject.SetActive(false);
			review_5.gameObject.SetActive(true);
			review_6.gameObject.SetActive(true);
		}
	}
}
