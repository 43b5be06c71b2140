/*
 * Bridges the game to an Android Java class: Start requests a store version check, then a
 * coroutine polls each frame until SetEndedThreadResult receives "true", after which GetVersion is
 * called and SetVersion compares the returned version with GameData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AndroidManager : MonoBehaviour
{
	private AndroidJavaClass m_jc;
	private string m_MarketVersion = string.Empty;
	public string m_LocalVersion = string.Empty;
	private bool m_isEndedThread = false;
	private bool m_isDeferVersion = false;

	public bool IsDeferVersion
	{
		get { return m_isDeferVersion; }
	}

	void Awake()
	{
		m_jc = new AndroidJavaClass("com.obnotix.ghostnightmare.Manager");
	}

	void Start()
	{
		CheckVersion();
		StartCoroutine("CheckThread");
	}

	public void CheckVersion()
	{
		m_jc.CallStatic("Check");
	}

	public void GetVersion()
	{
		m_jc.CallStatic("GetVersion");
	}

	/// <summary>
	/// A differing version counts as an update only when a LocalVersion pref already exists; for
	/// example, stored "1.0" and store "1.1" set both flags, while a first run just records the
	/// store version.
	/// </summary>
	public void SetVersion(string _str)
	{
		m_MarketVersion = _str;

		// 업데이트된 버전이면
		if (PlayerPrefs.HasKey("LocalVersion"))
		{
			if (!m_MarketVersion.Equals(GameData.LocalVersion))
			{
				GameData.LocalVersion = m_MarketVersion; 
				m_isDeferVersion = true;
				GameData.isNewVersion = true;
			}			
		}
		else
		{
			GameData.LocalVersion = m_MarketVersion;
		}
	}
	
	public void IsEndedThread()
	{
		m_jc.CallStatic("IsEndedThread");
	}

	public void SetEndedThreadResult(string _str)
	{
		if (_str.Equals("true"))
		{
			m_isEndedThread = true;
		}
		else
		{
			m_isEndedThread = false;
		}
	}

	IEnumerator CheckThread()
	{
		while (!m_isEndedThread)
		{
			IsEndedThread();
			yield return 0;
		}
		GetVersion();
	}
}
