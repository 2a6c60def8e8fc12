/*
 * Keeps an arrow at the screen edge that points toward an off-screen target. It fades and hides
 * itself once the target is horizontally on screen, deactivated or lost. It is deactivated rather
 * than destroyed, so SetTarget can reuse it.
 */
using UnityEngine;

[RequireComponent(typeof(PackedSprite))]
public class IndicatorArrow : MonoBehaviour {
	private PackedSprite thisSprite;
	private FadeSprite fader;
	private bool dying;
	public Transform target;

	// Use this for initialization
	void Start () {
		thisSprite = gameObject.GetComponent<PackedSprite>();
	}
	
	// Update is called once per frame
	void Update () {
		if(target != null && !target.gameObject.active) {
			target = null;
		}
		if(target != null && !dying) {
			Vector3 pos = target.position;
			// The direction uses only the sign of the target's world x, so the angle is always 0
			// or 180 degrees.
			Vector3 dir = pos;
			dir.z = 0;
			dir.y = 0;
			dir.Normalize();

			Vector3 vp = Camera.main.WorldToViewportPoint(pos);
			// Maps the viewport to -1..1 around the screen centre, so an |x| below 1 means the
			// target lies inside the screen horizontally.
			Vector2 diff = new Vector2((vp.x-0.5f)*2, (vp.y-0.5f)*2);

			float distXPos = Mathf.Abs(diff.x);
			if(distXPos < 1) {
				fader = FadeSprite.Do(thisSprite, EZAnimation.ANIM_MODE.To, new Color(1, 1, 1, 0), EZAnimation.linear, 1.0f, 0, null, null);
				Invoke("TryDie", 1.1f);
				dying = true;

			}
			else {
				// Clamping pins the arrow to the nearest screen edge.
				vp.x = Mathf.Clamp01(vp.x);
				vp.y = Mathf.Clamp01(vp.y);
				Vector3 wp = Camera.main.ViewportToWorldPoint(vp);
				transform.position = wp;


				float angle = Mathf.Atan2(dir.y, dir.x)*Mathf.Rad2Deg;
				transform.rotation = Quaternion.AngleAxis(angle, new Vector3(0, 0, 1));
			}
		}
		else if(target == null && !dying) {
			dying = true;
			Invoke("TryDie", 1.0f);
		}
	}

	private void TryDie() {
		target = null;
		if(fader != null) {
			fader.Stop();
			fader = null;
		}
		gameObject.SetActiveRecursively(false);
	}

	public void SetTarget(Transform newTarget) {
		target = newTarget;
		dying = false;
		CancelInvoke("TryDie");
		if(fader != null) {
			fader.Stop();
			fader = null;
		}
		if(thisSprite != null) {
			thisSprite.SetColor(Color.white);
		}



	}
}
