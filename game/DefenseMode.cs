using UnityEngine;

public class DefenseMode : MonoBehaviour
{
	public PhaseManager phaseManager;
	public float UpdradeGrowthRate = 1.1f;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		UpdateAI();
	}

	void UpdateAI()
	{

	}
}
