/*
 * Links a base to the scene's DefendBaseMission, found in StartGame, so Nuked reports the loss and
 * fails that mission. Explode walks the children depth-first, spawning an explosion at each and
 * deactivating it. It then spawns two more explosions at the base after random pauses and destroys
 * the object one second later.
 */
using UnityEngine;
using System.Collections;

public class SpecialBase : MonoBehaviour {
	DefendBaseMission baseMission;

	// Use this for initialization
	void Start () {
	
	}

	public void StartGame() {
		baseMission = (DefendBaseMission)FindObjectOfType(typeof(DefendBaseMission));
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void Nuked() {
		if (baseMission != null) {
			baseMission.LostBase(this);
		}
	}

	void ExplodeChildren(Transform parent) {
		for(int i = 0; i < parent.childCount; i++) {
			Transform child = parent.GetChild(i);
			GameManager.instance.Effects.SpawnExplosion(child);

			if (child.childCount > 0) ExplodeChildren(child);

			child.gameObject.active = false;
		}
	}

	//kaboom
	public IEnumerator Explode() {
		if (this != null) {
			ExplodeChildren(transform);

			yield return new WaitForSeconds(Random.Range(0f, 0.5f));

			GameManager.instance.Effects.SpawnExplosion(transform);

			yield return new WaitForSeconds(Random.Range(0f, 1f));
			GameManager.instance.Effects.SpawnExplosion(transform);
			Destroy(gameObject, 1f);
		}
	}
}
