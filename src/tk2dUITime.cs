using UnityEngine;

/// <summary>
/// Time class that interfaces between unity Time, and UI Time
/// Primarily this is to handle the menu when timescale is 0.
/// The UI will still be 'running' as if the deltaTime was a frame's worth
/// </summary>
public static class tk2dUITime
{
	static double lastRealTime = 0.0;
	static float _deltaTime = 1.0f / 60.0f;
	
	public static float deltaTime { get { return _deltaTime; } }
	
	public static void Init() 
	{ 
		lastRealTime = Time.realtimeSinceStartup;
		_deltaTime = Time.maximumDeltaTime; 
	}

	public static void Update() 
	{
		float deltaFree = Time.realtimeSinceStartup;
		if (Time.timeScale < 0.001f)
		{
			// Near-zero scale: use real elapsed time, capped at 1/15 s (about 0.067) against long
			// stalls.
			_deltaTime = Mathf.Min(1.0f / 15.0f, (float)(deltaFree - lastRealTime));
		}
		else
		{
			// Undoes scaling: 0.008 at timeScale 0.5 gives 0.016.
			_deltaTime = Time.deltaTime / Time.timeScale;
		}
		lastRealTime = deltaFree;
	}
}
