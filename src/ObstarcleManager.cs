using System;
using UnityEngine;

// Declared for the build; the single-play issue writes it.
public class ObstarcleManager : MonoBehaviour
{
	public static ObstarcleManager Instance = null;
	public float CreateSingleObstarcleTimeGap { get { throw new NotImplementedException(); } }
	public void StartCreate() { throw new NotImplementedException(); }
	public void SetPlayerTransform(Transform player) { throw new NotImplementedException(); }
	public void StartCheckScore() { throw new NotImplementedException(); }
	public void StopCheckScore() { throw new NotImplementedException(); }
	public void MinusViewObstarcle() { throw new NotImplementedException(); }
	public void Reset() { throw new NotImplementedException(); }
}
