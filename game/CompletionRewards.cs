using UnityEngine;
using System.Collections.Generic;

public class CompletionRewards : MonoBehaviour
{
	public List<EPurchaseID> Rewards;
	public int CreditsReward;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void Apply(bool credits)
	{
		foreach(EPurchaseID id in Rewards)
		{
			CoreGame.Instance.AddPurchase(id);
		}
		if(credits && CreditsReward > 0)
			CoreGame.Instance.AddCredits(CreditsReward);
	}
}
