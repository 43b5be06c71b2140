/*
 * A component whose callbacks and FadeIn and FadeOut methods all have empty bodies.
 */
using UnityEngine;

public class FadeInOut : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	void OnEnable()
	{
	}
	
	void OnDisable()
	{
	}
	
	void OnGUI()
	{
	}

	public void FadeIn()
	{
	}
	
	public void FadeOut()
	{
	}	

}
