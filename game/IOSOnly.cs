/*
 * Destroys its own game object on Start, which removes it and its children from the scene.
 */
using UnityEngine;

public class IOSOnly : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
