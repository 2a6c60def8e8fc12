/*
 * Turns finger drags into paths for rocket bases and rockets, and draws them with one shared
 * spline line and one arrow sprite. BeganTouchCallback raycasts under the touch and, depending on
 * the tag hit, creates a TracedPath keyed by finger id. Update appends screen points as the finger
 * moves and hands the world-space curve to the selected rocket, or spawns one from the base.
 * EndTouchCallback notifies the base or rocket, records LastRocket and starts a timed fade. Start
 * must run first, since it creates the line and subscribes the touch callbacks.
 */
using UnityEngine;
using System.Collections;
using System;

public class MyLineManager : MonoBehaviour
{
	private const int segments = 50;
	public Material dottedLineMaterial;
	public Transform Arrow;

	private VectorLine line;
	private PackedSprite ArrowSprite;

	public bool dragging;
	/// <summary>
	/// While positive, each begin callback and each end callback consumes one count. A begin
	/// callback then returns early, and an end callback leaves dragging unchanged.
	/// </summary>
	private int pinched = 0;

	private Hashtable paths = new Hashtable ();
	/// <summary>
	/// Scaled in Start by Util.PixelScaleRatio, so a ratio of 2 gives 40 pixels.
	/// </summary>
	private float segDist  = 20.0f; // minimum distance (from last point) required to place new segment

	private const float minDistance = 10;
	/// <summary>
	/// Number of leading colour entries made transparent by the fade; it grows by 2 each step.
	/// </summary>
	private int fadedSegments;

	public float LineWidth = 20.0f;
	
	Color fadeColor = Color.white;
	bool started = false;
	Color[] colors;
	
	bool remoteBoosting = false;
	Missile rocketToBoost = null;
	
	void Start ()
	{
		float pixelScale = Util.PixelScaleRatio;
		segDist = segDist * pixelScale;
		LineWidth = LineWidth * pixelScale;
		
		// A single arrow instance is shared by every path, so simultaneous drags move the same
		// arrow.
		Transform ArrowClone = (Transform)Instantiate (Arrow);
		ArrowSprite = ArrowClone.gameObject.GetComponent<PackedSprite>();
		ArrowSprite.Hide(true);

		//Setup the line next to the camera.
		//Pixel Perfect Camera
		GameObject uiOb = GameObject.Find("UICamera");
		Camera uiCam = (uiOb != null) ? uiOb.GetComponent<Camera>() : null;
		if (uiCam == null)
		{
			Debug.Log("UICamera object not found");
			Vector.SetCamera(Camera.mainCamera);
		}
		else
		{
			Vector.SetCamera(uiCam, CameraClearFlags.Nothing, false);
		}
		
		//Create the default line with up to 51 points
		Vector2[] startPoints = new Vector2[segments + 1];
		// The 51 slots come from segments + 1; UpdateCurve later fills the line with a spline
		// through the path's points.
		line = new VectorLine("Curve", startPoints, dottedLineMaterial, LineWidth, LineType.Continuous, Joins.None);
		line.depth = segments;
		
		TouchManager.Instance.BeganTouchEvent += BeganTouchCallback;
		TouchManager.Instance.EndedTouchEvent += EndTouchCallback;
	} 

	void Update() 
	{
		//Find any existing paths
		foreach (TracedPath path in paths.Values)
		{
			// A segCount of -1 marks a touch that may not draw a path. The upper bound keeps
			// segCount++ inside segs.
			if (path != null && path.segCount >= 0 && path.segCount < (path.segs.Length - 1))
			{
				float distance;

				Vector3 previousPoint;
				Vector3 lastPoint;
				Vector3 dir;

				Touch fingertip = path.tracker.LastTouch;
				Vector2 diff = fingertip.position - path.lastSegStart;
				distance = diff.magnitude;

				// For example, with segDist at 20, a finger 25 pixels from lastSegStart adds a
				// point there and measures the next step from it.
				if (distance >= segDist) 
				{
					path.lastSegStart = path.tracker.LastTouch.position;
					path.segs[path.segCount++] = path.lastSegStart;
					UpdateCurve(path);

					if (path.selected != null)
					{
						path.selected.UpdatePath(path.curvePointsWorld, path.segCount);
					}
					else if (path.segCount > 2 && path.rocketBase != null && path.rocketBase.Deployed)
					{
						// we are forming a path, but we haven't selected the rocket yet
						// (could do this at start of drag, but wait until they try to actually cut a path)

						previousPoint = path.curvePointsWorld[path.segCount-2];
						lastPoint = path.curvePointsWorld[path.segCount-1];
						dir = lastPoint - previousPoint;
						dir.Normalize ();
						// Needs at least three points. The rocket spawns at the first world point,
						// aimed along the last two.
						path.selected = path.rocketBase.SpawnRocket( path.curvePointsWorld[0], dir, path );	
					}
				}
			}	
		}
	}
	
	public void EndTouchCallback(TouchTracker t)
	{
		// A Hashtable returns null for a missing key, so a touch that never began a path skips
		// straight to cleanup.
		if (paths[t.fingerId] != null)
		{
			TracedPath path = (TracedPath)paths[t.fingerId];
			if (path.rocketBase != null)
			{
				path.rocketBase.OnTouchEnd(path);
				if ( path.selected != null ) {
					GameManager.instance.LastRocket = path.selected;
				}				
				
			}
			else if (path.selected != null)
			{
				path.selected.OnTouchEnd(path);
				GameManager.instance.LastRocket = path.selected;
				
			}

			StartFade ();
		}

		paths[t.fingerId] = null;
		
		if ( remoteBoosting && rocketToBoost != null ) {
			remoteBoosting = false;
			rocketToBoost.FinishRemoteBoost();			
		}
		
		if (pinched > 0)
		{
			pinched--;
		} 
		else 
		{
			dragging = false;
		}
	}

	void StartFade() {
		fadedSegments = 0;
		started = false;
		fadeColor = Color.white;
		// First step after one second, then one every 0.05 seconds until FadeCurveStep cancels
		// itself.
		InvokeRepeating ("FadeCurveStep", 1.0f, 0.05f);
	}
	
	void FadeCurveStep() {
		// BeginPath sets started, so a new touch freezes the fade even if a step is still queued.
		if (!started) {

			//fade to nothing
			if (fadeColor.a <= 0){
				// Runs once the last segment's alpha has reached zero.
				for (int i = 0; i < paths.Count; i++){
					// Finger ids are taken to be 0 to Count-1 here.
					CancelLine(i);
				}
				
				CancelInvoke("FadeCurveStep");
			}
			SetLineColourStep ();
			ArrowSprite.SetColor (fadeColor);
		}
	}
	
	void SetLineColourStep() {
		if (colors == null) {
			// Sized once, lazily, to the line's segment count: 50 colours for 51 points.
			colors = new Color[line.points2.Length-1];
		}
		
		for (int i = 0; i < colors.Length ; i++) {
			if (i >= fadedSegments) {
				colors[i] = Color.white;
			} else {
				colors[i].a = 0.0f;
			}
		}	
		// The last entry turns transparent on the 26th step, when fadedSegments reaches 50. The
		// next step then cancels the lines.
		fadeColor = colors[colors.Length-1];
		Vector.SetColorsSmooth(line, colors);
		fadedSegments+=2;
	}
	
	TracedPath BeginPath( TouchTracker t, bool canPath )
	{
		started = true;
		// A touch during a fade restores full opacity. If the new target cannot take a path, the
		// line and arrow are hidden instead.
		if (IsInvoking ("FadeCurveStep")) {
			CancelInvoke ("FadeCurveStep");
			fadeColor.a = 1.0f;
			Vector.SetColor (line, fadeColor);
			ArrowSprite.SetColor (fadeColor);
			if (!canPath) {
				line.vectorObject.active = false;
				ArrowSprite.Hide(true);
			}
		}						
		
		TracedPath newPath = new TracedPath ();
		// Replaces any earlier path held for the same finger.
		paths[t.fingerId] = newPath;
		newPath.tracker = t;
		
		if (canPath)
		{
			newPath.lastSegStart = newPath.tracker.FirstTouch.position;
			newPath.segCount = 0;
			newPath.segs[newPath.segCount++] = newPath.lastSegStart;
			// The start point is stored twice so the path begins with two points.
			// UpdateWorldPoints reads indices segCount-1 and segCount-2.
			newPath.segs[newPath.segCount++] = newPath.lastSegStart;
			UpdateCurve(newPath);
		}
		else
		{
			// Update and UpdateCurve both skip a path with this value.
			newPath.segCount = -1;
		}
		
		return newPath;
	}
	public void BeganTouchCallback(TouchTracker t)
	{  	
		Vector2 position = t.FirstTouch.position;

		if (pinched > 0)
		{
			pinched--;
			return;
		}
		
		//fire three fingered
		if ( Input.touchCount == 3) {
			GameManager.instance.gui.Player1.TimeScaler.TrackTimeScale( t );
		}
			
		remoteBoosting = false;
		
		//did they hit something?
		RaycastHit hit;
		// The ray tests only layers 0, 8 and 9.
		int layerMask = (1 << 0) | (1 << 8) | (1 << 9);
		Ray ray = Camera.main.ScreenPointToRay(position);

		bool accepted = true;
		
		if ( Physics.Raycast (ray, out hit, Mathf.Infinity, layerMask)) 
		{
			if (hit.transform.gameObject.tag =="Base")
			{
				RocketBase rocketBase=hit.transform.gameObject.GetComponent<RocketBase>();
				// A base is accepted offline in GRAVITY_TENNIS, or when its team matches the local
				// player.
				bool accept = (( GameManager.instance.GameMode == EGameMode.GRAVITY_TENNIS && Network.peerType == NetworkPeerType.Disconnected ) || GameManager.instance.PlayerID == rocketBase.TeamID); 				
				if ( accept ) {
					TracedPath path = BeginPath( t, rocketBase.Pathable );
					path.rocketBase = rocketBase;
					rocketBase.OnTouchBegin(path);
				} else {
					accepted = false;
				}
			}
			else if (hit.collider.CompareTag ("RocketTouch")) 
			{
				Rocket rocket = hit.transform.gameObject.GetComponentInChildren<Rocket>();					
				bool accept;
				if ( Network.peerType != NetworkPeerType.Disconnected ) {
					accept = (GameManager.instance.PlayerID == rocket.TeamID);
				} else {
					// hack let the defender touch team 1 rockets
					accept = !( GameManager.instance.GameMode == EGameMode.DEFENSE && rocket.TeamID != 0);					
				}
				
				if ( accept ) {
					TracedPath path = BeginPath( t, rocket.CanRepath );
					path.selected = rocket;
					rocket.OnTouchBegin( path ); 
				} else {
					accepted = false;
				}
			}
			else if (hit.collider.CompareTag ("Pickup")) 
			{
				GameManager.instance.Sounds.PlaySound(ESoundEffect.PICKUP_GOODIES);
				// Unity defers Destroy to the end of the frame, so the collider's transform is
				// still usable on the next line.
				Destroy (hit.collider.gameObject);
				GameManager.instance.gui.Items.RandomPickup( hit.collider.transform );
			}
			else if (hit.collider.CompareTag ("Border")) 
			{
				Barrier barrier = hit.transform.gameObject.GetComponent<Barrier>();
				if ( barrier != null ) {
					bool accept = (( GameManager.instance.GameMode == EGameMode.GRAVITY_TENNIS && Network.peerType == NetworkPeerType.Disconnected ) || GameManager.instance.PlayerID == barrier.TeamId); 				
					if ( accept ) {
						barrier.OnTouchBegin();
					} else {
						accepted = false;
					}					
				}
			}
			else if ( hit.collider.gameObject.layer != LayerMask.NameToLayer("ui") )
			{
				accepted = false;
			}
		} 
        else 
        {
			accepted = false;
			for (int i = 0; i < paths.Count; i++)
			{
				// Setting a Hashtable entry to null keeps its key, so Count does not shrink during
				// this loop.
				paths[i] = null;	
				line.vectorObject.active = false;
				ArrowSprite.Hide(true);
			}
        }
		
		// A rejected touch or a miss tries a remote boost on the last rocket and marks dragging.
		if (!accepted) {
			if ( GameManager.instance.LastRocket != null ) {
				remoteBoosting = GameManager.instance.LastRocket.TryRemoteBoost( t );
				if ( remoteBoosting ) {
					rocketToBoost = GameManager.instance.LastRocket;
				}
			}
			
			dragging = true;
		}		
	}

	public void UpdateCurve(TracedPath path) 
	{
		if (path.segCount < 1)
		{
			return;
		}
		// Copies only the used points, because segs can be longer than segCount.
		Vector2[] points = new Vector2[path.segCount];
		for (int i = 0; i<path.segCount; i++)
		{
			points[i]=path.segs[i];
		}
		Vector.SetVectorCamDepth (1);
		line.vectorObject.active = true;
		Vector.MakeSplineInLine(line, points);
		Vector.DrawLine(line);
		Vector.SetTextureScale(line, 1.0f);
		Vector.SetColor(line, Color.white);
		ArrowSprite.SetColor (Color.white);
		if (path.segCount > 3) 
		{
			ArrowSprite.Hide(false);
		}
		else
		{
			ArrowSprite.Hide(true);
		}
		
		// Runs last, so its rule of showing the arrow from three points on decides visibility.
		UpdateWorldPoints(path);
	}

	void UpdateWorldPoints(TracedPath path)
	{
		//tell the logic side where the points are
		if (line == null)
			return;
		line.vectorObject.active = true;
		
		for (int i = 0; i < path.segCount; i++)
		{
			Vector2 segment = path.segs[i];
			// Points are projected at screen depth 0 and then flattened onto z = 0.
			path.curvePointsWorld[i] = Camera.main.ScreenToWorldPoint(new Vector3(segment.x, segment.y, 0));
			path.curvePointsWorld[i].z = 0;
			if (path.selected != null && path.rocketBase == null)
			{
				//we're proposing a path for a rocket that existed, potentially moving
				Vector3 rocketLocation = path.selected.transform.position;
				rocketLocation.z = 0;
				float rocketSize = path.selected.collider.bounds.size.x * 0.5f; //dodgy

				// World points within half the rocket's collider width snap to the rocket's
				// centre.
				if ((rocketLocation - path.curvePointsWorld[i]).magnitude < rocketSize)
				{
					path.curvePointsWorld[i] = rocketLocation;
				}
			}
		}
		Vector3 lastDirection = path.curvePointsWorld[path.segCount-1]-path.curvePointsWorld[path.segCount-2];
		lastDirection.Normalize();
		
		if (path.segCount > 2) 
		{
			ArrowSprite.Hide(false);
			ArrowSprite.transform.position = path.curvePointsWorld[path.segCount-1];
			// The constant converts radians to degrees; a direction of (0, 1) gives 90.
			float angle = Mathf.Atan2 (lastDirection.y, lastDirection.x) * 57.29578f;
			ArrowSprite.transform.eulerAngles = new Vector3(0, 0, angle);
		}
	}		
	
	public void CancelLine(int fingerId){
		paths[fingerId] = null;
		// Only clears the path and hides the arrow; the line stays visible.
		ArrowSprite.Hide(true);
	}
}
