/*
 * Animates the map parts in. Each part is placed at StartHeight with a random shade of blue or
 * red, then moved by iTween to EndHeight, one after another.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapScreen : MonoBehaviour {
	public float StartHeight;
	public float EndHeight;
	public List<Transform> parts1 = new List<Transform>();
	public List<Transform> parts2 = new List<Transform>();
	public float MoveTime = 1.0f;
	public float MaxDelayTime = 1.0f;
	public bool Randomise = true;
	Hashtable hash = new Hashtable();
	/// <summary>
	/// Not reset between lists, so the delays for parts2 continue on from the last delay of parts1.
	/// </summary>
	private float lastDelay = 0.0f;

	// Use this for initialization
	void Start () {
		InitParts(parts1, Util.EColour.BLUE, new Vector3(0.6f, 1.0f, 0.3f));
		InitParts(parts2, Util.EColour.RED, new Vector3(0.4f, 1.0f, 0.2f));
	}

	private void InitParts(List<Transform> parts, Util.EColour colour, Vector3 colProps) {
		foreach(Transform part in parts) {
			Vector3 pos = part.position;
			pos.z = this.StartHeight;
			part.gameObject.transform.position = pos;
			part.gameObject.renderer.material.color = Util.RandomColour(colour, Random.Range(colProps.x, colProps.y), colProps.z);
		}	
		MoveParts(parts);
	}

	private void MoveParts(List<Transform> parts) {
		foreach(Transform part in parts) {
			Vector3 pos = part.position;
			pos.z = this.EndHeight;
			hash["position"] = pos;
			hash["time"] = this.MoveTime;
			// Delays accumulate: with Randomise off and MaxDelayTime 1, the parts start at 1, 2, 3
			// seconds and so on; with Randomise on, each part adds a random step of 0 to
			// MaxDelayTime.
			float delay = (Randomise ? Random.Range(0.0f, MaxDelayTime) + lastDelay : MaxDelayTime+lastDelay);
			hash["delay"] = delay;
			lastDelay = delay;
			iTween.MoveTo(part.gameObject, hash);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
