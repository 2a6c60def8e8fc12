/*
 * Hands out special-item pickups. RandomPickup picks a type at random and enables the matching
 * special button if it is not already shown. Otherwise it pays CoinPickupAmount to the player
 * instead. ShowPickupIcon plays a short grow-and-fade icon for each pickup.
 */
using UnityEngine;

public class ItemManager : MonoBehaviour
{
	public SpecialButton NukeButton;
	public SpecialButton RepairButton;
	public SpecialButton ResetButton;
	public PackedSprite NukeIconPrefab;
	public PackedSprite RepairIconPrefab;
	public PackedSprite ResetIconPrefab;
	public PackedSprite CoinsIconPrefab;

	public int CoinPickupAmount = 500;

	enum EPickupType
	{
		NUKE,
		REPAIR,
		RESET,
		COINS1,
		COINS2,
		COINS3,
		MAX_COUNT,
	}


	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void AddPickup(EPurchaseID id)
	{
		// Only the nuke id is acted on; any other id does nothing.
		if(id == EPurchaseID.SPECIAL_NUKE)
		{
			NukeButton.Activate(true);
		}
	}

	void ShowPickupIcon(PackedSprite iconPrefab, Transform t)
	{
		PackedSprite icon = (PackedSprite)Instantiate(iconPrefab, t.position, Quaternion.identity);
		float time = 1f;
		// The icon grows to five times its size over one second. It fades to clear over the second
		// half-second, and is destroyed just after both finish.
		AnimateScale.Do(icon.gameObject, EZAnimation.ANIM_MODE.To, new Vector3(5,5,5), new EZAnimation.Interpolator(EZAnimation.linear), time, 0f, null, null);
		FadeSprite.Do(icon, EZAnimation.ANIM_MODE.To, Color.clear, new EZAnimation.Interpolator(EZAnimation.linear), time/2, time/2, null, null);
		Destroy(icon.gameObject, time + 0.1f);
	}

	public void RandomPickup(Transform t)
	{
		// Int Range excludes its upper bound, so this yields NUKE through COINS2. A coin type, or
		// a button already active, falls through to the coin payout.
		EPickupType type = (EPickupType)UnityEngine.Random.Range(0, (int)EPickupType.MAX_COUNT - 1);
		bool itemGiven = false;
		switch(type)
		{
		case EPickupType.NUKE:
		{
			if(!NukeButton.gameObject.active)
			{
				ShowPickupIcon(NukeIconPrefab, t);
				NukeButton.Activate(true);
				itemGiven= true;
			}
		}
		break;

		case EPickupType.REPAIR:
		{
			if(!RepairButton.gameObject.active)
			{
				ShowPickupIcon(RepairIconPrefab, t);
				RepairButton.Activate(true);
				itemGiven = true;
			}
		}
		break;

		case EPickupType.RESET:
		{
			if(!ResetButton.gameObject.active)
			{
				ShowPickupIcon(ResetIconPrefab, t);
				ResetButton.Activate(true);
				itemGiven= true;
			}
		}
		break;
		}
		if(!itemGiven)
		{
			// Cash pickup if one of the other ones doesn't spawn..
			GameManager.instance.Effects.ShowCost(t, CoinPickupAmount);
			ShowPickupIcon(CoinsIconPrefab, t);
			FundsManager funds = GameManager.instance.PlayerTeam.fundsManager;
			funds.GiveFunds(CoinPickupAmount);
			GameManager.instance.gui.SpawnCoins(t, true);
		}
	}

}
