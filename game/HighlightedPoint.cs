/*
 * Keeps the tutorial overlay switched on and shifts its texture every frame so that the overlay
 * follows this object's screen position, sized by Size.
 */
using UnityEngine;

public class HighlightedPoint : MonoBehaviour {
	public Vector2 Size = new Vector2(1.0f, 1.0f);
	
	// Use this for initialization
	void Start () {
	}

	public void ForceUpdate() {
		UpdateHighlight();
	}
	
	// Update is called once per frame
	void Update () {
		UpdateHighlight();
	}

	private void UpdateHighlight() {
		if(GameManager.instance.Tutorials != null && GameManager.instance.Tutorials.Overlay != null) {
			if(!GameManager.instance.Tutorials.Overlay.active) {
				GameManager.instance.Tutorials.Overlay.SetActiveRecursively(true);
			}
			Vector3 vp = UIManager.instance.uiCameras[0].camera.WorldToViewportPoint(transform.position);


			// Scale is -2/Size on each axis and the offset comes from the viewport point; for vp
			// (0.5,0.5) and Size (1,1) this gives scale (-2,-2) and offset (1.5,1.5).
			Vector2 scale = new Vector2(-2.0f/Size.x, -2.0f/Size.y);
			Vector2 offset = new Vector2((vp.x-1.5f)*scale.x*0.5f+0.5f, (vp.y-1.5f)*scale.y*0.5f+0.5f); 


			GameManager.instance.Tutorials.Overlay.renderer.material.mainTextureOffset = offset;

			GameManager.instance.Tutorials.Overlay.renderer.material.mainTextureScale = scale;

		}
	}
}
