/*
 * Listens to the Android billing plug-in's events while enabled and keeps a static instance for
 * other code. Billing support is recorded in two flags; a successful purchase adds the matching
 * pack's credits or unlocks every region, and a failed or cancelled one shows an info box when a
 * Menu exists.
 */
using UnityEngine;

/// <summary>
/// Hears the billing plug-in: whether billing can be used, and how each purchase ended. A purchase
/// that went through gets what was bought: credits, or every region unlocked.
/// </summary>
public class PurchaseEventListener : MonoBehaviour
{
	public static PurchaseEventListener instance;

	public int SmallPackCredits = 10000;
	public int LargePackCredits = 25000;
	public int MegaPackCredits = 60000;

	[HideInInspector]
	public bool BillingChecked = false;
	[HideInInspector]
	public bool BillingAvailable = false;

	void Awake()
	{
		instance = this;
	}

	void OnEnable()
	{
		IABAndroidManager.billingSupportedEvent += BillingSupported;
		IABAndroidManager.purchaseSucceededEvent += PurchaseSucceeded;
		IABAndroidManager.purchaseFailedEvent += PurchaseFailed;
		// A cancelled purchase is reported the same way as a failed one.
		IABAndroidManager.purchaseCancelledEvent += PurchaseFailed;
	}

	/// <summary>
	/// Removing the handlers OnEnable added means enabling again does not subscribe them twice.
	/// </summary>
	void OnDisable()
	{
		IABAndroidManager.billingSupportedEvent -= BillingSupported;
		IABAndroidManager.purchaseSucceededEvent -= PurchaseSucceeded;
		IABAndroidManager.purchaseFailedEvent -= PurchaseFailed;
		IABAndroidManager.purchaseCancelledEvent -= PurchaseFailed;
	}

	void BillingSupported(bool supported)
	{
		BillingChecked = true;
		BillingAvailable = supported;
	}

	void PurchaseSucceeded(string product)
	{
		Debug.Log("purchased " + product);
		// Product ids not listed here are only logged.
		switch (product)
		{
		case "small_credits_pack":
			CoreGame.Instance.AddCredits(SmallPackCredits);
			break;
		case "large_credit_pack":
			CoreGame.Instance.AddCredits(LargePackCredits);
			break;
		case "mega_credit_pack":
			CoreGame.Instance.AddCredits(MegaPackCredits);
			break;
		case "unlock_levels":
			// An open level select does the unlock itself; otherwise the save data and level
			// manager are unlocked directly, and the game is saved either way.
			LevelSelect levelSelect = (LevelSelect)FindObjectOfType(typeof(LevelSelect));
			if (levelSelect != null)
			{
				levelSelect.DoUnlock();
			}
			else
			{
				CoreGame.Instance.GameData.UnlockLevels();
				CoreGame.Instance.LevelManager.UnlockAll();
			}
			CoreGame.Instance.SaveGame();
			break;
		}
	}

	void PurchaseFailed(string product)
	{
		Debug.Log("purchase failed: " + product);
		Menu menu = (Menu)FindObjectOfType(typeof(Menu));
		if (menu != null)
		{
			menu.ShowInfoBox("Purchase failed", "Fail");
		}
	}
}
