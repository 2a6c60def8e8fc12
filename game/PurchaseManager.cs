/*
 * Starts Android in-app billing with a public key and offers purchase calls for three credit packs
 * and a level unlock. A purchase is requested only when PurchaseEventListener reports billing both
 * checked and available, and the credit-pack calls return whether the request was sent.
 */
using UnityEngine;

public class PurchaseManager : MonoBehaviour
{
	
	// Use this for initialization
	void Start()
	{
		string publicKeyString = 
			"YOUR_GOOGLE_PLAY_LICENSE_KEY";
		
		IABAndroid.init ( publicKeyString );
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
	bool CheckThenPurchase(string product)
	{
		if (PurchaseEventListener.instance.BillingChecked && PurchaseEventListener.instance.BillingAvailable)
		{
			IABAndroid.purchaseProduct(product);
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public bool PurchaseSmallPack()
	{
		return CheckThenPurchase("small_credits_pack");
	}
	
	public bool PurchaseLargePack()
	{
		return CheckThenPurchase("large_credit_pack");
	}
	
	public bool PurchaseMegaPack()
	{
		return CheckThenPurchase("mega_credit_pack");
	}
	
	void OnGUI()
	{
	}
	
	public bool PurchaseLevelUnlock()
	{
		// Here true means billing was ready; the unlock purchase is only requested while levels
		// are still locked.
		if (PurchaseEventListener.instance.BillingChecked && PurchaseEventListener.instance.BillingAvailable)
		{
			if (CoreGame.Instance.GameData.LevelsLocked)
			{
	         	IABAndroid.purchaseProduct("unlock_levels");
			}
			else
			{
				Debug.LogError("levels already unlocked");
			}
			return true;
		}
		else
		{
			return false;
		}
	}
}
