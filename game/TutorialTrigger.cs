/*
 * Tells the tutorial, once, that the rocket entered this trigger, then deactivates the object.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour {
	private bool first = true;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OnTriggerEnter(Collider collider)
	{
		if(first)
		{
			if (collider.CompareTag ("Rocket")) {
				// Without tutorials the flag stays true, so a later rocket entry can still report.
				if(GameManager.instance.Tutorials != null)
				{
					GameManager.instance.Tutorials.CheckLaunched();
					first = false;
					gameObject.active = false;
				}
			}
		}
	}
}
