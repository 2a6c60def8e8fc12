/*
 * Drives a consumable special-ability button. StartGame hides the button unless the SpecialID
 * purchase is owned; otherwise it calls Activate, which resets the button's look and restores the
 * position recorded in startPos. Execute greys out and disables the button and starts the nuke,
 * repair or reset coroutine. It consumes the purchase unless the button was activated as a pickup,
 * then slides the button 50 units down over two seconds before Deactivate turns it off.
 */
using UnityEngine;
using System.Collections;

public class SpecialButton : MonoBehaviour {
	
   	public EPurchaseID SpecialID = EPurchaseID.SPECIAL_NUKE;
	
	public Transform MegaNukePrefab;
	public float NukeUnitDuration = 1.0f;
	
	private UIButton thisButton;
	private Vector3 startPos;
	private bool isAPickup = false;
	
	/// <summary>
	/// Activate fetches this again when it is null, covering a call that comes before Start has set
	/// it.
	/// </summary>
	private LayoutStorage layout = null;
	
	// Use this for initialization
	void Start () {
		this.layout = this.gameObject.GetComponentInChildren<LayoutStorage>();
		this.thisButton = this.gameObject.GetComponent<UIButton>();
		this.thisButton.SetColor(new Color(1.0f,1.0f,1.0f,0.0f));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void StartGame() {
		
		startPos = this.transform.position;
		if(!CoreGame.Instance.CheckPurchase(SpecialID)) {
			gameObject.SetActiveRecursively(false);
		}
		else {
			Activate(false);
		}
	}
	
	IEnumerator Nuke() {
		Transform newTransform = (Transform)Instantiate(MegaNukePrefab, Vector3.zero, Quaternion.identity);
		PackedSprite megaNukeIcon = newTransform.GetComponent<PackedSprite>();
		
		AnimateScale.Do(newTransform.gameObject, EZAnimation.ANIM_MODE.By, new Vector3(3.0f,3.0f,3.0f), new Vector3(1.0f,1.0f,1.0f), new EZAnimation.Interpolator(EZAnimation.linear), NukeUnitDuration, 0.0f, null, null);
		
		GameManager.instance.Effects.BeginScreenFlash(0.25f, NukeUnitDuration - 0.25f);

		// With NukeUnitDuration 1, the icon fades from 1 s to 1.5 s and is destroyed at 2 s. The
		// shake, sound and explosions happen at 1.25 s.
		yield return new WaitForSeconds(NukeUnitDuration);

		FadeSprite.Do(megaNukeIcon, EZAnimation.ANIM_MODE.To, Color.clear, new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, 0.0f, null, null);
		Destroy(megaNukeIcon.gameObject, 1.0f);
		
		yield return new WaitForSeconds(0.25f);
		
		GameManager.instance.ShakeCameraBig();
		GameManager.instance.Effects.EndScreenFlash(NukeUnitDuration + 1.0f, 0.0f);
		
		GameManager.instance.Sounds.PlaySound(ESoundEffect.NUKE_EXPLODE);
		
		// Every Rocket present at that moment explodes, including any spawned during the waits.
		Rocket[] rockets = (Rocket[]) GameObject.FindObjectsOfType(typeof(Rocket));
		
		foreach (Rocket rocket in rockets)
		{rocket.Explode(false);}
	}
	
	/// <summary>
	/// Grows the icon by 3 per axis over dur. It then fades out over 0.5 s starting at dur and is
	/// destroyed at dur + 0.6, 0.1 s after the fade ends.
	/// </summary>
	void SpawnIcon(PackedSprite prefab, Vector3 pos, float dur) {
		PackedSprite icon = (PackedSprite)Instantiate(prefab, pos, Quaternion.identity);

		AnimateScale.Do(icon.gameObject, EZAnimation.ANIM_MODE.By, new Vector3(3.0f,3.0f,3.0f), new Vector3(1.0f,1.0f,1.0f), new EZAnimation.Interpolator(EZAnimation.linear), dur, 0.0f, null, null);
		FadeSprite.Do(icon, EZAnimation.ANIM_MODE.To, Color.clear, new EZAnimation.Interpolator(EZAnimation.linear), 0.5f, dur, null, null);
		
		Destroy(icon.gameObject, dur + 0.6f);
	}
	
	IEnumerator Repair() {
		SpawnIcon(GameManager.instance.gui.Items.RepairIconPrefab, Vector3.zero, NukeUnitDuration);
		
		foreach(RocketBase Base in GameManager.instance.PlayerTeam.Bases) {
			if(Base.Nuked) {
				// Each base icon gets a random duration of 0.8 to 1.0 times NukeUnitDuration, so
				// the icons finish at staggered times.
				SpawnIcon(GameManager.instance.gui.Items.RepairIconPrefab, Base.transform.position, NukeUnitDuration * UnityEngine.Random.Range(0.8f,1.0f));
			}
		}
		GameManager.instance.PlayerTeam.RepairAll();
		
		yield return null;
	}
	
	IEnumerator Reset() {
		SpawnIcon(GameManager.instance.gui.Items.ResetIconPrefab, Vector3.zero, NukeUnitDuration);
		
		foreach(RocketBase Base in GameManager.instance.PlayerTeam.Bases) {
			// Reset marks only bases that are not nuked but are cooling or depleted.
			if(!(Base.Nuked) && (Base.Cooling || Base.Depleted)) {
				SpawnIcon(GameManager.instance.gui.Items.ResetIconPrefab, Base.transform.position, NukeUnitDuration * UnityEngine.Random.Range(0.8f,1.0f));
			}
		}
		GameManager.instance.PlayerTeam.ResetAll();
		
		yield return null;
	}
	
	public void Execute() {
		thisButton.SetColor(Color.gray);
		
		foreach(SpriteRoot layer in thisButton.layers) {
			layer.SetColor(Color.gray);
		}
		
		thisButton.controlIsEnabled = false;
		
		switch(SpecialID) {
		case EPurchaseID.SPECIAL_NUKE:
			StartCoroutine(Nuke());
			break;
		
		case EPurchaseID.SPECIAL_REPAIR:
			StartCoroutine(Repair());
			break;

		case EPurchaseID.SPECIAL_RESET:
			StartCoroutine(Reset());
			break;
			
		}
		
		// isAPickup comes from Activate's argument, and only non-pickup activations consume the
		// purchase.
		if(isAPickup == false) {
			CoreGame.Instance.ConsumePurchase(this.SpecialID);
		}
		
		Vector3 gemPos = this.transform.position;
		gemPos += new Vector3(0,-50.0f,0);
		
		float dur = 2.0f;
		
		// Deactivate runs when the slide finishes. A later Activate moves the button back to
		// startPos.
		AnimatePosition.Do(this.gameObject, EZAnimation.ANIM_MODE.To, gemPos, new EZAnimation.Interpolator(EZAnimation.linear), dur, 0.0f, null, Deactivate);
	}
	
	public void Activate(bool wasPickup) {
		this.isAPickup = wasPickup;
		
		if(this.layout == null) {
			this.layout = this.gameObject.GetComponentInChildren<LayoutStorage>();
		}
		
		if(this.layout != null) {
			this.layout.Refresh();
		}
		
		this.gameObject.SetActiveRecursively(true);
		thisButton.controlIsEnabled = true;
		
		thisButton.SetColor(Color.white);
		foreach(SpriteRoot layer in thisButton.layers) {
			layer.SetColor(Color.white);
			// Resetting layers to white and state 0 undoes the grey applied by Execute.
			layer.SetState(0);
		}
		
		thisButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		
		transform.position = startPos;
	}
	
	void Deactivate(EZAnimation anim) {
		GameObject obj = (GameObject)anim.GetSubject();
		obj.SetActiveRecursively(false);
	}
}
