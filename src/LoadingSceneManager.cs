using UnityEngine;

/// <summary>
/// The loading screen. Instance is set while one exists; SceneControlManager shows and ends it.
/// </summary>
public class LoadingSceneManager : MonoBehaviour
{
	public static LoadingSceneManager Instance = null;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}
}
