/*
 * On AddCash, buys the credit pack chosen by PackType through the Menu found at Start, and shows
 * an "Unavailable" info box when the purchase reports failure.
 */
using UnityEngine;

public class BuyCreditsButton : MonoBehaviour {
	
	public ECreditsPack PackType;
	
	private Menu myMenu;
	
	// Use this for initialization
	void Start () {
		myMenu = (Menu)FindObjectOfType(typeof(Menu));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void AddCash() {
		if(myMenu != null) {
			bool success = false;
			
			// FREE_PACK skips the purchase manager and adds 50000 credits directly. A PackType
			// matching no case leaves success false, so the failure box appears.
			switch(this.PackType) {
			case ECreditsPack.SMALL_PACK:
				success = myMenu.PurchaseManager.PurchaseSmallPack();
				break;
				
			case ECreditsPack.LARGE_PACK:
				success = myMenu.PurchaseManager.PurchaseLargePack();
				break;
				
			case ECreditsPack.MEGA_PACK:
				success = myMenu.PurchaseManager.PurchaseMegaPack();
				break;
				
			case ECreditsPack.FREE_PACK:
				success = true;
				CoreGame.Instance.AddCredits(50000);
				break;
			}
			
			if(!success) {
				myMenu.ShowInfoBox("Unavailable", "Fail");
			}
		}
	}
}
