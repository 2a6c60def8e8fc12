/*
 * Shows its message on the ticker tape and points a helper arrow at every barrier not owned by the
 * player. It then destroys itself after SlideTime seconds.
 */
using UnityEngine;

public class BarrierTutorialScreen : TutorialScreen 
{
	public Vector3 ArrowOffset = Vector3.zero;

	public override void Start()
	{
		GameManager.instance.gui.TickerTape.ShowMessage(Message, TextSpeed);

		foreach(Barrier b in FindObjectsOfType(typeof(Barrier)))
		{
			if(b.TeamId != GameManager.instance.PlayerID)
			{
				HelperArrow arrow = GameManager.instance.gui.SpawnHelpArrow();
				arrow.SetupDirection(b.transform);
			}
		}

		Invoke("KillMe", SlideTime);
		base.Start();
	}

	private void KillMe()
	{
		if(this != null)
			Destroy(gameObject);
	}

	private void Update()
	{
		
	}

}
