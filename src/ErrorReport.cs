/*
 * Captures Unity log output through a registered callback. Plain logs and warnings go into a
 * bounded history, while errors, asserts and exceptions build a report from that history plus the
 * failing entry, post it as UTF-8 text to m_postURL and then quit the application. SendMsg posts a
 * caller's text to the same URL without quitting. The callback is registered in OnEnable and
 * removed in OnDisable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ErrorReport : MonoBehaviour
{
	private const int LOG_MAX_SAVE = 1000;
	
	//-POST value-
	private string m_sendText = null;
	private string m_debugText = null;
	private string[] m_exceptionString = null;
	private string[] m_exceptionMasterString = null;
	//-POST value-
	
	private int m_logSize = 0; //현재 저장 갯수
	/// <summary>
	/// Counts entries dropped from the front of the history once it is full, and is written into
	/// the report header so the reader knows the log was truncated.
	/// </summary>
	private int m_omitCount = 0; //전체 중에서 생략된 갯수 
	private bool m_bIsOccur = false;

	private string m_postURL = "http://reports.example/Mobile/GhostNightmare/test.php";

	private LinkedList<ReportData> m_logDataList = null;

	class ReportData
	{
		public string log;
		public string stack;
		public string type;
	}
	
	void Awake()
	{
		m_logDataList = new LinkedList<ReportData> ();
		m_debugText = string.Empty;
		m_logSize = 0;
		m_omitCount = 0;
		m_bIsOccur = false;
		
		m_exceptionString = new string[7]
		{
			"Couldn't send RPC function",
			"No Texture memory available to upload",
			"Failed Network.Instantiate because we are not connected",
			"Failed to initialize network interface",
			"View ID AllocatedID",
			"Could't invoke RPC function",
			"Trying to reload asset from disk that is not stored on disk",
		};
		m_exceptionMasterString = new string[]
		{
			"Receiving NAT punchthrough attempt from target"
		};
	}

	void OnEnable()
	{
		Debug.Log ("Error Report OnEnable");
		Application.RegisterLogCallback (HandleLog);
	}

	void OnDisable()
	{
		Debug.Log ("Error Report OnDisable");
		// Passing null removes the handler so a disabled component no longer receives log
		// messages, and stopping coroutines cancels any pending send.
		Application.RegisterLogCallback (null);	
		StopAllCoroutines ();
	}
	
	void HandleLog(string logString, string stackTrace, LogType type)
	{
		Debug.Log ("Error log handler");
		switch (type)
		{
		case LogType.Log:
		case LogType.Warning:
			Log (logString, stackTrace, type);
			break;
		case LogType.Error:
		case LogType.Assert:
		case LogType.Exception:
			Error (logString, stackTrace, type);
			break;
		}
	}
	
	void Log(string szLog, string szStack, LogType type)
	{
		ReportData data = new ReportData ();

		data.log = szLog + " : Time : " + System.DateTime.Now;
		data.stack = szStack.Replace ("\n", "\r\n");
		data.type = type.ToString ();

		// Keeps at most LOG_MAX_SAVE entries by dropping the oldest; after 1005 logs the list
		// holds the newest 1000 and m_omitCount is 5.
		if (m_logSize < LOG_MAX_SAVE)
		{
			++m_logSize; 
		}
		else
		{
			m_logDataList.RemoveFirst ();
			++m_omitCount;
		}

		m_logDataList.AddLast(data);
	}

	private bool CheckErrorException(string log)
	{
		return false;
	}

	void Error(string szLog, string szStack, LogType type)
	{
		Debug.Log ("Error Report : Error");

		if (CheckErrorException (szLog))
		{
			Log(szLog, szStack, type);
			return;
		}

		m_bIsOccur = true;

		// Saved lines go oldest first, then the failing entry; each report starts afresh.
		m_debugText = string.Empty;
		foreach (ReportData data in m_logDataList) 
		{
			m_debugText += (data.type + " : " + data.log + "\r\n" + data.stack + "\r\n");
		}

		szStack = szStack.Replace ("\n", "\r\n");
		m_debugText += type + " : " + szLog + "\r\n" + szStack + "\r\n";
		// The header carries the omitted count ahead of the collected history.
		m_sendText = "UserName : Name" +  "\r\n" + "Omit Log Count : " + m_omitCount.ToString () + "\r\n\r\n" + m_debugText;

		StartCoroutine ("SendDebugToServerAndQuit");
		SendDebugToServerAndQuit ();
	}

	IEnumerator SendDebugToServerAndQuit()
	{
		WWW www = new WWW(m_postURL, System.Text.Encoding.UTF8.GetBytes(m_sendText));
		yield return www;
		// Quit runs only after the POST finishes, whether or not it succeeded, so the report goes
		// out before the app exits.
		Application.Quit ();
	}

	public void SendMsg(string msg)
	{
		m_sendText = msg;
		StartCoroutine ("SendDebugToServer");
	}

	IEnumerator SendDebugToServer()
	{
		
		WWW www = new WWW(m_postURL, System.Text.Encoding.UTF8.GetBytes(m_sendText));
		yield return www;
	}
}
