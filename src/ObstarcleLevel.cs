using System;
using System.Collections;
using UnityEngine;

// Declared for the build; the single-play and multiplayer issues write it.
public class ObstarcleLevel : MonoBehaviour
{
	public enum ReceiveData { }
	public static ObstarcleLevel Instance = null;
	public bool isDataAllReceived { get { throw new NotImplementedException(); } }
	public float[] GetLevelData_Up() { throw new NotImplementedException(); }
	public float[] GetLevelData_Down() { throw new NotImplementedException(); }
	public float[] GetLevelData2_Up() { throw new NotImplementedException(); }
	public float[] GetLevelData2_Down() { throw new NotImplementedException(); }
	public void SetSingleData() { throw new NotImplementedException(); }
	public void SetLevel(int level) { throw new NotImplementedException(); }
	public void SetLevel(byte[] data) { throw new NotImplementedException(); }
	public void ReSendObstarcleInfo(string senderId, byte[] data) { throw new NotImplementedException(); }
	public void ReceiveBackground() { throw new NotImplementedException(); }
	private IEnumerator CheckAllReceivedData() { throw new NotImplementedException(); }
}
