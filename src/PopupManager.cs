/*
 * Shows startup popups one at a time through a queue of open methods, where the head of the queue
 * is the popup on screen. An Open...Queue call enqueues its method and opens it at once only when
 * the queue was empty. CloseAll hides the popups, removes the head and opens the next one. The
 * manager registers itself as GamePlay.Popup on Awake and OnEnable, and clears that reference on
 * destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class PopupManager : MonoBehaviour {
	public Alarm alarm;
	public DailyCheck dailyCheck;
	public NoticePopup notice;
	public GameObject review;
	public GameObject[] PopupList;
	
	private int messagePopupType = -1;
	
	private PopupMessage PopupDelegate;
	private delegate void PopupMessage();
	
	private Queue<PopupMessage> PopupQueue = new Queue<PopupMessage>();
		
	private void Awake ()
	{
		GamePlay.Popup = this;
	}
	
	private void OnEnable() {
		GamePlay.Popup = this;
	}

	private void OnDestroy()
	{
		GamePlay.Popup = null;
	}
	
	public void CloseAll()
	{
		// Only the first three entries of PopupList are hidden, so the list must hold at least
		// three.
		for (int i = 0; i < 3; i++)
		{
			if(PopupList[i].activeSelf)
			{
				PopupList[i].SetActive(false);
			}
		}
		
		if(PopupQueue.Count > 0) 
		{
			PopupQueue.Dequeue();
		}
		OpenNextPopup();
	}
	
	public void OpenNextPopup() {
		if(PopupQueue.Count != 0) {
			// Uses Peek, not Dequeue, so the entry stays at the head until CloseAll removes it.
			PopupDelegate = PopupQueue.Peek();
			PopupDelegate ();
		}
	}
	
	public void OpenDailyQueue()
	{
		PopupQueue.Enqueue (OpenDailyCheck);
		
		// A count of 1 means nothing else was queued, so this popup opens now; otherwise CloseAll
		// opens it later.
		if(PopupQueue.Count == 1) {
			OpenNextPopup();
		}
	}
	
	public void OpenNewVersionQueue()
	{
		PopupQueue.Enqueue (OpenNewVersion);
		
		if(PopupQueue.Count == 1) {
			OpenNextPopup();
		}
	}
	
	public void OpenNoticeQueue()
	{
		PopupQueue.Enqueue(OpenNotice);
		
		if(PopupQueue.Count == 1) {
			OpenNextPopup();
		}
	}
	
	public void OpenAlarmQueue()
	{
		PopupQueue.Enqueue(MessagePopup);
		
		if(PopupQueue.Count == 1) {
			OpenNextPopup();
		}
	}
	
	private void OpenNotice()
	{
		Debug.Log("OpenNotice");
		notice.gameObject.SetActive(true);
		notice.SetTexture();
		notice.gameObject.GetComponent<Animation>().Play ();
	}
	
	private void OpenNewVersion()
	{
		alarm.gameObject.SetActive(true);
		alarm.gameObject.GetComponent<Animation>().Play ();
	}

	private void OpenDailyCheck()
	{
		Debug.Log ("OpenDailyCheck");
		
		int today = 0;
		// The streak continues only if yesterday's date key exists; otherwise it restarts at day
		// 1. For example, a stored 3 with yesterday marked gives day 4. A stored 6 gives day 7,
		// which adds a ruby and stores 0, so the next streak day is 1.
		if(!PlayerPrefs.HasKey(DateTime.Now.AddDays(-1).ToString("yyyy.MM.dd"))) {
			PlayerPrefs.SetInt ("DailyCheck", 0);
			today = 1;
		}
		else {
			today = PlayerPrefs.GetInt("DailyCheck") + 1;
		}
		// Marks today so that MainMenuManager.Start and tomorrow's check both see this visit.
		PlayerPrefs.SetInt(DateTime.Now.ToString("yyyy.MM.dd"), 1);
		dailyCheck.gameObject.SetActive(true);
		dailyCheck.SetDailyCheck (today);
		dailyCheck.gameObject.GetComponent<Animation>().Play ();
		
		if(today >= 7)
		{
			UserData.Ruby += 1;
			today = 0;
		}
		PlayerPrefs.SetInt ("DailyCheck", today);
	}
	
	private void MessagePopup()
	{
	}
}
