/*
 * Shows a short-lived arrow that bobs toward and away from a target while pointing at it. Start
 * aims it via SetupDirection, fades the sprite out over the final 0.2 seconds of LifeTime and
 * destroys it at LifeTime, and Update moves it each frame.
 */
using UnityEngine;

[RequireComponent(typeof(PackedSprite))]
public class HelperArrow : MonoBehaviour {
	public Transform Target;
	public Vector3 Offset = Vector3.zero;
	public Vector3 TargetOffset = Vector3.zero;
	public float MoveTime = 1;
	public float MinDistance = 0;
	public float LifeTime = 2;
	
	private PackedSprite thisSprite;
	private bool dying;
	
	private Vector3 minOffset = Vector3.zero;
	
	// Use this for initialization
	void Start () {
		thisSprite = gameObject.GetComponent<PackedSprite>();
		SetupDirection(Target);
	    FadeSprite.Do(thisSprite, EZAnimation.ANIM_MODE.To, Color.clear, EZAnimation.linear, 0.2f, LifeTime-0.2f, null, null );
		Destroy(gameObject, LifeTime);
	}

	public void SetupDirection(Transform target) {
		if(target != null) {
			Target = target;
	    	Vector3 dir = -Offset;
	    	dir.z = 0;
	    	dir.Normalize();

	    	Vector3 offsetDir = Offset;
	    	offsetDir.Normalize();
			minOffset = MinDistance*offsetDir;

	    	// The arrow faces along -Offset, back at the target, so an Offset of (0,4) gives -90
	    	// degrees.
	    	float angle = Mathf.Atan2(dir.y, dir.x)*Mathf.Rad2Deg;
			transform.rotation = Quaternion.AngleAxis(angle, new Vector3(0, 0, 1));
		}

	}
	
	// Update is called once per frame
	void Update () {
		if(Target != null) {
			Vector3 startPos = Target.transform.position+TargetOffset;
			startPos.z = 0;

	    	Vector3 finalOffset = Offset-minOffset;

			// With Offset (0,4,0) and MinDistance 1, minOffset is (0,1,0) and finalOffset is
			// (0,3,0), so the arrow swings between 1 and 4 units above the target.
			transform.position = startPos+finalOffset*Mathf.Abs(Mathf.Cos(Time.time*MoveTime))+minOffset;
		}
		else {
			Invoke("TryDie", 1);
		}
	}

	private void TryDie() {
		if(Target == null && !dying) {
			Destroy(gameObject);
		}
	}
}
