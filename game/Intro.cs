using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Intro : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		StartCoroutine(StartScene());
	}
	
	/// <summary>
	/// Waits a single frame and does nothing more; the scene ends only when EndScene is called.
	/// </summary>
	IEnumerator StartScene()
	{
		yield return new WaitForEndOfFrame();
	}
	
	public void EndScene()
	{
		print("ended cutscene");
		Application.LoadLevel("level_select");
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
}
