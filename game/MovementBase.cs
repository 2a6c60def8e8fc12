/*
 * Moves a missile in the XY plane at a fixed depth, either along waypoints or homing on a rocket
 * of another team. For any PathType other than SEEKER, Update steers direction toward the current
 * target. The turn gain grows while the distance grows and decays back to TurnRate. When a leg is
 * reached or overrun, OnComplete advances pathStep and calls MoveTo for the next point, or aims a
 * short way ahead once past the path end. In SEEKER mode a FindClosest coroutine polls for a
 * target and Update homes on it at TurnRate. Reset reinitialises a pooled instance from a prefab,
 * and path, move and bounce calls return early on a networkView owned elsewhere.
 */
using UnityEngine;
using System.Collections;
using Ese.Logic;

public class MovementBase : MonoBehaviour {

	/// <summary>
	/// Only SEEKER changes behaviour here; CURVE and WAVE both take the waypoint branch of Update.
	/// </summary>
	public EPathType PathType;
	public enum EPathType
	{
		CURVE=0,
		SEEKER=1,
		WAVE=2,
	}

	/// <summary>
	/// In SEEKER mode this is the rotation limit in radians per second; in waypoint mode it is the
	/// floor that turning decays to.
	/// </summary>
	public float TurnRate = 0.1f;
	public float rocketSpeed = 1.0f;
	public float TargetReachedThreshold = 5.0f;
	public bool CanBounce {
		get {
			return canBounce;
		}
	}
	/// <summary>
	/// Cleared for seekers and fixed paths, and it gates OnCollisionEnter.
	/// </summary>
	protected bool canBounce = true;
	
	private Vector3 target;
	private Vector3 lastPos;
	private Vector3 direction;
	/// <summary>
	/// When false, waypoint mode keeps its heading without steering, and UpdatePath ignores new
	/// curves.
	/// </summary>
	private bool pathable = true;
	public Vector3[] Path
	{
		get {
			return path;
		}
	}
	
	private int teamID;
	
	public int TeamID {
		get {
			return teamID;
		}
		set {
			teamID = value;			
		}
	}
	
	public Vector3 Direction {
		get {
			return direction;
		}
	}
	public float RocketSpeed {
		get {
			return rocketSpeed;
		}
		set {
			rocketSpeed = value;
		}
	}
	private Transform targetMissile;
	private bool moving = false;
	/// <summary>
	/// Steering gain in waypoint mode: set to 10 on overrun or rejoining a path and to 15 after a
	/// bounce, then lowered by 0.05 per approaching frame down to TurnRate.
	/// </summary>
	private float turning = 0.0f;
	private bool searching = false;
	/// <summary>
	/// False once SeekTarget has assigned a target explicitly; this stops automatic searching and
	/// lets reaching the target end homing.
	/// </summary>
	private bool canSearch = true;
	private float searchInterval = 1.0f;
	
	private Vector3[] path = null;
	/// <summary>
	/// Index of the last path point, i.e. point count minus one; pathStep is compared against it.
	/// </summary>
	private int pathLength= 0;
	private int pathStep = 0;
	private Vector3 startPos;
	/// <summary>
	/// Straight length of the current leg when SetTarget ran; travelling farther than this counts
	/// as an overrun.
	/// </summary>
	private float targetDistance = 0;
	
	/// <summary>
	/// Distance to the target on the previous frame; the large start value makes the first frame
	/// count as approaching.
	/// </summary>
	private float lastDistance = 10000f;
	
	/// <summary>
	/// Seeker flags are set here as well as in Start, so they already hold before Start runs.
	/// </summary>
	private void Awake()
    {
        // HACK: Forcing all components to be on the appropriate missile depth
        Vector3 pos = transform.position;
        pos.z = GameLayers.MISSILE_DEPTH;
        transform.position = pos;

		if(PathType == EPathType.SEEKER)
		{
			pathable = false;
			moving = true;
			canBounce = false;
		}
    }
	
	public virtual void Start()
    {
        turning = TurnRate;

        // HACK: Forcing all components to be on the appropriate missile depth
        Vector3 pos = transform.position;
        pos.z = GameLayers.MISSILE_DEPTH;
        transform.position = pos;
		
		if(PathType == EPathType.SEEKER)
		{
			pathable = false;
			moving = true;
			canBounce = false;
			StartCoroutine(FindClosest());
		}
	}

    public virtual void Disable() { }

	/// <summary>
	/// Reinitialises a pooled missile from prefab r, stopping coroutines first so a FindClosest
	/// loop from the previous use ends before state is cleared.
	/// </summary>
	public virtual void Reset(Rocket r)
    {
        StopAllCoroutines();

        PathType = r.PathType;
        TurnRate = r.TurnRate;
        rocketSpeed = r.rocketSpeed;
        targetMissile = null;
        moving = false;
        canBounce = true;
        pathable = true;
        turning = 0.0f;
        searching = false;
        canSearch = true;
        path = null;
        pathLength = 0;
        pathStep = 0;
        startPos = Vector3.zero;
        targetDistance = 0;
		leftPath=false;
		lastDistance = r.lastDistance;
		teleporting=false;
		boosting=false;

        // HACK: Forcing all components to be on the appropriate missile depth
        Vector3 pos = transform.position;
        pos.z = GameLayers.MISSILE_DEPTH;
        transform.position = pos;

        // Set again after TurnRate has been copied from the prefab, so turning starts at the new
        // rate.
        turning = TurnRate;

        if (PathType == EPathType.SEEKER)
        {
            pathable = false;
            moving = true;
            canBounce = false;
            StartCoroutine(FindClosest());
        }
    }

    protected bool teleporting = false;
    protected bool boosting = false;
// Update is called once per frame
	public bool ShowDebug = false;
	private GameObject debugTarget = null;
	public virtual void Update()
    {
        if (moving)
        {
            if (PathType == EPathType.SEEKER)
            {
                // RotateTowards turns by at most TurnRate * deltaTime radians per frame and, with
                // a magnitude delta of 0, keeps direction's length.
                if (targetMissile != null)
                {
                    //Head towards it
                    Vector3 desiredDirection = targetMissile.transform.position - transform.position;
                    desiredDirection.Normalize();
                    direction = Vector3.RotateTowards(direction, desiredDirection, TurnRate * Time.deltaTime, 0f);

                    // Atan2 gives radians; multiplying by 180/π gives degrees for the Z rotation,
                    // so the sprite faces along direction.
                    float angle = Mathf.Atan2(direction.y, direction.x) * 57.29578f;
                    transform.eulerAngles = new Vector3(0, 0, angle);

                    // Only an explicitly assigned target ends homing: within the threshold
                    // PathType becomes CURVE, and since pathable stays false the missile then
                    // keeps its heading.
                    if (!canSearch)
                    {
                        float dist = Mathf.Abs((targetMissile.position - transform.position).magnitude);
                        if (dist < TargetReachedThreshold)
                        {
                            PathType = EPathType.CURVE;
                        }
                    }
                }
                else if (!searching)
                {
                    // With no target and no search running, a new search starts if allowed;
                    // otherwise a missile not on the player's team retargets the player team.
                    if (canSearch)
                    {
                        StartCoroutine(FindClosest());
                    }
                    //Sometimes the seeker needs to change target when there are a lot of rockets around
                    else if(teamID != GameManager.instance.PlayerID)
                    {
                        targetMissile = GameManager.instance.PlayerTeam.transform;
                    }
                }


                //Keep moving towards it
                Vector3 pos = transform.position;
                // A seeker always advances at rocketSpeed along direction, with or without a
                // target.
                pos += direction * rocketSpeed * Time.deltaTime;
                pos.z = GameLayers.MISSILE_DEPTH;
                transform.position = pos;
            }
            else
            {
                Vector3 currentPos = new Vector3(transform.position.x, transform.position.y, GameLayers.MISSILE_DEPTH);

                float movedDistance = (currentPos - startPos).magnitude;

                // Overrun check: a leg set 20 units long is treated as finished once the missile
                // is 21 units from its start, and OnComplete picks the next leg with a sharp turn
                // gain.
                if (movedDistance > targetDistance)
                {
                    turning = 10f;
                    OnComplete();
                }

                Vector3 targetPos = new Vector3(this.target.x, this.target.y, GameLayers.MISSILE_DEPTH);
                Vector3 diff = (targetPos - currentPos);
                float distance = diff.magnitude;

                // Example: with TurnRate 0.1 and turning at 10 after an overrun, about 198
                // approaching frames bring it back down to 0.1, while each receding frame adds
                // 0.2.
                if (distance > lastDistance)
                {
                    turning = turning + .2f;
                }
                else
                {
                    turning = (turning - .05f);
                    turning = Mathf.Max(turning, TurnRate);
                }

                if (pathable)
                {
                    Vector3 desiredDirection = diff;
                    desiredDirection.Normalize();


                    // The 1 - dot factor is 0 when already aligned and, for unit vectors, reaches
                    // 2 × turning when facing directly away, so large errors turn faster.
                    float rotSpeed = turning * (1f - Vector3.Dot(direction, desiredDirection));
                    direction = Vector3.RotateTowards(direction, desiredDirection, rotSpeed * Time.deltaTime, 0f);

                    float angle = Mathf.Atan2(direction.y, direction.x) * 57.29578f;
                    transform.eulerAngles = new Vector3(0, 0, angle);
                }

                Vector3 newPos = transform.position;

                // When this frame's step would reach or pass the target, the missile lands exactly
                // on it instead of stepping past.
                if (distance <= rocketSpeed * Time.deltaTime)
                {
                    newPos = new Vector3(targetPos.x, targetPos.y, transform.position.z);
                }
                else
                {
                    newPos += direction * rocketSpeed * Time.deltaTime;
                }

                newPos.z = GameLayers.MISSILE_DEPTH;
                transform.position = newPos;

                // leftPath set together with a pathStep below pathLength means UpdatePath grew the
                // path after the missile ran past its old end, so the missile rejoins it.
                if (leftPath && pathStep < pathLength)
                {
                    turning = 10f;
                    OnComplete();
                }
               
                if (distance < TargetReachedThreshold)
                {
                    OnComplete();
                }

                // Kept for the next frame's receding/approaching test.
                lastDistance = distance;
            }
        }
    }

    /// <summary>
    /// Repeating the current target does nothing, so the notification is not shown again.
    /// </summary>
    public void SeekTarget(Transform newTarget)
    {
        if (targetMissile == newTarget)
        {
            return;
        }

        GameManager.instance.Effects.ShowNotificationIcon(this.transform);

        targetMissile = newTarget;
        // Marks the target as assigned, so Update neither searches nor falls back, and switches to
        // homing without steering by path.
        canSearch = false;
        PathType = EPathType.SEEKER;
        pathable = false;
        moving = true;
        canBounce = false;
    }

    protected virtual void PathNodeReached(int index) { }

    /// <summary>
    /// Inside the path (pathStep &lt; pathLength), this reports the node to subclasses, advances
    /// and moves to the next point. At or past the end it reports the node and flags leftPath. It
    /// then aims 2 × rocketSpeed ahead along direction, so a speed of 5 gives a point 10 units
    /// ahead. With no path it only extrapolates.
    /// </summary>
    public void OnComplete()
    {
        if (networkView != null && !networkView.isMine)
        {
            return;
        }

        if (path != null && pathStep < pathLength)
        {
            PathNodeReached(pathStep);
            pathStep++;
            Vector3 pos = path[pathStep];

            MoveTo(pos);

            leftPath = false;
        }
        else
        {
            if (path != null)
            {
                PathNodeReached(pathStep);
                leftPath = true;
            }
            Vector3 pos = transform.position + direction * 2.0f * rocketSpeed;
            // The Vector2 drops z; MoveTo puts the target back at missile depth.
            MoveTo(new Vector2(pos.x, pos.y));
        }
    }

    /// <summary>
    /// Keeps any current path but stops steering, path updates and bouncing.
    /// </summary>
    public void StartFixedPath()
    {
        pathable = false;
        canBounce = false;
    }

    /// <summary>
    /// Without a path, OnComplete only extrapolates ahead.
    /// </summary>
    public void CancelPath()
    {
        path = null;
    }

    /// <summary>
    /// Requires a path; throws on null. pathLength is the index of the last point.
    /// </summary>
    public Vector3 GetPathEnd()
    {
        return path[pathLength];
    }

     public void SetDirection(Vector3 dir)
     {
         direction = dir;
         float angle = Mathf.Atan2(direction.y, direction.x)* 57.29578f;
         transform.eulerAngles = new Vector3(0, 0, angle);
     }

     public void StopMoving()
     {
         moving = false;
     }
	
    /// <summary>
    /// Replaces the path array but keeps pathStep, so the missile continues from the same index of
    /// the new curve; segCount is the number of points.
    /// </summary>
    public void UpdatePath(Vector3[] curvePointsWorld, int segCount)
    {
        if (pathable && !teleporting)
        {
            path = curvePointsWorld;
            pathLength = segCount - 1;

        }
    }

	/// <summary>
	/// Starts at index 0 of a len-point path and faces the first point only when it is more than 1
	/// unit away. Seekers and remote instances ignore the call.
	/// </summary>
	public void MoveOnPath(Vector3[] _path, int len)
    {
        if ((networkView != null && !networkView.isMine) || PathType == EPathType.SEEKER)
        {
            return;
        }

        pathStep = 0;
        path = _path;
        pathLength = len - 1;
        leftPath = false;

		lastPos = transform.position;

		int i = 0;
		SetTarget(path[i]);
		moving = true;
		

        Vector3 dist = path[i] - lastPos;
        if (dist.magnitude > 1.0f)
        {
            direction = dist;
            direction.Normalize();

            float angle = Mathf.Atan2(direction.y, direction.x)* 57.29578f;
            transform.eulerAngles = new Vector3(0, 0, angle);
        }
	}

    /// <summary>
    /// Records where the leg starts and how long it is, so Update can detect an overrun.
    /// </summary>
    private void SetTarget(Vector3 p)
    {
        Vector3 currentPos = new Vector3(transform.position.x, transform.position.y, GameLayers.MISSILE_DEPTH);

        targetDistance = (p - currentPos).magnitude;
        startPos = currentPos;
        target = p;
    }

    /// <summary>
    /// Every new leg resets turning to TurnRate; seekers and remote instances ignore the call.
    /// </summary>
    public void MoveTo(Vector2 pos)
    {
        if (networkView != null && !networkView.isMine)
        {
            return;
        }

        if (PathType == EPathType.SEEKER)
        {
            return;
        }

        Vector3 target = new Vector3(pos.x, pos.y, GameLayers.MISSILE_DEPTH);

        lastPos = transform.position;

        SetTarget(target);
        moving = true;
        turning = TurnRate;
    }

    private void MovementUpdated()
    {
        if (networkView != null && !networkView.isMine)
        {
            return;
        }
        lastPos = transform.position;
    }

    /// <summary>
    /// Halts movement, pins the target to the current position with a zero leg length, and drops
    /// the path.
    /// </summary>
    public void Stop()
    {

        moving = false;
        Vector3 pos = transform.position;
        Vector3 newPos = new Vector3(pos.x, pos.y, GameLayers.MISSILE_DEPTH);
        SetTarget(newPos);
        CancelPath();
    }

    private bool leftPath=false;
 	
    public void OnCollisionEnter(Collision collision)
    {
        if (!canBounce || (networkView != null && !networkView.isMine))
        {
            return;
        }

        // Reflects the current heading about the first contact normal. Stop clears the path, then
        // a new leg 2 × rocketSpeed along the reflection is set with a high turn gain of 15 for a
        // sharp turn.
        Vector3 newDir = Vector3.Reflect(Direction, collision.contacts[0].normal);

        Stop();
        MoveTo(transform.position + newDir * 2.0f * rocketSpeed);
        this.turning = 15.0f;
    }

	public void SetInitialDirection(Vector3 dir)
    {
		direction = dir;
        direction.Normalize();
	}

    /// <summary>
    /// Polls once per searchInterval until a target exists. The searching flag keeps Update from
    /// starting a second loop, and GetClosestRocket only returns rockets of other teams.
    /// </summary>
    private IEnumerator FindClosest()
    {
        while (targetMissile == null)
        {
            searching = true;
            Rocket closest = Rocket.GetClosestRocket(transform.position, teamID);
            targetMissile = closest != null ? closest.transform : null;

            yield return new WaitForSeconds(searchInterval);
        }
        searching = false;
    }
}
