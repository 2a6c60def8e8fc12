using UnityEngine;

/// <summary>
/// Clicking spawns an explosion and sends the sibling Cloud back to the left.
/// </summary>
public class MenuRocket : MonoBehaviour {
	
	public Transform Explosion;
	
	private Cloud thisCloud;
	
	// Use this for initialization
	void Start () {
		thisCloud = this.gameObject.GetComponent<Cloud>();
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void Clicked() {
		Instantiate(this.Explosion, transform.position, Quaternion.identity);
		// Needs a Cloud on the same object; without one this throws.
		thisCloud.ResetToLeft();
	}
}
