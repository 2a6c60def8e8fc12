/*
 * Keeps each menu rocket's scene position as its target and, on Awake, moves the rocket to its
 * configured start x and y. HideRockets and ShowRockets switch both rockets and the logo, along
 * with their children, off or on together.
 */
using UnityEngine;

public class MenuBackground : MonoBehaviour {
	public Transform Logo;
	public Transform Rocket1;
	public Transform Rocket2;
	/// <summary>
	/// Only x and y are applied; each rocket keeps its scene z.
	/// </summary>
	public Vector2 rocket1Start;
	public Vector2 rocket2Start;
	private Vector3 rocket1Target;
	private Vector3 rocket2Target;
	public float LogoFadeDelay = 1.0f;
	public float LogoFadeTime = 1.0f;
	public float rocket1Time = 1.0f;
	public float rocket2Time = 1.0f;
	// Use this for initialization
	void Awake () 
	{
		if (Rocket1 != null)
		{
			rocket1Target = Rocket1.transform.position;
			Vector3 p = Rocket1.transform.position;
			p.x = rocket1Start.x;
			p.y = rocket1Start.y;
			Rocket1.transform.position = p;
		}

		if (Rocket2 != null)
		{
			rocket2Target = Rocket2.transform.position;
			Vector3 p = Rocket2.transform.position;
			p.x = rocket2Start.x;
			p.y = rocket2Start.y;
			Rocket2.transform.position = p;
		}
	}
	
	void Start()
	{

	}
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void HideRockets()
	{
		// There are no null checks here, so Rocket1, Rocket2 and Logo must all be assigned.
		Rocket1.gameObject.SetActiveRecursively(false);
		Rocket2.gameObject.SetActiveRecursively(false);
		this.Logo.gameObject.SetActiveRecursively(false);
	}

	public void ShowRockets()
	{
		Rocket1.gameObject.SetActiveRecursively(true);
		Rocket2.gameObject.SetActiveRecursively(true);
		this.Logo.gameObject.SetActiveRecursively(true);
	}




}
