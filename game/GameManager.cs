/*
 * Runs a single level. Awake makes sure a GUIManager exists and publishes this object through the
 * static instance. Start gathers the effects, sound and combo managers and launches LoadMission,
 * which waits for loading to finish, fills teams from the scene's Team objects and, in DEFENSE
 * mode, starts the game. ActualStartGame picks the current mission, finds the phase, supply and
 * tutorial managers, waits for WaitUntilLoaded objects and broadcasts StartGame before setting
 * gameStarted. Mission status and unit counts then drive the EndGame overloads, after which Update
 * stops checking.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Awake reads MyLineManager with GetComponent, and this attribute keeps that component on the same
/// object.
/// </summary>
[RequireComponent(typeof(MyLineManager))]
public class GameManager : MonoBehaviour 
{
	public Transform guiPrefab;
	
	/// <summary>
	/// If left null, Awake instantiates guiPrefab and takes its GUIManager. Start looks up Effects
	/// and Sounds on this GUI's object.
	/// </summary>
	public GUIManager gui = null;
	

	
	private GameObject backgroundCamera;
	/// <summary>
	/// Captured in Start. Every shake ends by putting the background camera back at this position.
	/// </summary>
	private Vector3 savedBGCameraPos = Vector3.zero;

	// player info
	public int RepairUsed = 0;
	
	public MessageManager messageManager  = null;
	public BuildManager buildManager      = null;
	public EffectsManager Effects         = null;
	public SoundManager Sounds            = null;
	public ComboManager ComboManager      = null;
	[HideInInspector]
	public TimeManager TimeStuff          = null;
	public Tutorial Tutorials             = null;
	public UnitManager unitManager        = null;
	
	public EGameMode GameMode;
	public bool TappedRocket     = false;
	public bool BuiltBase        = false;
	
	[HideInInspector]
	public bool TutorialAvailable = true;
	
	public Team[] teams;


	private bool  gameEnded   = false;
	private bool  gameStarted = false;
	
	/// <summary>
	/// Defaults to 0 for the player and 1 for the enemy. A networked start makes the server 0 and
	/// the client 1, and the enemy is always the other index.
	/// </summary>
	private Int32 playerID = 0;
	private Int32 enemyID  = 1;
	
	private MyLineManager lineManager = null;
	private PhaseManager  phaseManager = null;
	private SupplyManager supplyManager = null;
	
	public bool NukeUsed = false;
	
	public static GameManager instance = null;
	
	public Team PlayerTeam
	{
		get { return teams[playerID]; }
	}
	
	public Team EnemyTeam
	{
		// Returns null when teams has a single entry, so a one-sided level has no enemy team.
		get { return (teams.Length > 1) ? teams[enemyID] : null; }
	}
	
	public bool GameEnded
	{
		get
		{
			// gameEnded only counts once the game has started.
			return gameStarted && gameEnded;
		}
	}
	
	// network stuff
	
	public Int32 PlayerID
	{
		get { return playerID; }
	}
	
	public Int32 EnemyID
	{
		get { return enemyID; }
	}
	
	public Boolean GameStarted
	{
		get { return gameStarted; }
	}
	
	// line manager
	public MyLineManager LineManager
	{
		get { return lineManager; }
	}
	
	public PhaseManager PhaseManager
	{
		get { return phaseManager; }
	}
	
	public SupplyManager SupplyManager
	{
		get { return supplyManager; }
	}
	
	/// <summary>
	/// Awake reallocates this array, and ActualStartGame copies index 0 into TappedRocket.
	/// </summary>
	public bool[] TapUsed = new bool[14];

	void Awake()
	{
		// An assigned GUI is kept as is. Otherwise the prefab must exist and carry a GUIManager;
		// on either failure Awake returns early, leaving instance and lineManager unset.
		if (gui == null)
		{
			if (guiPrefab == null)
			{
				Debug.LogError("MISSING GUI OBJECT or PREFAB");
				return;
			}
			
			Transform guiTrans = Instantiate(guiPrefab) as Transform;
			gui = guiTrans.gameObject.GetComponent<GUIManager>();
			if (gui == null)
			{
				Debug.LogError("MISSING GUI OBJECT and PREFAB BROKEN");
				return;
			}
		}
		
		TapUsed = new bool[14];
		// Set in Awake so other components can reach this manager through the static field from
		// their Start.
		instance = this;
		
		lineManager = GetComponent<MyLineManager>();

		CoreGame.CheckResolution();
	}

	void Start () 
	{
		// Created at runtime. EndGame and NextMission reach it through instance.
		TimeStuff = gameObject.AddComponent<TimeManager>();
		
		if (Effects == null)
		{
			Effects = gui.gameObject.GetComponent<EffectsManager>();
			if (Effects == null)
				Debug.LogError("MISSING Effects OBJECT");
		}
		
		if (Sounds == null)
		{
			Sounds = gui.gameObject.GetComponent<SoundManager>();
			if (Sounds == null)
				Debug.LogError("MISSING Sounds OBJECT");
		}
		
		if (ComboManager == null)
		{
			ComboManager = (ComboManager) FindObjectOfType(typeof(ComboManager));
			if (ComboManager == null)
			{
				Debug.LogError("MISSING ComboManager OBJECT");
			}
		}
		
		backgroundCamera = GameObject.Find("BackgroundCamera");
		if (backgroundCamera == null) Debug.LogWarning("didnt find the BG camera object");
		else savedBGCameraPos = backgroundCamera.transform.position;
		
		// Master volume is 0 when audio is off and 0.5 otherwise.
		if (!CoreGame.Instance.GameData.PlayAudio)
		{
			AudioListener.volume = 0;
		}
		else
		{
			AudioListener.volume = 0.5f;
		}
		
		// In DEFENSE mode, DefaultMission is loaded when LoadMission reports failure. Other modes
		// only switch off the loading fade on the first UI camera.
		if (GameMode == EGameMode.DEFENSE)
		{
			if (!CoreGame.Instance.LevelManager.LoadMission())
			{
				CoreGame.Instance.LevelManager.LoadDefaultMission(DefaultMission);
			}
			
			StartCoroutine(LoadMission());
		}
		else
		{
			print("fading in");
			StartCoroutine(LoadMission());
			FadeInOut loadFade = UIManager.instance.uiCameras[0].camera.GetComponent<FadeInOut>();
			loadFade.enabled = false;
		}
	}
	
	void OnGUI()
	{
	}
	
	private List<Mission> missions = new List<Mission>();
	
	Missile lastRocket = null;
	
	// who wants the last rocket, so effects can be summoned
	public Missile LastRocket
	{
		get { return lastRocket; }
		set
		{
			lastRocket = value;
		}
	}
	
	public void CheckLastRocket(Missile r)
	{
		if (r == lastRocket)
			lastRocket = null;
	}
	
	public void ClearLastRocket()
	{
		lastRocket = null;
	}
	
	public void ShakeCamera()
	{
		if (backgroundCamera != null)
		{
			StopShake();
			
			float time = 1.0f;
			iTween.ShakePosition(backgroundCamera, new Vector3(3f, 3f, 0.0f), time);
			// Example: a 1 s shake resets the camera at 1.1 s, just after the shake finishes.
			Invoke("ResetBGCameraPos", time + 0.1f);
		}
	}
	
	public void ShakeCameraBig()
	{
		if (backgroundCamera != null)
		{
			StopShake();
			
			float time = 3.0f;
			iTween.ShakePosition(backgroundCamera, new Vector3(5f, 5f, 1.0f), time);
			Invoke("ResetBGCameraPos", time + 0.1f);
		}
	}
	
	public void StopShake()
	{
		if (backgroundCamera != null)
		{
			// Cancelling the pending reset before restoring means a shake cut short by a new one
			// cannot snap the camera back in the middle of the new shake.
			iTween.Stop(backgroundCamera);
			CancelInvoke("ResetBGCameraPos");
			ResetBGCameraPos();
		}
	}
	
	private void ResetBGCameraPos()
	{
		backgroundCamera.transform.position = savedBGCameraPos;
	}
	
	IEnumerator LoadMission()
	{	
		// Waits at least one frame, then until level loading finishes, so the scene's Team objects
		// exist before the lookup.
		yield return new WaitForEndOfFrame();
		
		while (Application.isLoadingLevel)
		{
			yield return new WaitForEndOfFrame();
		}
		
		// start the game
		Team[] sceneTeams = (Team[]) FindObjectsOfType(typeof(Team));
		foreach (Team t in sceneTeams)
		{
			// Each Team goes to the index given by its TeamId, so teams must already be long
			// enough for the largest id. Ids absent from the scene leave null slots, which the
			// local GetBases loop skips.
			teams[t.TeamId] = t;
		}
		
		if (GameMode == EGameMode.DEFENSE)
		{
			yield return new WaitForEndOfFrame();
			StartGame(false);
		}
		else
		{
			gui.OverlayActive(false);
		}
	}
	
	public int DefaultMission = 0;
	// the dialogue node (dialogues.xml) of the mission LevelManager is about to play
	public string CurrentScore { get { return "dialogue" + CoreGame.Instance.LevelManager.CurrentLevelMission.DialogueIndex; } }
	
	public void CheckRepairTutorial(float time)
	{
		// After time seconds, CheckRepairUsed shows the repair slides only if repair has been used
		// fewer than 3 times, the game has not ended and a Tutorial exists.
		if (RepairUsed < 3)
		{
			instance.Invoke("CheckRepairUsed", time);
		}
	}
	
	void CheckRepairUsed()
	{
		if (RepairUsed < 3 && GameEnded == false && Tutorials != null)
		{
			Tutorials.ShowRepairSlides();
		}
	}
	
	public void ExitLevel()
	{
		Debug.Log("Exiting to menu...");
		
		CoreGame.Instance.LevelManager.CompletedLevel();
	}
	
	void Update()
	{
		if (Debug.isDebugBuild && Input.GetKeyUp(KeyCode.G)) 
		{
			GodMode = !GodMode;
			Debug.Log("GOD MODE = " + GodMode);
		}
		if (GameEnded)
		{
			return;
		}
		
		// In DEFENSE mode the player wins once the unit count reaches zero while at least one
		// player base is still active. EndGame(1) treats team 1 as the loser.
		if (GameMode == EGameMode.DEFENSE && gameStarted && UnitCount <= 0 && PlayerTeam.ActiveBaseCount > 0)
		{
			if(currentMission != null) currentMission.Status = EMissionStatus.SUCCESS;
			EndGame(1);
		}
	}
	
	Mission currentMission = null;
	
	public void StartGame(bool networked)
	{
		StartCoroutine(ActualStartGame(networked));
	}
	
	IEnumerator ActualStartGame(Boolean networked)
	{
		// Rejects a restart once gameStarted is set, which only happens at the end of this
		// coroutine.
		if (gameStarted)
		{
			Debug.LogError("StartGame(): GAME ALREADY STARTED!!");
			yield break;
		}
		
		System.GC.Collect();
		
		// connected
		if (networked)
		{
			Debug.Log("startgame networked server = " + Network.isServer + " client = " + Network.isClient);
			if (Network.isServer)
			{
				playerID = 0;
			}
			else
			{
				playerID = 1;
			}
			// (playerID + 1) % 2 gives 1 on the server and 0 on the client.
			enemyID = (playerID + 1) % 2;
		}
		
		// mission stuff
		Barrier.ResetEvent();
		Boolean showHUD = false;
		Mission firstMission = null;
		// Any mission with ShowProgressBar turns on ShowProgress. The mission marked First becomes
		// current, and a second First is logged and ignored. If none is marked, the first added
		// mission is used. With no missions, currentMission stays null and no unit HUD is shown.
		foreach (Mission m in missions)
		{
			if (m.ShowProgressBar)
			{
				showProgress = true;
			}
			if (m.First)
			{
				if (firstMission != null)
					Debug.LogError("MORE THAN ONE MISSION MARKED AS 'FIRST'");
				else
					firstMission = m;
			}
		}
		if (missions.Count > 0)
		{
			if (firstMission == null)
				currentMission = missions[0];
			else
				currentMission = firstMission;
			showHUD = currentMission.ShowUnitHUD;
		}
		if (showHUD)
		{
			gui.InitUnitHUD(currentMission.SelectedUnit);
		}
		
		phaseManager = (PhaseManager) FindObjectOfType(typeof(PhaseManager));
		supplyManager = (SupplyManager) FindObjectOfType(typeof(SupplyManager));
		Tutorials = (Tutorial) FindObjectOfType(typeof(Tutorial));
		instance.TappedRocket = TapUsed[0];
		// any object that wants to know the game started and is off-script can use this
		yield return StartCoroutine(WaitForLoadingObject());
		// The StartGame message goes out only after all loading objects report loaded and the
		// fade-in has begun. Objects without a StartGame method are skipped.
		foreach (GameObject go in (GameObject[]) FindObjectsOfType(typeof(GameObject)))
		{
			if (go != gameObject)
				go.SendMessage("StartGame", SendMessageOptions.DontRequireReceiver);
		}
		
		// get bases
		if (networked)
		{
			// A networked game collects bases only for the local player's team. A local game
			// collects them for every team present.
			PlayerTeam.GetBases(true);
		}
		else
		{
			foreach(Team t in teams)
			{
				if (t != null) t.GetBases(false);
				else Debug.Log("null team.. ");
			}
		}
		
		// Set only after bases are gathered, so the DEFENSE win check in Update stays off during
		// setup.
		gameStarted = true;
		CoreGame.Instance.EnableScreenAutoRotation();
		
		layouts = (LayoutManager) FindObjectOfType(typeof(LayoutManager));
		if (layouts != null) layouts.Init();
	}
	
	IEnumerator WaitForLoadingObject()
	{
		// Each object is polled once per frame until it reports loaded. Because the objects are
		// checked in turn, the wait lasts until the slowest one is done.
		WaitUntilLoaded[] loadingObjects = (WaitUntilLoaded[]) FindSceneObjectsOfType(typeof(WaitUntilLoaded));
		
		if (loadingObjects.Length > 0)
		{
			Debug.Log("WAITING TO LOAD " + loadingObjects.Length + " OBJECTS!!!!!!!!!");
			foreach (WaitUntilLoaded obj in loadingObjects)
			{
				// wait for all the objects to call <loaded>
				while (!obj.loaded)
				{
					yield return new WaitForEndOfFrame();
				}
			}
		}
		
		FadeInOut fade = UIManager.instance.uiCameras[0].camera.GetComponent<FadeInOut>();
		fade.fading = true;
		fade.FadeIn();
	}
	
	
	IEnumerator WaitThenPause(float time)
	{
		// Waits until the game-over transition finishes, plus TransitionTime more seconds. It then
		// enables game-over touches, clears ticker messages and disables the global touch manager.
		while(!gui.GameOverObject.FinishedTransition)
			yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(gui.GameOverObject.TransitionTime);
		gui.GameOverObject.EnableTouches();
		gui.TickerTape.RemoveAllMessages();
		TouchManager.Instance.Disabled = true;
	}
	
	public void EndGame(Team winner, Mission mission)
	{
		// A null mission falls back to the current one. The time scale is reset to 1 first so the
		// game never stays paused, and the in-game info panel is skipped in survival mode.
		if (mission == null)
			mission = currentMission;
		
		// makes sure not paused when leaving
		instance.TimeStuff.SelectTimeScale(1.0f);
		
		if (!phaseManager.SurvivalMode)
			gui.Info.ShowInGame(true, null, mission);
		
		// From here GameEnded is true, which stops the checks in Update and the repair tutorial
		// prompts.
		gameEnded = true;
		gui.EndGame();
		StartCoroutine(gui.GameOverObject.GameEnded(winner));
		
		StartCoroutine(WaitThenPause(gui.GameOverObject.TransitionTime));
	}
	
	public void EndGame(int loser)
	{
		// Only a loss by the local player marks the current mission FAILED.
		if (loser == PlayerID && currentMission != null)
		{
			currentMission.Status = EMissionStatus.FAILED;
		}
		
		// Example: loser 0 gives winner 1, and loser 1 gives winner 0. With a one-team array,
		// winner index 1 is out of range and becomes null.
		int winner = (loser + 1) % 2;
		
		Debug.Log("end game int:");
		EndGame(winner < teams.Length ? teams[winner] : null, null);
	}
	
	[HideInInspector]
	public int UnitCount = 0;
	
	public void UnitDestroyed(Rocket rocket)
	{
		// Only enemy units count down, and only in DEFENSE mode.
		if (GameMode == EGameMode.DEFENSE && rocket.TeamID != playerID)
		{
			UnitCount--;
		}
	}
	
	bool showProgress = false;
	public bool ShowProgress
	{
		get { return showProgress; }
	}
	
	public Mission CurrentMission
	{
		get { return currentMission; }
		
	}
	
	public void AddMission(Mission m)
	{
		missions.Add(m);
	}
	
	public void CheckGameEnded()
	{
		// The first FAILED mission ends the game at once with no winner, reporting that mission.
		// If every mission is SUCCESS, the player team wins; otherwise nothing happens. With no
		// missions registered, this never ends the game.
		if (missions.Count > 0)
		{
			Boolean won = true;
			for (int i = 0; i < missions.Count; i++)
			{
				Mission m = missions[i];
				if (m.Status == EMissionStatus.FAILED)
				{
					EndGame(null, m);
					return;
				}
				else if (m.Status != EMissionStatus.SUCCESS)
				{
					won = false;
				}
			}
			
			if (won)
			{
				EndGame(PlayerTeam, null);
			}
		}
	}
	
	public PackedSprite AddSpriteFromPrefab(PackedSprite prefab, Transform parent, bool network = false)
	{
		// Prefabs that have a pool in unitManager.SpritePools reuse pool.NextFree instead of being
		// instantiated. With a parent, the prefab's position is an offset from the parent, and the
		// sprite takes the parent's rotation and is reparented. Without one, the prefab's own
		// position and rotation are used.
		if (prefab == null)
			return null;
		
		PackedSprite sprite = null;
		
		// if the parent is not null
		if (parent != null)
		{
			// if the object is not in the prefab, just do default
			if (!instance.unitManager.SpritePools.ContainsKey(prefab))
				sprite = Instantiate(prefab, parent.position + prefab.transform.position, parent.rotation) as PackedSprite;
			else
			{
				var pool = instance.unitManager.SpritePools[prefab];
				sprite = pool.NextFree;
				sprite.transform.position = parent.position + prefab.transform.position;
				sprite.transform.rotation = parent.rotation;
			}
			
			// for all objects, set parent
			sprite.transform.parent = parent;
		}
		else
		{
			// if the object is not in the prefab, just do default
			if (!instance.unitManager.SpritePools.ContainsKey(prefab))
				sprite = Instantiate(prefab, prefab.transform.position, prefab.transform.rotation) as PackedSprite;
			else
			{
				var pool = instance.unitManager.SpritePools[prefab];
				sprite = pool.NextFree;
				sprite.transform.position = prefab.transform.position;
				sprite.transform.rotation = prefab.transform.rotation;
			}
			
		}
		
		// A null result is logged and still returned to the caller.
		if (sprite == null)
		{
			Debug.LogError("Unable to instatiate object " + prefab.name);
		}
		
		return sprite;
	}
	
	public void NextMission(Mission nextMission)
	{
		Debug.Log("NEXT MISSION");
		
		// Time resumes first, then the info panel shows the change from the old mission to
		// nextMission. A HUD is created with -1 only if none exists yet and the new mission asks
		// for one.
		instance.TimeStuff.ResumeGame();
		gui.Info.ShowInGame(true, nextMission, currentMission);
		currentMission = nextMission;
		
		if (gui.HUD == null && currentMission.ShowUnitHUD)
			gui.InitUnitHUD(-1);
		
		currentMission.StartMission();
	}
	
	public Boolean GodMode = false;
	public CameraController cameraControl;
	public LayoutManager layouts;
	
	public SupplyPlane ActiveSupplyPlane
	{
		get { return supplyManager.ActivePlane; }
	}
	
	float lastRocketBoostWindow = 5.0f;
	float supplyCheckInterval = 3.0f;
	float baseLockDistance = 100.0f;
	void FocusTargetSupplyPlane()
	{
		// Sends every enemy missile that has no purchase id, can focus and is more than
		// baseLockDistance (100) from the player team's position after the active supply plane.
		// Missiles nearer the base keep their targets.
		if (ActiveSupplyPlane != null)
		{
			// update all rockets:
			Missile[] rockets = (Missile[]) FindObjectsOfType(typeof(Missile));
			foreach (Missile rocket in rockets)
			{
				if (rocket.TeamID != PlayerID && rocket.PuchaseID == EPurchaseID.NONE)
				{
					if (rocket.CanFocus)
					{
						Single distFromBase = (PlayerTeam.transform.position - rocket.transform.position).magnitude;
						if (distFromBase > baseLockDistance) // rocket not near base
						{
							rocket.SeekTarget(ActiveSupplyPlane.transform);
						}
					}
				}
			}
		}
	}
	
	public void SupplyPlaneSpawned(SupplyPlane s)
	{
		// Planes of other teams are ignored. A player plane starts the retargeting at once and
		// repeats it every 3 s, and a null plane cancels it.
		if (s != null && s.TeamID != PlayerID) // lets only do this for all the players base
			return;
		
		if (s != null)
		{
			// keep updating them forever
			InvokeRepeating("FocusTargetSupplyPlane", 0, supplyCheckInterval);
		}
		else
		{
			CancelInvoke("FocusTargetSupplyPlane");
		}
	}
}
