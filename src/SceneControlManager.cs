using UnityEngine;
using System.Collections;

/// <summary>
/// Loads the screens behind a loading screen. LoadScene(name, true) keeps the loading screen up
/// until SetLoadEnd, which the multiplayer start calls once every phone is ready.
/// </summary>
public class SceneControlManager : MonoBehaviour
{
	public GameObject m_pf_Loading;

	private bool m_isLoadDone = true;
	private bool m_isWaitLoadEnd = false;

	public bool IsLoadDone
	{
		get { return m_isLoadDone; }
	}

	void Awake()
	{
		GamePlay.SceneManager = this;
	}

	void OnDestroy()
	{
		GamePlay.SceneManager = null;
	}

	public void LoadScene(string sceneName)
	{
		LoadScene(sceneName, false);
	}

	public void LoadScene(string sceneName, bool isWaitLoadEnd)
	{
		m_isLoadDone = false;
		m_isWaitLoadEnd = isWaitLoadEnd;

		ShowLoading();
		StopCoroutine("Loading");
		StartCoroutine("Loading", sceneName);
	}

	public void LoadSceneAdditive(string sceneName)
	{
		Application.LoadLevelAdditive(sceneName);
	}

	private IEnumerator Loading(string sceneName)
	{
		Application.LoadLevel(sceneName);
		yield return 0;

		// The loading screen went with the old scene; the new one keeps its own until the end.
		ShowLoading();
		if (!m_isWaitLoadEnd)
			SetLoadEnd();
	}

	public void SetLoadEnd()
	{
		m_isLoadDone = true;
		if (LoadingSceneManager.Instance != null)
			Destroy(LoadingSceneManager.Instance.gameObject);
	}

	private void ShowLoading()
	{
		if (LoadingSceneManager.Instance == null)
			Instantiate(m_pf_Loading);
	}
}
