/*
 * Keeps a tinted copy of this object trailing at a fixed offset as its shadow.
 */
using UnityEngine;

public class DropShadow : MonoBehaviour 
{

public Vector3 drop =new Vector3(3.0f, -3.0f, 0.1f);
public Color dropColor =new Color(0.0f, 0.0f, 0.0f, 0.1f);

GameObject shadow = null;

public void Awake()
{
}


public void Start()
{
}

public void Update()
{

		// The copy is made on the first Update and repositioned on every frame after that.
		if (shadow == null)	
		CreateShadow();
	
	shadow.transform.position=transform.position + drop;

}

public void CreateShadow()
{
	    Vector3 pos = transform.position;
	    pos.x += drop.x;
	    pos.y += drop.y;
	    pos.z += drop.z;
	
		Debug.LogError("using drop shadow.. should not be!");
	    shadow = Instantiate(gameObject, pos, transform.rotation) as GameObject;
	
	    // Removing DropShadow from the copy stops it from making a shadow of its own. The Rocket,
	    // collider and rigidbody are stripped from it too.
	    DestroyImmediate(shadow.GetComponent<DropShadow>());
	    DestroyImmediate(shadow.GetComponent<Rocket>());
	    DestroyImmediate(shadow.GetComponent<BoxCollider>());
		DestroyImmediate(shadow.GetComponent<Rigidbody>());
	    shadow.tag="Untagged";
	    shadow.name="DropShadow";
	    shadow.transform.position=transform.position + drop;
	
	    PackedSprite spr = shadow.GetComponent<PackedSprite>();
		
	    shadow.transform.parent=transform;
		spr.SetColor(dropColor);
}

}
