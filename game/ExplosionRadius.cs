using UnityEngine;
using System.Collections;

public class ExplosionRadius : MonoBehaviour
{
	public Material LineMaterial;
	public float PointRotation; 

	public float xRadius = 120.0f;    // X radius of circle
	public float yRadius = 120.0f;    // Y radius of circle
	public int Segments = 60;         // Number of segments to draw circle with
	public float LineWidth = 3.0f;    // Width of the line
	
	private VectorLine line;
	private Vector3 origin = Vector3.zero;
	private bool pulsing = false; 
	
	void Start () 
	{	
		// Create empty Vector points for the circle
		Vector2[] points = new Vector2[Segments+1];
		
		// Width is scaled to the screen's pixel ratio once, when the line is built.
		LineWidth *= Util.PixelScaleRatio; 
		line = new VectorLine("Line", points, LineMaterial, LineWidth, LineType.Continuous);
		
		//figure out what the center pos without the parent
		Vector3 radiusScreenPos = Camera.main.WorldToScreenPoint(new Vector3(xRadius,0));
		// The circle is built once in screen pixels at xRadius, measured from the screen's centre
		// column.
		float screenRadius = radiusScreenPos.x - Screen.width/2; 
		
		Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position); 
		origin = screenPos;
		
		
		
		Vector.MakeCircleInLine(line, screenPos, screenRadius, Segments, PointRotation);
		
		Vector.DrawLine(line);
		// The ring stays hidden until StartPulse.
		Hide(true);
	}
	
	void Update () 
	{
		
	}

	private void Hide(bool hidden)
	{
		line.vectorObject.active = !hidden;
		gameObject.SetActiveRecursively(!hidden);
	}
	
	
	public void StartPulse(Vector3 pos, float radius, float speed, float duration)
	{
		// A new pulse cancels the pending stop and the loop of the previous one, so the ring is
		// not hidden early and only one loop sets its alpha.
		if (pulsing)
		{
			CancelInvoke("StopPulse"); 
			StopAllCoroutines();
		}
		Hide(false);
		
		//convert worldspace to screenspace
		Vector3 screenPos = Camera.main.WorldToScreenPoint(pos); 
		
		// The ring is scaled rather than rebuilt, so a radius of 60 with xRadius 120 halves it.
		float scale = radius/xRadius; 
		line.vectorObject.transform.localScale = new Vector3(scale,scale,1); 
		
		Vector3 cameraOffset = Vector.GetCamera().transform.position * -scale; 
		
		screenPos += cameraOffset; 
		screenPos.z = 0; 
		line.vectorObject.transform.position = screenPos; 
		StartCoroutine(Pulse(speed, duration)); 
	}
	
	private IEnumerator Pulse(float speed, float duration)
	{
		Color col = Color.white;
		col.a = 0; 
		
		Vector.SetColor(line, col);
		float startTime = Time.time; 
		
		pulsing = true; 
		// Invoke ends the loop after duration seconds, and the ring then hides itself.
		Invoke("StopPulse",duration); 
		while(pulsing) 
		{ 
			// Alpha follows the absolute sine, so it rises and falls twice per pi over speed
			// seconds.
			col.a = Mathf.Abs(Mathf.Sin((Time.time - startTime) * speed));
			Vector.SetColor(line, col);
			
			yield return new WaitForEndOfFrame();
		}
		Hide(true);
	}
	
	private void StopPulse()
	{
		pulsing = false; 
	}
}
