/*
 * Moves a pulsing orb between random points, leaves fading trail sprites behind it, and shrinks
 * and destroys it once its lifetime runs out. Start sends it toward x = 0 at a random height.
 * PickRandomTarget then reschedules itself every 2 to 5 seconds by default, and reaching a target
 * picks a new one at once. Touching a border or the player's base sends it 50 units back along its
 * heading. SetTarget and PickRandomTarget share the moving flag and posAnim, so a running move is
 * stopped before a new one begins.
 */
using UnityEngine;

public class Warp : MonoBehaviour {
	public Transform WarpTrail;
	
	public float Speed = 2.0f;
	public Vector2 TargetCycleTimeRange = new Vector2(2.0f, 5.0f);
	public Vector2 TargetLocationRange = new Vector2(200.0f, 200.0f);
	
	public float DieTime = 0.5f;
	public float PulseTime = 1.0f;
	public float ScaleTarget = 0.9f;
	
	public float TrailInterval = 0.1f;
	public float TrailLife = 0.5f;
	
	private float nextTrailTime = 0.0f;
	private float spawnTime;
	
	private Vector3 target = Vector3.zero;
	[HideInInspector]
	public float LifeTime = -1.0f;
	
	private PackedSprite thisSprite;
	private AnimatePosition posAnim;
	private AnimateScale pulseAnim;
	private bool moving = false;
	private bool reverse = false;
	private bool dying = false;

	// Use this for initialization
	void Start () {
		thisSprite = gameObject.GetComponent<PackedSprite>();
		spawnTime = Time.time;
		SetTarget(new Vector3(0.0f, Random.Range(-TargetLocationRange.y, TargetLocationRange.y), 0.0f)); //heading for base at left of screen
		pulseAnim = AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.By, new Vector3(ScaleTarget, ScaleTarget, 1.0f), EZAnimation.linear, -PulseTime, 0.0f, null, null);
		
		Invoke("PickRandomTarget", Random.Range(TargetCycleTimeRange.x, TargetCycleTimeRange.y));
	}
	
	private void ReachedTarget(EZAnimation anim) {
		if(this == null) { //Not sure why this happens, but sometimes this gets called even after the object has gone
			return;
		}
		moving = false;
		
		//pick new random target instead of heading to base
		CancelInvoke();
		PickRandomTarget();
	}
	
	void OnDestroy() {
		if(this != null && gameObject != null) {
			posAnim.Stop();
		}
	}
	
	public void OnTriggerEnter(Collider collider) {
		bool stop = false;
		if(collider.CompareTag("Border")) {
			stop = true;
		}
		else if(collider.CompareTag("Base")) {
			RocketBase rb = collider.gameObject.GetComponent<RocketBase>();
			
			//warp stops when it reaches player base
			if(rb.TeamID == GameManager.instance.PlayerID) {
				stop = true;
			}
		}
		
		if(stop) {
			CancelInvoke();
			reverse = true;
			
			PickRandomTarget();
		}
	}
	
	void SetTarget(Vector3 pos) {
		moving = true;
		// The time to reach the target is distance divided by Speed: 100 units at a Speed of 2
		// takes 50 seconds.
		float timeToTarget = (pos - gameObject.transform.position).magnitude / Speed;
		// pos is a world point; the orb has no parent, so its local position is its world position.
		posAnim = AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.To, pos, EZAnimation.quadraticInOut, timeToTarget, 0.0f, null, new EZAnimation.CompletionDelegate(ReachedTarget));
	}
	
	void PickRandomTarget() {
		if(moving) {
			posAnim.Stop();
		}
		if(reverse) {
			reverse = false;
			Vector3 dir = target - transform.position;
			dir.Normalize();
			
			// The new target is 50 units from the current position, opposite the direction to the
			// old target. If the orb already sits on its target, the normalized direction is zero,
			// and so is the offset.
			target = transform.position - dir * 50;
		}
		else {
			target.x = Random.Range(-TargetLocationRange.x, TargetLocationRange.x);
			target.y = Random.Range(-TargetLocationRange.y, TargetLocationRange.y);
			target.z = 0;
		}
		
		SetTarget(target);
		
		Invoke("PickRandomTarget", Random.Range(TargetCycleTimeRange.x, TargetCycleTimeRange.y));
	}
	
	void Die() {
		pulseAnim.Stop();
		dying = true;
		this.posAnim.Stop();
		
		AnimateScale.Do(thisSprite.gameObject, EZAnimation.ANIM_MODE.By, new Vector3(0.1f, 0.1f, 0.1f), EZAnimation.bounceIn, DieTime, 0.0f, null, null);
		Destroy(gameObject, DieTime + 0.1f);
	}
	
	// Update is called once per frame
	void Update () {
		// Once the orb is dying, the lifetime and trail checks stop, so Die runs only once.
		if(dying) {
			return;
		}
	
		// LifeTime defaults to -1, which turns off dying; WarpGenerator sets it on spawn. With a
		// LifeTime of 10, the orb dies 10 seconds after Start.
		if(LifeTime > 0.0f && spawnTime + LifeTime <= Time.time) {
			Die();
		}
	
		if(Time.time > nextTrailTime) {
			nextTrailTime = Time.time + TrailInterval;
			
			Transform trail = Instantiate(WarpTrail, transform.position + WarpTrail.transform.position, Quaternion.identity) as Transform;
			PackedSprite ps = trail.gameObject.GetComponent<PackedSprite>();
			FadeSprite.Do(ps, EZAnimation.ANIM_MODE.By, Color.clear, EZAnimation.linear, TrailLife, 0.0f, null, null);
			Destroy(trail.gameObject, TrailLife);
		}
	}
}
