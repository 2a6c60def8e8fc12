/*
 * Keeps a set of cameras in step with screen orientation and two-finger touch input. Each frame
 * Update rotates the camera rig when portrait and landscape swap, then turns the pinch measurement
 * into one shared size. That size becomes the orthographic size or the z position, depending on
 * the camera. orthoSize, zDist and lastDistance carry this state between frames, and StartGame
 * decides whether Update runs at all.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
	public bool ShowBorder;
	public Transform BorderBars;
	public Transform CameraRoot;

	public float distance = 109f;
	
	private const float dragRate = .05f;
	
	public Camera[] ControlledCameras = new Camera[0];
			
    float zDist = 0;
	float lastDistance = 0;
    float orthoSize = 100;
    float zoomRate = 2;
    float minAmount = .1f;
    bool portrait = false;
	
	public float speed = 1f;
	
	void Awake( ) {
		foreach( var cam in ControlledCameras )  {
			// Orthographic sort mode orders transparent objects by depth along the view axis, not
			// by distance from the camera.
			cam.transparencySortMode = TransparencySortMode.Orthographic;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		// set border bar state
		if(BorderBars!=null) BorderBars.gameObject.SetActiveRecursively( ShowBorder );
	}
	
    void StartGame()
    {
        // A disabled component gets no Update calls, so orientation and pinch handling run only in
        // debug builds or when zoom is on.
        this.enabled = Debug.isDebugBuild || CoreGame.Instance.GameData.UseZoom;
    }
    public float GetHorizontal() { return Input.GetAxisRaw("Horizontal"); }
    public float GetVertical() { return Input.GetAxisRaw("Vertical"); }
    public float GetWheel() { return Input.GetAxis("Mouse ScrollWheel"); }
    void Update()
    {
        bool old = portrait;
        // Without a CameraRoot, portrait stays false, so old and portrait never differ and the
        // rotation below is never reached.
        if(CameraRoot!=null)
            portrait = Screen.width < Screen.height;
        
        if(old != portrait)
        {
            Debug.Log("orentation CHANGING");
            if(portrait) CameraRoot.rotation = Quaternion.Euler(0, 0, -90f);
            else  CameraRoot.rotation = Quaternion.identity;
        }

        var touchManager = TouchManager.Instance;
        if(touchManager.trackers.Count == 2)
        {
            var first = touchManager.trackers[0].FirstTouch;
            var second = touchManager.trackers[1].FirstTouch;

            var start = (second.position - first.position).magnitude;

            var now = (touchManager.trackers[1].LastTouch.position - touchManager.trackers[0].LastTouch.position).magnitude;

            var diff = start-now;

            float change = (diff - lastDistance) * zoomRate;
            // Changes of minAmount or less leave lastDistance and the cameras untouched.
            if(Mathf.Abs(change) > minAmount)
            {
                lastDistance = diff;
                orthoSize += change;
                // Perspective cameras sit one unit past minus the size, so orthoSize 100 gives z
                // -99.
                zDist = -orthoSize+1;
                foreach( Camera cam in ControlledCameras ) 
				{
					if( cam.isOrthoGraphic ) cam.orthographicSize = orthoSize;
					else 
                    {
                        var npos = cam.transform.position;
                        npos.z = zDist;
						cam.transform.position = npos;
                    }
				}
            }
        }
        else lastDistance = 0;
    }
    public Vector3 GetGoalPosition()
    {          
        // With the default distance 109, an object at the origin facing (0,0,1) gets (0,0,-109).
        Vector3 pos = gameObject.transform.position - transform.forward*distance;
        Vector3 cur = transform.position;
        transform.position = cur ;
        
        return pos;
    }
}
