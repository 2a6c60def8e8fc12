/*
 * Root of the in-level GUI prefab that GameManager.Awake instantiates from guiPrefab. The prefab
 * must hold, on its root: GUIManager, EffectsManager and SoundManager (GameManager.Start takes
 * both from here). Below it, set into the fields of the same name:
 *   Info (InfoBar), Player1 (Player1HUD), Player2 (Player2HUD), GameOverObject (GameOverScreen),
 *   PauseMenu (PauseMenu, with the PauseButton near it), TickerTape (Ticker), MessageBar
 *   (MessageBar), MissionsInfo (MissionBar), MissionUpdate (MissionUpdate), LifeBar (LifeBar),
 *   Items (ItemManager and its SpecialButtons), HUDObject (UnitHUD holding the UnitButtons),
 *   TimerBox (TimerBox), ScoreBoard (ScoreBoard), SM (SpriteManager for managed sprites) and
 *   ScreenOverlay (a full-screen PackedSprite).
 * Prefabs and assets: DefaultBuildUnit (a Unit, built by tapping a base when no unit HUD is up),
 * HelpArrowPrefab (HelperArrow), CoinsPrefab (PackedSprite).
 * Awake hides the parts that are shown only on demand: the timer box, unit HUD, life bar and game
 * over screen. The overlay is left as the prefab has it: it may cover the screen while the level
 * loads, as LoadMission and the InfoBar turn it off.
 */
using UnityEngine;

public class GUIManager : MonoBehaviour
{
	public InfoBar Info;
	public Player1HUD Player1;
	public Player2HUD Player2;
	public GameOverScreen GameOverObject;
	public PauseMenu PauseMenu;
	public Ticker TickerTape;
	public MessageBar MessageBar;
	public MissionBar MissionsInfo;
	public MissionUpdate MissionUpdate;
	public LifeBar LifeBar;
	public ItemManager Items;
	public UnitHUD HUDObject;
	public TimerBox TimerBox;
	public ScoreBoard ScoreBoard;
	public SpriteManager SM;
	public PackedSprite ScreenOverlay;
	
	public Transform DefaultBuildUnit;
	public HelperArrow HelpArrowPrefab;
	public PackedSprite CoinsPrefab;
	public Vector3 CoinsMove = new Vector3(0, 5, 0);
	public float CoinsTime = 1.0f;
	
	/// <summary>
	/// Stays null until InitUnitHUD shows the unit buttons, so callers can tell whether the
	/// mission uses them.
	/// </summary>
	[HideInInspector]
	public UnitHUD HUD = null;
	
	void Awake()
	{
		TimerBox.gameObject.SetActiveRecursively(false);
		HUDObject.gameObject.SetActiveRecursively(false);
		LifeBar.gameObject.SetActiveRecursively(false);
		GameOverObject.gameObject.SetActiveRecursively(false);
	}
	
	void Start()
	{
		Player1.InitGameMode(GameManager.instance.GameMode);
		Player2.InitGameMode(GameManager.instance.GameMode);
	}
	
	/// <summary>
	/// Shows the unit buttons with the unit of that index in the unit manager selected; -1 selects
	/// none.
	/// </summary>
	public void InitUnitHUD(int selected)
	{
		HUD = HUDObject;
		HUD.gameObject.SetActiveRecursively(true);
		HUD.Select(GameManager.instance.unitManager.GetUnit(selected));
	}
	
	public void EndGame()
	{
		// The timer stops here so the game over screen reports the time at the end.
		TimerBox.Stop();
		if (HUD != null)
		{
			HUD.DeselectAll();
			HUD.gameObject.SetActiveRecursively(false);
		}
	}
	
	public void SetScreenColour(Color c)
	{
		ScreenOverlay.SetColor(c);
	}
	
	public void OverlayActive(bool value)
	{
		ScreenOverlay.gameObject.SetActiveRecursively(value);
	}
	
	/// <summary>
	/// Counts down from seconds.
	/// </summary>
	public void ShowTimerBox(int seconds)
	{
		TimerBox.gameObject.SetActiveRecursively(true);
		TimerBox.StartTimer(seconds);
	}
	
	/// <summary>
	/// Counts up from zero, for the survival time; a counter already running goes on.
	/// </summary>
	public void ShowCounterBox()
	{
		TimerBox.gameObject.SetActiveRecursively(true);
		TimerBox.StartCounter();
	}
	
	/// <summary>
	/// The caller sets the arrow's offset and target.
	/// </summary>
	public HelperArrow SpawnHelpArrow()
	{
		return (HelperArrow)Instantiate(HelpArrowPrefab);
	}
	
	/// <summary>
	/// Coins at t that float up and fade when funds are gained, or drop when they are lost.
	/// </summary>
	public void SpawnCoins(Transform t, bool gained)
	{
		PackedSprite coins = (PackedSprite)Instantiate(CoinsPrefab, t.position, Quaternion.identity);
		Vector3 dest = t.position + (gained ? CoinsMove : -CoinsMove);
		AnimatePosition.Do(coins.gameObject, EZAnimation.ANIM_MODE.To, dest, EZAnimation.linear, CoinsTime, 0, null, null);
		FadeSprite.Do(coins, EZAnimation.ANIM_MODE.To, Color.clear, EZAnimation.linear, CoinsTime, 0, null, null);
		Destroy(coins.gameObject, CoinsTime);
	}
}
