/*
 * Destroys its game object Time seconds after Start using a coroutine; a Time of zero or less
 * keeps it.
 */
using UnityEngine;
using System.Collections;

public class Lifetime : MonoBehaviour
{
	public float Time = 0;

	// Use this for initialization
	void Start()
	{
		if(Time>0)
			StartCoroutine(StartCooldown(Time));
	}

	IEnumerator StartCooldown(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		GameObject.Destroy(this.gameObject);
	}

	// Update is called once per frame
	void Update()
	{
	}
}
