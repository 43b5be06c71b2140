/*
 * Shows the daily attendance stamps. SetDailyCheck activates stamps 1 to day and animates the
 * newest; on day 7 it also adds a ruby and opens a toast.
 */
using UnityEngine;

public class DailyCheck : MonoBehaviour
{
	public GameObject[] checks;
	
	/// <summary>
	/// day must be from 1 to checks.Length, since checks[day - 1] is indexed directly.
	/// </summary>
	public void SetDailyCheck(int day)
	{
		for (int i = 0; i < day; i++)
		{
			checks[i].SetActive(true);
		}
		
		checks[day - 1].animation.Play();
		if(day == 7)
		{
			UserData.Ruby += 1;
			GamePlay.GameManager.OpenToast(Strings.Empty, MsgStrings.Empty);
		}
	}

	public void ClickOK()
	{
		GamePlay.Popup.CloseAll();
	}

	private void OnDestroy()
	{
		for(int i = 0; i < checks.Length; i++) {
			checks[i] = null;
		}
		checks = null;
	}
}
