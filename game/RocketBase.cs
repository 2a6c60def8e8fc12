/*
 * Runs one base on a hex tile through its life: building a unit, deployed and firing, cooling
 * down, nuked, repaired and deleted. The flags deployed, nuked, cooling and building, together
 * with the unit reference, hold that state, and touch handlers, trigger hits and RPCs move it
 * between stages. Build, UpgradeBase and Repair are coroutines that wait out a timer and then call
 * Deploy, LevelUp or ActualRepair. A launch goes SpawnRocket → SpawnUnit → Cooldown →
 * StartCooldown, which ends in ResetCooldown. When a network peer is connected, state changes go
 * to all peers through networkView.RPC; otherwise the same method is called directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class RocketBase : MonoBehaviour 
{
	/// <summary>
	/// Raised at the end of ActualRepair with the repaired base, after it has redeployed or cleared
	/// its highlights.
	/// </summary>
	public static event Action<RocketBase> RepairedBaseEvent;
	
	public PackedSprite NukedFX;
	public PackedSprite LaunchFX;
	public PackedSprite ChargingFX;
	public PackedSprite BuildingFX;
	public PackedSprite ExplodeFX;
	public PackedSprite HexTileHighlight;
	public PackedSprite[] BaseIcon;
	public Transform statusCounter;
	
	public Unit unit;
	public float KillReward = 50.0f;
	public PackedSprite BaseHighlight;
	public PackedSprite CooldownCount;
	public SpriteText RepairText;
	public Shield MyShield;
	
	
	private PackedSprite nukedSprite;
	private PackedSprite explosionSprite;
	private PackedSprite chargingSprite;
	private PackedSprite buildingSprite;
	private PackedSprite launchSprite;
	private PackedSprite cooldownSprite;
	private PackedSprite highlightSprite;
	private PackedSprite iconSprite1;
	/// <summary>
	/// Holds the PackedSprite components on iconSprite1's direct children, gathered when
	/// iconSprite1 is created, so that HideIcon1 can show or hide the icon as one piece.
	/// </summary>
	private List<PackedSprite> icon1Children = new List<PackedSprite>();
	private PackedSprite iconSprite2;
	private PackedSprite baseHighlight;
	
	public int CurrentLevel;
	public int TeamID = 0;
	public float RepairTime = 10.0f;
	public float RepairCost = 200.0f;
	public SpriteText DeployCountText;
	
	private bool deployed = false;
	private bool nuked = false;
	private bool cooling = false;
	private bool building = false;
	private HexTile parentTile;
	private PackedSprite tileBorder;
	private SpecialBase specialBase;
	private GameObject launcher;
	private Color textColour = Color.white;
	
	public bool Pathable
	{
		get
		{
			// A base can be pathed through only while it is deployed, intact and not cooling.
			return !Nuked && deployed && !Cooling;	
		}
	}
	
	public HexTile ParentTile
	{
		get
		{
			return parentTile;	
		}
	}
	
	public bool Nuked
	{ 
		get
		{
			return nuked;	
		}	
	}
	
	public bool Deployed
	{
		get
		{
			return deployed;
		}
		// Each set moves the team's DeployedCount by one, even if the value does not change, so
		// callers must set it only on a real change (Deploy checks !deployed first).
		protected set
		{
			deployed = value;
			MyTeam.DeployedCount += (deployed ? 1 : -1);
		}
	}
	
    public bool Building
    {
        get
        {
            return building;
        }
    }
	
	/// <summary>
	/// The launches left in this deployment. Deploy fills it from unit.DeployCount and SpawnRocket
	/// counts it down. A value of 0 is never counted down, so the base is unlimited.
	/// </summary>
	private int DeployCount = 0;
	/// <summary>
	/// True once a limited unit has used at least one launch. For example, with unit.DeployCount 3,
	/// a DeployCount of 1 gives true, 3 gives false, and a unit DeployCount of 0 always gives
	/// false. lastUnit stands in after Delete has cleared unit.
	/// </summary>
	public bool Depleted
	{
		get
		{
			Unit u = (unit == null) ? lastUnit : unit;
			return u != null && u.DeployCount > 0 && DeployCount < u.DeployCount;
		}
	}
	
	public bool Cooling
	{			
		get
		{
			return cooling;
		}
		// The charging animation runs only while cooling. Clearing the flag on an intact base
		// plays buildingSprite animation 1. Both sprites must already exist, which
		// CreateBaseObjects makes sure of before it first sets this.
		set
		{
			cooling = value;
			chargingSprite.Hide(!cooling);
			if (cooling)
			{
				chargingSprite.PlayAnim(0);
			}
			else
			{
				chargingSprite.StopAnim();
				if(!nuked)
				{
					buildingSprite.Hide(false);
					buildingSprite.PlayAnim(1);
				}
			}
		}
	}
	
	public Team MyTeam
	{
		get
		{
			// Looked up again on every access, so a change to TeamID takes effect at once.
			return GameManager.instance.teams[TeamID];
		}
	}
	
	private WaitUntilLoaded loader;
	void Awake()
	{
		// CreateBaseObjects sets this loader's loaded flag once the base's sprites are in place.
		loader = gameObject.AddComponent<WaitUntilLoaded>();
	}
	
	// Use this for initialization
	void Start () 
	{
		StartCoroutine(CreateBaseObjects());
		if(RepairText != null)
		{
			textColour = RepairText.color;
		}
	}
	
	private bool iconsDisabled = false;
	private PackedSprite autoLaunchHighlight;
	private Unit lastUnit;
	/// <summary>
	/// Finds the parent tile, colours the border with the team colour and creates any missing
	/// effect sprites. It then sets the idle state and applies tile options. The whole body runs
	/// before its single yield, within the same frame as Start.
	/// </summary>
	IEnumerator CreateBaseObjects()
	{
		if(parentTile == null && transform.parent != null)
		{
			parentTile = transform.parent.gameObject.GetComponent<HexTile>();
		}
		
		tileBorder = GetComponent<PackedSprite>();
		if(MyTeam != null)
			tileBorder.SetColor(MyTeam.TeamColor);
		// The border shows when there is no parent tile or when the tile is essential.
		bool hideBorder = (parentTile == null) ? false : !parentTile.EssentialBase;
		tileBorder.Hide(hideBorder);
			
		if(chargingSprite == null)
		{
			chargingSprite = GameManager.instance.AddSpriteFromPrefab(ChargingFX, transform);
		}
		
		if(buildingSprite == null)
		{
			buildingSprite = GameManager.instance.AddSpriteFromPrefab(BuildingFX, transform);
		}
		
		if(launchSprite == null)
		{
			launchSprite = GameManager.instance.AddSpriteFromPrefab(LaunchFX, transform);
			launchSprite.transform.rotation = LaunchFX.transform.rotation;
		}
		
		if(explosionSprite == null)
		{
			explosionSprite = GameManager.instance.AddSpriteFromPrefab(ExplodeFX, transform);
		}
		if(nukedSprite == null)
		{
			nukedSprite = GameManager.instance.AddSpriteFromPrefab(NukedFX, transform);
		}
			
		
		
		
		// Because nuked is false here, this also shows buildingSprite playing animation 1.
		Cooling = false;
		// This first call creates highlightSprite and iconSprite1. DisableIcons below and
		// EnableNukedVisuals both rely on them existing.
		ToggleHighlight(deployed, deployed);
		
		if(parentTile != null)
		{
			if(!parentTile.UseBaseIcon)
				DisableIcons();
			
			
			if(parentTile.SpecialBase)
			{
				specialBase = gameObject.AddComponent<SpecialBase>();
				specialBase.StartGame();
			}
			
			if(parentTile.StartDestroyed)
			{
			    StartCoroutine(StartBaseDestroyed());
			}
		}
		loader.loaded = true;
		yield return null;
	}
	
	/// <summary>
	/// Waits one frame and then puts the base straight into the nuked look. Unlike NukeBase, it
	/// gives no score, reward, explosion or team update.
	/// </summary>
	IEnumerator StartBaseDestroyed()
	{
		yield return null;
		ToggleHighlight(true, true);
		nuked = true;
		Cooling = false;
		building = false;
		unit = null;
		
	    EnableNukedVisuals();	
		
		if(nukedSprite != null)
		{
			nukedSprite.SetColor(Color.white);
			nukedSprite.Hide(false);	
			nukedSprite.PlayAnim(0);
	   		Invoke("ShowRepairText", 3.0f);
		}
	}
	
	/// <summary>
	/// Only the local player's bases show the hint. It fades in from clear over one second, and
	/// HideRepairText is scheduled three seconds later.
	/// </summary>
	void ShowRepairText()
	{
		if(TeamID != GameManager.instance.PlayerID)
			return;
		
		RepairText.Hide(false);
		FadeText.Do(RepairText, EZAnimation.ANIM_MODE.From, Color.clear, textColour, new EZAnimation.Interpolator(EZAnimation.linear), 1.0f, 0.0f, null, null);
		Invoke("HideRepairText", 3.0f);
	}
	
	/// <summary>
	/// While the base is still nuked, the text fades out and ShowRepairText is scheduled ten
	/// seconds later. This repeats until CancelRepairText stops it or a repair makes the hide
	/// final.
	/// </summary>
	void HideRepairText()
	{
		if(Nuked)
		{
			FadeText.Do(RepairText, EZAnimation.ANIM_MODE.To, Color.clear, new EZAnimation.Interpolator(EZAnimation.linear), 1.0f, 0.0f, null, null);	
			Invoke("ShowRepairText", 10.0f);
		}
		else
		{
			RepairText.Hide(true);
		}
	}
	
    public void Init(int team)
    {
        // RPCMode.All also runs ClientSetTeam on this peer, so the local copy is set the same way
        // as the others.
        if (Network.peerType != NetworkPeerType.Disconnected)
        {
            // Not sending other properties atm
            networkView.RPC("ClientSetTeam", RPCMode.All, team);
        }
        else
        {
            ClientSetTeam(team);
        }
    }

    [RPC]
    void ClientSetTeam(int team)
    {
        TeamID = team;
    }

	// Update is called once per frame
	void Update () 
	{
		
	}
	
	public void OnTriggerEnter(Collider collider)
	{
		// An EnemySupply collider on a non-zero team base that is not busy building starts a long
		// repair if the base is nuked, or a build from the tile's UnitToDeploy if it is
		// undeployed. This expects parentTile to be set.
		if(collider.CompareTag("EnemySupply") && TeamID != 0 && !building)
		{
			if(Nuked)
			{
				LongRepair();	
			}
			else if(!Deployed && parentTile.UnitToDeploy != null)
			{
				StartCoroutine(Build());
			}
		}
	}
	
	void DisableIcons()
	{
		// Once set, ToggleHighlight and EnableNormalVisuals return early. iconSprite1 must already
		// exist here.
		iconsDisabled = true;
		iconSprite1.gameObject.SetActiveRecursively(false);
		icon1Children.Clear();
		if(iconSprite2 != null)
			iconSprite2.gameObject.SetActiveRecursively(false);
	}
	
	void HideIcon1(bool val)
	{
		iconSprite1.Hide(val);
		foreach(PackedSprite ps in icon1Children)
		{
			ps.Hide(val);	
		}
	}
	
	/// <summary>
	/// under shows the tile highlight and icon shows the base icon; icon also picks full or half
	/// alpha for the unit icon. Sprites are created lazily on the first call. Only units that are
	/// not OneUnitPerBuild show anything, and every other case hides all of them.
	/// </summary>
	void ToggleHighlight(bool under, bool icon)
	{
		if(iconsDisabled)
			return;
		
		if(highlightSprite == null)
		{
			highlightSprite = GameManager.instance.AddSpriteFromPrefab(HexTileHighlight, transform);
			highlightSprite.transform.parent = transform.parent;
		}
		
		if(iconSprite1 == null)
		{
			// BaseIcon is indexed by TeamID, so it needs one prefab for each team.
			iconSprite1 = GameManager.instance.AddSpriteFromPrefab(BaseIcon[TeamID], transform);
			iconSprite1.transform.parent = transform.parent;
			
			icon1Children.Clear();
			for(int i = 0; i < iconSprite1.transform.childCount; i++)
			{
				Transform t = iconSprite1.transform.GetChild(i);
				PackedSprite ps = t.gameObject.GetComponent<PackedSprite>();
				if(ps != null)
				{
					icon1Children.Add(ps);	
				}
			}
		}
		
		// The unit icon is built once per unit. Delete sets it back to null so the next unit
		// builds its own.
		if(iconSprite2 == null && unit != null)
		{
			iconSprite2 = GameManager.instance.AddSpriteFromPrefab(unit.IconPrefab, transform);
			iconSprite2.transform.parent = transform.parent;
		}
		
		if(unit != null && !unit.OneUnitPerBuild)
		{
			highlightSprite.Hide(!under);
			HideIcon1(!icon);
			
			if(iconSprite2 != null)
			{
				// When offline, the unit icon of any team above 0 stays hidden.
				if(TeamID > 0 && Network.peerType == NetworkPeerType.Disconnected)
				{
				    iconSprite2.Hide(true);
				}
				else
				{
					iconSprite2.Hide(false);
					if(icon)
					{
	                    iconSprite2.SetColor(Color.white);
	                }
					else
					{
						iconSprite2.SetColor(new Color(1.0f,1.0f,1.0f,0.5f));
					}
				}
			}
		}	
		else
		{
			highlightSprite.Hide(true);	
			HideIcon1(true);
			
			if(iconSprite2 != null)
			{
				 iconSprite2.Hide(true);
			}
		}
	}
	
	void StartCooldownEffect(float time)
	{
		if(cooldownSprite == null)
		{
			cooldownSprite = GameManager.instance.AddSpriteFromPrefab(CooldownCount, transform);
		}
		else
		{
			cooldownSprite.StopAnim();
			cooldownSprite.Hide(false);
		}
		
		// Sets the frame rate so the animation lasts exactly time seconds. For example, 20 frames
		// over 10 s gives 2 fps.
		cooldownSprite.animations[0].framerate = cooldownSprite.animations[0].GetFrameCount()/time;
		cooldownSprite.PlayAnim(0);
	}
	
	void StopCooldownEffect()
	{
		if(cooldownSprite != null)
		{
			cooldownSprite.StopAnim();
			cooldownSprite.Hide(true);
		}
	}
	
	public void ResetCooldown()
	{
		// Does nothing unless the base is cooling. It then clears the counter and restores the
		// full highlight before any dimming below.
		if(Cooling)
		{
			Cooling = false;
			StopCooldownEffect();
			ToggleHighlight(true, true);
			
			// Bases that are destroyed or spawn one unit per build go straight back to the dimmed
			// state after their cooldown (iconSprite2 is absent when the tile disables icons).
			if(nuked || (unit != null && unit.OneUnitPerBuild))
			{
				HideIcon1(true);
				if(iconSprite2 != null)
					iconSprite2.SetColor(new Color(1.0f,1.0f,1.0f,0.5f));
			}
		}
	}
	
	/// <summary>
	/// Ends a cooldown at once and refills a limited unit. If Delete has already cleared the unit
	/// after its last launch, lastUnit is redeployed with a fresh DeployCount. Otherwise the count
	/// is reset to the unit's limit.
	/// </summary>
	public void OverrideCooldown()
	{
		// The running timer is stopped too, so it cannot cut short a cooldown started after this.
		StopCoroutine("StartCooldown");
		ResetCooldown();
		
		if(Depleted)
		{
			if(unit == null && lastUnit != null)
			{
				unit = lastUnit;
				lastUnit = null;
				Deploy(false);
			}
			else
			{
				DeployCount = unit.DeployCount;
				DeployCountText.Text = DeployCount.ToString();
			}
		}
	}
	
	/// <summary>
	/// Started by name in Cooldown so that StopCoroutine("StartCooldown") can cancel it.
	/// </summary>
	IEnumerator StartCooldown(float waitTime)
	{
		Cooling = true;
		StartCooldownEffect(waitTime);
		
		yield return new WaitForSeconds(waitTime);
		ResetCooldown();
	}
	
	/// <summary>
	/// Both branches post the same text. Nothing is posted unless the base is cooling or building.
	/// </summary>
	public void ShowWarningIcon()
	{
		GameManager.instance.Effects.ShowWarningIcon(transform);
		if(Cooling)
			GameManager.instance.messageManager.PostMessage("NOT READY", 2.0f, false);
		else if(Building)
			GameManager.instance.messageManager.PostMessage("NOT READY", 2.0f, false);
	}
	
	
	void ShowHighlight()
	{
		if (baseHighlight == null)
        {
            baseHighlight = GameManager.instance.AddSpriteFromPrefab(BaseHighlight, transform);
        }
        else
        {
            baseHighlight.Hide(false);
        }
	
		
		baseHighlight.SetColor(Color.white);
	}
	
	
	/// <summary>
	/// Runs a 0.2 s FadeSprite from transparent black, then hides the highlight after the same
	/// delay.
	/// </summary>
	IEnumerator HideHighlight()
	{
		if(baseHighlight != null)
		{
			Color fromColor = Color.black;
			fromColor.a = 0.0f;
			FadeSprite.Do(baseHighlight, EZAnimation.ANIM_MODE.From, fromColor, new EZAnimation.Interpolator(EZAnimation.linear), 0.2f, 0.0f, null, null);
			yield return new WaitForSeconds(0.2f);
            baseHighlight.Hide(true);
		}
	}
	
	public void OnTouchBegin(TracedPath p)
	{
		ShowHighlight();
		
		// Warnings are shown only for units with a timed cooldown. OneUnitPerBuild bases stay
		// silent.
		if(Cooling || Building)
		{
			if(unit != null && !unit.OneUnitPerBuild)
				ShowWarningIcon();
		}
	}
	
	/// <summary>
	/// After waitTime, the press counts as long only if the touch lasted that long and moved less
	/// than TouchManager.longTouchVariation. A long press cancels the line being drawn and toggles
	/// the auto launcher.
	/// </summary>
	IEnumerator CheckLongPress(TouchTracker t, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		
		if(t.totalTime >= waitTime)
		{
			float touchDist = (t.LastTouch.position - t.FirstTouch.position).magnitude;
			if(touchDist < TouchManager.longTouchVariation)
			{
				GameManager.instance.GetComponent<MyLineManager>().CancelLine(t.fingerId);
				ToggleAutoLaunch();
			}
		}
		StartCoroutine( HideHighlight());
	}
	
	
	/// <summary>
	/// The first call only creates the yellow highlight; Deploy makes that call right after
	/// creating an active launcher. Later calls flip the launcher's active state and show or hide
	/// the highlight to match.
	/// </summary>
	void ToggleAutoLaunch()
	{
		if(unit != null && unit.UseAutoLauncher)
		{
			if(autoLaunchHighlight == null)
			{
				autoLaunchHighlight = GameManager.instance.AddSpriteFromPrefab(BaseHighlight, transform);
				autoLaunchHighlight.SetColor(Color.yellow);
			}
			else
			{
				autoLaunchHighlight.SetColor(Color.yellow);
				launcher.SetActiveRecursively(!launcher.active);
				
				if(launcher.active)
				{
					autoLaunchHighlight.Hide(false);
				}
				else
				{
					autoLaunchHighlight.Hide(true);
				}
			}
		}
	}
	
	void ShowContextHUD(TouchTracker t)
	{
		GameManager.instance.GetComponent<MyLineManager>().CancelLine(t.fingerId);
	}
	
	public void OnTouchEnd(TracedPath path)
	{
		StartCoroutine( HideHighlight());
		
		float touchDist = (path.tracker.LastTouch.position - path.tracker.FirstTouch.position).magnitude;
		// A touch that moved further than longTouchVariation was a drag, not a tap on this base.
		if(touchDist > TouchManager.longTouchVariation)
		{
			return;
		}
		
		if(building)
			return;
		
		// The tap is checked in this order: a base that is building ignores it; an undeployed,
		// intact base builds; a nuked base cancels the line and starts a paid repair; a deployed
		// base with nothing selected fires.
		if(!deployed && !nuked)
		{
			GameManager.instance.BuiltBase = true;
			StartCoroutine( Build());	
		}
		else if(nuked)
		{
			GameManager.instance.GetComponent<MyLineManager>().CancelLine(path.tracker.fingerId);
			
			StartCoroutine( Repair(false));
		}
		else if(path.selected == null && deployed)
		{
			Unit unitSelected = null;
			if(GameManager.instance.gui != null && GameManager.instance.gui.HUD != null && GameManager.instance.gui.HUD.CurrentUnit != null)
			{
				unitSelected = GameManager.instance.gui.HUD.CurrentUnit.GetComponent<Unit>();
			}
			
			// With the MISSILE_10 purchase selected, tapping a deployed base removes it with a
			// refund instead of firing.
			if(unitSelected != null && unitSelected.PuchaseID == EPurchaseID.MISSILE_10)
			{
				if(Network.peerType == NetworkPeerType.Disconnected)
				{
					Delete(true);
				}
				else
				{
					networkView.RPC("Delete", RPCMode.All, true);
				}
				
				GameManager.instance.gui.HUD.DeselectAll();
			}
			else
			{
				// The path is passed only when it has more than two segments; otherwise the rocket
				// gets no path. The rocket is stored as the path's selection.
				path.selected = SpawnRocket(path.curvePointsWorld[0], Vector3.zero, (path.segCount > 2) ? path : null);
			}			
		}
	}
	
	/// <summary>
	/// Only waits in one-second steps and changes nothing. For example, seconds 3.5 counts 3.5,
	/// 2.5, 1.5 and 0.5, then stops at -0.5 after four waits.
	/// </summary>
	IEnumerator UpdateCountdown(float seconds)
	{
		float time = seconds;
		while(time >= 0.0f)
		{
			yield return new WaitForSeconds(1.0f);
			time--;
		}
	}
	
	/// <summary>
	/// Picks the unit first. Other teams use the tile's UnitToDeploy. The player uses the HUD's
	/// current unit, stopping if none is chosen, or the GUI default when there is no HUD. BuildUnit
	/// then decides whether the build goes ahead.
	/// </summary>
	IEnumerator Build()
	{
		if(TeamID != GameManager.instance.PlayerID)
		{
			if(parentTile.UnitToDeploy == null) yield break;
			
			unit = parentTile.UnitToDeploy;
		}
		else if(GameManager.instance.gui != null)
		{
			if(GameManager.instance.gui.HUD != null)
			{
				if(GameManager.instance.gui.HUD.CurrentUnit == null)
				{
					Debug.Log(" no unit selected.. .prompt tutorial");
					yield break;
				}
				
				unit = GameManager.instance.gui.HUD.CurrentUnit.GetComponent<Unit>();
			}
			else
			{
				unit = GameManager.instance.gui.DefaultBuildUnit.GetComponent<Unit>();
			}
		}
		
		bool isPlayer = TeamID == GameManager.instance.PlayerID;
		if(GameManager.instance.buildManager.BuildUnit(this))
		{
		    // MISSILE_10 never builds. On a deployed base it deletes the base with a refund.
		    if (unit.PuchaseID == EPurchaseID.MISSILE_10)
		    {
				if(deployed)
				{
					if(Network.peerType == NetworkPeerType.Disconnected)
					{
						Delete(true);
					}
					else
					{
						networkView.RPC("Delete", RPCMode.All, true);
					}
				}
		    }
		    else
		    {
	            if (isPlayer)
				{
					GameManager.instance.Effects.ShowCost(transform, -unit.BuildCost);
					GameManager.instance.Sounds.PlaySound(ESoundEffect.BUILD_BASE, audio);
				}
	
				building = true;
				
				tileBorder.Hide(false);
				
				StartCooldownEffect(unit.BuildTime);
				buildingSprite.Hide(false);
				buildingSprite.PlayAnim(0);
				
				// Only player builds on non-essential tiles are reported to the team.
				if(isPlayer && !parentTile.EssentialBase)
					MyTeam.BaseDeployed();
				
				StartCoroutine(UpdateCountdown(unit.BuildTime));
				// NukeBase's StopAllCoroutines ends this wait, so a base destroyed mid-build never
				// reaches Deploy.
				yield return new WaitForSeconds(unit.BuildTime);
				
				if(Network.peerType == NetworkPeerType.Disconnected)
				{
					Deploy(false);
				}
				else
				{
					networkView.RPC("Deploy", RPCMode.All, false);
				}
		    }
		}
		else
		{
			if(isPlayer && GameManager.instance.buildManager.LastBuildStatus == BuildManager.EBuildStatus.INSUFFICIENT_FUNDS)
			{
				ShowWarningIcon();
				GameManager.instance.messageManager.PostMessage("No Funds (" + unit.BuildCost + ")", 2.0f, false);
			}
			// Clearing unit here means a refused build leaves nothing behind for Deploy or Repair.
			unit = null;
		}
	}
	
	/// <summary>
	/// Waits for the next level's upgrade time and then calls LevelUp. A refusal for any reason
	/// other than funds shows nothing.
	/// </summary>
	IEnumerator UpgradeBase()
	{
		if(GameManager.instance.buildManager.UpgradeBase(MyTeam, this))
		{
			building = true;
			
			float upgradeTime = unit.UpgradeTime(CurrentLevel + 1);
			StartCooldownEffect(upgradeTime);
			buildingSprite.Hide(false);
			buildingSprite.PlayAnim(0);
			
			StartCoroutine(UpdateCountdown(upgradeTime));
			yield return new WaitForSeconds(upgradeTime);
			LevelUp();
		}
		else if(GameManager.instance.buildManager.LastBuildStatus == BuildManager.EBuildStatus.INSUFFICIENT_FUNDS)
		{
			ShowWarningIcon();
			GameManager.instance.messageManager.PostMessage("NO FUNDS", 2.0f, false);
		}
	}
	
	public void LevelUp()
	{
		buildingSprite.StopAnim();
		buildingSprite.PlayAnim(1);
		
		building = false;
		
		CurrentLevel++;	
		
	}
	
	[RPC]
	public void Deploy(bool repairing)
	{
		if(!repairing)
		{
			DeployCount = unit.DeployCount;
		}
		if(DeployCount > 1 && TeamID == GameManager.instance.PlayerID)
		{
			DeployCountText.Hide(false);
			DeployCountText.Text = DeployCount.ToString();
		}
		else
		{
			DeployCountText.Hide(true);	
		}
		
		// The cooldown sound plays only on tiles without a preset UnitToDeploy.
		if(parentTile.UnitToDeploy == null)
			GameManager.instance.Sounds.PlaySound(ESoundEffect.COOLDOWN_FINISHED, audio);
		buildingSprite.StopAnim();
		buildingSprite.PlayAnim(1);
		parentTile.MakeEssential();
		building = false;
		// building must be cleared before Deployed is set so the base is never both building and
		// deployed. A repaired base was never undeployed, so it is counted only once.
		if(!deployed)
			Deployed = true;
		ToggleHighlight(deployed, deployed);
		if(TeamID == 0)
		{
			parentTile.animation.Play("TestJuice");
		}
		GameManager.instance.gui.ScoreBoard.ScorePoints(EScoringEvent.DEPLOYED_UNIT);
		
		if(unit.OneUnitPerBuild)
		{
			// SpawnUnit accepts this because deployed was set just above.
			SpawnUnit(transform.position, Vector3.zero, null);
			return;
		}
		
		// The launcher is created once. Its sphere trigger, with radius AutoLaunchRadius on the
		// "launcher" layer, lets AutoLauncher fire this base.
		if(unit.UseAutoLauncher && launcher == null)
		{
			launcher =  new GameObject("Launcher", typeof(AutoLauncher));
			launcher.transform.position = transform.position;
			launcher.transform.parent = transform.parent;
			AutoLauncher al = launcher.GetComponent<AutoLauncher>();
			al.Launcher = this;
			SphereCollider sph = launcher.AddComponent<SphereCollider>();
			sph.radius = unit.AutoLaunchRadius;
			sph.isTrigger = true;
			launcher.layer = LayerMask.NameToLayer("launcher");
			ToggleAutoLaunch();
		}
	}
	
	private void PlayLaunchFX(Transform projectile)
	{
		// The LaunchFX prefab's own position and rotation act as an offset from the projectile.
		launchSprite.transform.position = projectile.position + LaunchFX.transform.position;
		launchSprite.transform.rotation = projectile.rotation * LaunchFX.transform.rotation;
		launchSprite.Hide(false);
		launchSprite.PlayAnim(0);
		
		GameManager.instance.Sounds.PlaySound(ESoundEffect.BASE_LAUNCH, audio);
	}
	
	private void PlayExplodeFX()
	{
		explosionSprite.Hide(false);
		explosionSprite.PlayAnim(0);
		
		nukedSprite.Hide(false);
		nukedSprite.SetColor(Color.white);
		nukedSprite.PlayAnim(0);
		
		// Starts the show and hide loop for the repair hint.
		Invoke("ShowRepairText", 3.0f);
		
		StopCooldownEffect();
		
		GameManager.instance.Sounds.PlaySound(ESoundEffect.BASE_EXPLODE, audio);
		GameManager.instance.ShakeCamera();
	}
	
	/// <summary>
	/// Fires through SpawnUnit and spends one launch. For example, with DeployCount 2, the first
	/// launch shows "1" and the second reaches 0. That clears the tile's UnitToDeploy and deletes
	/// the base without a refund, while lastUnit keeps the unit for OverrideCooldown. The result is
	/// null when nothing fired or the spawned object has no Rocket.
	/// </summary>
	public Rocket SpawnRocket(Vector3 pos, Vector3 dir, TracedPath path)
	{
		Transform spawned = SpawnUnit(pos, dir, path);
		
		if(spawned != null)
		{
			Rocket r= spawned.GetComponent<Rocket>();
			if(r != null && path != null)
 				r.MoveOnPath(path.curvePointsWorld, path.segCount);
			
			if(DeployCount > 0)
			{
				DeployCount--;
				if(DeployCount == 0)
				{
					parentTile.UnitToDeploy = null;
					Delete(false);
					DeployCountText.Hide(true);
				}
				else
				{
					DeployCountText.Text = DeployCount.ToString();	
				}
			}
			
			return r;
		}
		
		return null;
	}
	
	public Transform SpawnUnit(Vector3 pos, Vector3 dir, TracedPath path)
	{
		// Firing is refused while the base is undeployed, cooling or nuked, so a refused call
		// starts no cooldown.
		if(!deployed || Cooling || nuked)
			return null;
		
		 Transform projectile = unit.Fire(this, pos, dir, path);
		
		if(Network.peerType == NetworkPeerType.Disconnected)
		{
			Cooldown(projectile);
		}
        else
        {
            networkView.RPC("Cooldown", RPCMode.All, pos);
        }
		
		return projectile;
	}
	
	public Rocket Launch()
	{
		return SpawnRocket(transform.position, Vector3.zero, null);
	}
	
	// A peer hears of a launch by its position alone (no Transform goes over the network); the
	// launch effect plays at this base.
	[RPC]
	void Cooldown(Vector3 position)
	{
		// The base's own transform stands where the projectile would.
		Cooldown(transform);
	}
	
	/// <summary>
	/// Units with a timed cooldown play the launch effect and start the timer. OneUnitPerBuild
	/// bases are marked cooling with no timer and stay so until ResetCooldown or OverrideCooldown.
	/// Either way the icon is then dimmed.
	/// </summary>
	public void Cooldown(Transform projectile)
	{
		if(unit != null && !unit.OneUnitPerBuild)
		{
			PlayLaunchFX(projectile);
			
			if(unit != null)
			{
				StartCoroutine(UpdateCountdown(unit.CoolDownTime(CurrentLevel)));
				StartCoroutine("StartCooldown", unit.CoolDownTime(CurrentLevel));
			}
		}
		else
		{
			Cooling = true;
		}
		ToggleHighlight(true, false);
			
	}
	
	public bool CanNuke(int missilesTeam, bool aoe)
	{
		// In debug builds with GodMode on, the player's own bases cannot be hit.
		if(Debug.isDebugBuild && GameManager.instance.GodMode && TeamID == GameManager.instance.PlayerID)
			return false;
		
		if(Cooling && unit != null && unit.OneUnitPerBuild)
		{
			return false;
		}
		
		// Area hits on bases not owned by the player ignore whose missile it was.
		if(aoe && TeamID != GameManager.instance.PlayerID)
		{
			return !Nuked;
		}
		
		bool enemy = (TeamID != missilesTeam);
		bool destroyable = false;
		
		if(parentTile != null)
		{
			 // An essential tile can be hit even while undeployed. Other tiles can be hit only
			 // once deployed.
			 destroyable = (parentTile.EssentialBase) ? true : Deployed; 
			 return enemy && !Nuked && destroyable; 
		}
		else
		{
			return enemy && !Nuked;
		}
	}
	
	public bool TryNuke()
	{
		if(Network.peerType != NetworkPeerType.Disconnected)
		{
			networkView.RPC("NukeBase", RPCMode.All);
		}
		else
		{
			NukeBase();
		}
        // Always true. Whether the base is really destroyed is decided in NukeBase, where an
        // active shield can absorb the hit.
        return true;
	}
	
    [RPC]
    private void NukeBase()
    {
        // Only the first hit counts. A shield hit uses up the whole call, so no score and no state
        // change follow.
        if (nuked)
        {
            return;
        }
		
		if(MyShield != null && MyShield.Active)
		{
			MyShield.Impacted();
			return;
		}
		
        // Destroying any base not owned by the player scores for the player and pays KillReward
        // into the player team's funds.
        if (TeamID != GameManager.instance.PlayerID)
        {
            GameManager.instance.gui.ScoreBoard.ScorePoints(EScoringEvent.KILLED_BASE);
            GameManager.instance.PlayerTeam.fundsManager.AddFunds(KillReward);
        }

        if (Network.peerType == NetworkPeerType.Disconnected)
        {
            MyTeam.BaseDestroyed();
        }
        else
        {
            MyTeam.networkView.RPC("BaseDestroyed", RPCMode.All);
        }

        if (specialBase != null)
        {
            specialBase.Nuked();
        }

        // Stops Build, Repair, StartCooldown and the countdowns before the flags change, so none
        // of them can finish on a destroyed base. Invoke timers are not affected.
        StopAllCoroutines();
        ToggleHighlight(true, true);
        PlayExplodeFX();
        nuked = true;
        Cooling = false;
        // A base destroyed while still building loses the unit it was building; a deployed base
        // (also one that was upgrading) keeps its unit so a repair can redeploy it.
        if (building)
        {
            building = false;
            if (!deployed)
                unit = null;
        }

        EnableNukedVisuals();
		
		// For the player's own bases, the repair tutorial check is scheduled with a 10.0 delay.
		if(TeamID == GameManager.instance.PlayerID)
			GameManager.instance.CheckRepairTutorial(10.0f);
    }
	
	private void EnableNukedVisuals()
	{
	    // Resets the scales of the tile and the icons to 1. It relies on the sprites that
	    // ToggleHighlight created in CreateBaseObjects.
	    parentTile.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        iconSprite1.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		HideIcon1(true);
        if (iconSprite2 != null)
        {
            iconSprite2.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            iconSprite2.SetColor(new Color(1.0f, 1.0f, 1.0f, 0.5f));
        }
        highlightSprite.SetColor(Color.red);
	}
	
	private void EnableNormalVisuals()
	{
		// With icons disabled, the colours are left alone.
		if(iconsDisabled)
			return;
		
        iconSprite1.SetColor(Color.white);
		
        if (iconSprite2 != null)
		{
            iconSprite2.SetColor(Color.white);
		}
		
        highlightSprite.SetColor(Color.white);
	}
	
	[RPC]
	public void Upgrade()
	{
		// Through this RPC a nuked base gets a paid repair instead of an upgrade.
		if(Nuked)
		{
			StartCoroutine(Repair(false));
		}
		else
		{
			Debug.Log("upgrading " + this.gameObject);
			StartCoroutine(UpgradeBase());
		}
	}
	
	public void QuickRepair()
	{
		// The quick path repairs at once and skips RepairBase, so no cost is charged.
		if(Nuked)
		{
			StartCoroutine( Repair(true));
		}
	}
	
	public void LongRepair()
	{
		if(Nuked)
		{
			StartCoroutine( Repair(false));
		}
	}
	
	private void ActualRepair()
	{
        buildingSprite.Hide(false);
        buildingSprite.PlayAnim(1);
		// A zero-length fade sets the grey straight away, just before the sprite is hidden below.
		FadeSprite.Do(nukedSprite, EZAnimation.ANIM_MODE.To, new Color(0.5f, 0.5f, 0.5f, 1.0f), new EZAnimation.Interpolator(EZAnimation.linear), 0, 0f, null, null);
		
		if(Network.peerType == NetworkPeerType.Disconnected)
		{
			MyTeam.BaseRepaired();
		}
        else
        {
            MyTeam.networkView.RPC("BaseRepaired", RPCMode.All);
        }
		
		Cooling = false;
		nuked = false;
		nukedSprite.StopAnim();
		nukedSprite.Hide(true);
        EnableNormalVisuals();
		
		// A kept unit redeploys with its remaining launches. With no unit, the base goes back to
		// the empty, unhighlighted tile.
		if(unit != null)
		{
			Deploy(true);
		}
		else
		{
			building = false;
			ToggleHighlight(false, false);
		}
		
		if(RepairedBaseEvent != null)
			RepairedBaseEvent(this);
	}
	
	private void CancelRepairText()
	{
		// Stops both halves of the hint loop so it cannot show again once a repair is under way.
		CancelInvoke("ShowRepairText");
		CancelInvoke("HideRepairText");
		RepairText.Hide(true);
	}
	
	IEnumerator Repair(bool quick)
    {
		// Does nothing on an intact base. Setting building during the wait blocks taps and supply
		// triggers until ActualRepair runs.
		if(!nuked)
			yield break;
		
		if(quick)
		{
			CancelRepairText();
			ActualRepair();
			yield break;
		}
		
		// Other teams repair for free after RepairTime. The player's repair waits the same time
		// but must first be paid through RepairBase.
		if(TeamID != GameManager.instance.PlayerID)
		{
			building = true;
			StartCoroutine(UpdateCountdown(RepairTime));
			
			StartCooldownEffect(RepairTime);
			// Fades the nuked sprite to transparent blue across the whole repair.
			FadeSprite.Do(nukedSprite, EZAnimation.ANIM_MODE.To, new Color(0.0f, 0.0f, 1.0f, 0.0f), new EZAnimation.Interpolator(EZAnimation.linear), RepairTime, 0.0f, null, null);
			
			yield return new WaitForSeconds(RepairTime);
			ActualRepair();
		}
		else 
		{
			bool repaired = GameManager.instance.buildManager.RepairBase(this);
			
			if(repaired)
			{
				GameManager.instance.Effects.ShowCost(transform, (int)-RepairCost);
				GameManager.instance.Sounds.PlaySound(ESoundEffect.REPAIR_BASE, audio);
					
				CancelRepairText();
				building = true;
				StartCoroutine(UpdateCountdown(RepairTime));
				
				StartCooldownEffect(RepairTime);
				FadeSprite.Do(nukedSprite, EZAnimation.ANIM_MODE.To, new Color(0.0f, 0.0f, 1.0f, 0.0f), new EZAnimation.Interpolator(EZAnimation.linear), RepairTime, 0.0f, null, null);
				
				yield return new WaitForSeconds(RepairTime);
				ActualRepair();
			}
			else
			{
				ShowWarningIcon();
				
				if(GameManager.instance.buildManager.LastBuildStatus == BuildManager.EBuildStatus.INSUFFICIENT_FUNDS)
					GameManager.instance.messageManager.PostMessage("No Funds (" + RepairCost + ")", 2.0f, false);
			}
		}
    }
	
	[RPC]
	public void Delete(bool refund)
	{
		// Does nothing on a nuked base or one without a unit. The unit is kept in lastUnit so
		// Depleted and OverrideCooldown can still see it.
		if(nuked || unit == null)
			return;
		
		lastUnit = unit;
		
		if(refund)
		{
			// The refund shown is half the unit's BuildCost.
			GameManager.instance.Effects.ShowCost(transform, (unit.BuildCost/2));
			GameManager.instance.buildManager.DeleteBase(this);
		}
		
		StopCooldownEffect();
		// This lowers the team's DeployedCount by one.
		Deployed = false;
		building = false;
		Cooling = false;
		nuked = false;
		
		nukedSprite.StopAnim();
		nukedSprite.Hide(true);
		
		RepairText.Hide(true);
		
		iconSprite1.SetColor(Color.white);
		
		highlightSprite.SetColor(Color.white);
		
		// iconSprite2 (absent when the tile disables icons) is dropped so the next unit builds its own icon.
		if(iconSprite2 != null)
			iconSprite2.gameObject.SetActiveRecursively(false); 
		iconSprite2 = null;
		unit = null;
		// With unit now null, this hides the highlight and both icons.
		ToggleHighlight(false, false);
	}
	
	/// <summary>
	/// True when no level data exists past the next level. For example, with 3 entries and
	/// CurrentLevel 2, 3 &gt;= 3 gives true. It needs a unit.
	/// </summary>
	public bool AtMaxLevel()
	{
		return CurrentLevel + 1 >= unit.LevelDataList.Count;
	}
}
