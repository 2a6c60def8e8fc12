/*
 * Keeps one controller alive across scenes that owns the save data, credits and purchases. Awake
 * makes it survive scene loads and loads the save: the stored "version" key is compared with
 * SAVEGAME_VERSION, and any mismatch wipes the prefs to a fresh save. LevelManager then shares the
 * level data held by GameData. Credit changes, purchases and restarting resets write through
 * SaveGame, which also runs when the app quits, pauses or loses focus. Scene objects such as the
 * credits text, audio button and level list are found by type when needed, so each use checks for
 * null.
 */
using System.Collections;
using UnityEngine;

public class CoreGame : MonoBehaviour 
{
    private static CoreGame s_instance = null;
    public static CoreGame Instance
    {
        get
        {
            // Reuses a CoreGame already in the scene. A new one is built only when none exists,
            // and its Awake then loads the save.
            if (s_instance == null)
                s_instance = (CoreGame)FindObjectOfType(typeof(CoreGame));
            if (s_instance == null)
            {
                GameObject obj = new GameObject("CoreGame");
                s_instance = obj.AddComponent<CoreGame>();
				Debug.Log("Could not locate a CoreGame object.\n CoreGame was Generated Automatically.");
            }
            return s_instance;
        }
    }

    public Store store;
    public AudioButton audioButton;

    [HideInInspector]
    public SaveGameData GameData;

    private int sscount = 0;
	private CreditsText creditsTextObject;


	// A new save that this major version can be used with will have this version number
	private const int	SAVEGAME_VERSION = 33;

    public LevelManager LevelManager = new LevelManager();

    public const float AUDIO_VOLUME = 0.5f;
    public const float MUSIC_VOLUME = 0.2f;

    void Awake()
    {
		Debug.Log("Created CoreGame");
        DontDestroyOnLoad(gameObject);
		
		Application.targetFrameRate = 60;
		
		gameObject.AddComponent(typeof(SocialConduit));
        
		Debug.Log( "Data path = " + Application.persistentDataPath + "/PlayerPrefs.txt" );
		
		// Save is loaded here because if we return to company_splash level at any time later they won't load again
		LoadGame();
	}

    IEnumerator Start()
    {

        // temporary hack to allow to run any scene.
        if (s_instance == null)
        {
		    AsyncOperation async = Application.LoadLevelAsync("company_splash");
            yield return async;
        }
	
		// Runs after Awake has loaded GameData, so the credits label shows the saved value.
		UpdateCreditsText();
	}
	
	void Update(){
		
		// On Android the back button arrives as Escape. Quitting still triggers OnApplicationQuit,
		// which saves.
		if(Input.GetKeyDown(KeyCode.Escape))
        {
			Application.Quit();
		}			
	}

	void LoadGame()
	{
		// A missing key gives -1, which never matches SAVEGAME_VERSION, so a first run always
		// takes the Reset path.
		int savedVersion = ( PreviewLabs.PlayerPrefs.HasKey ("version") )?
			PreviewLabs.PlayerPrefs.GetInt("version")                     :
				-1;
		// Make sure the savegame has nice information we can use
		if ( savedVersion == SAVEGAME_VERSION )
		{
			GameData = SaveGameData.LoadFromFile();
		}
		else
		{
			// Clean version of data.
			Reset( false );
		}
		
		// setup any references
		LevelManager.Data = GameData.LevelData;
	}

    public void SaveGame()
    {
        if (GameData != null)
        {
            // PlayerPrefs are flushed to disk only when TrySave succeeds, and a null GameData is
            // skipped.
            if (GameData.TrySave())
            {
                PreviewLabs.PlayerPrefs.Flush();
            }
		}
    }

	void OnApplicationQuit()
	{
		SaveGame();
	}
    
	void OnApplicationFocus( bool focus )
	{
		if ( !focus ) 
		{
            SaveGame();
		}
	}

	void OnApplicationPause() 
	{
        SaveGame();
	}

    public static void CheckResolution()
    {
        float aspectRatio = Camera.main.aspect;

        // 640x960 in playable area.
        if (aspectRatio < 1.0f)
        {
            float newCameraSize = 110f / aspectRatio;
            Debug.Log("setting camera sizes to= " + newCameraSize);

            Camera[] cameras = (Camera[])FindObjectsOfType(typeof(Camera));
            float perspectiveZ = -newCameraSize + 1f;
            foreach (Camera cam in cameras)
            {
                if (cam.name.Equals("VectorCam"))//SPECIAL.. dont check
                    continue;

                if (cam.isOrthoGraphic)
                {
                    cam.orthographicSize = newCameraSize;
                }
                else
                {
                    Vector3 pos = cam.transform.position;
                    pos.z = perspectiveZ;
                    cam.transform.position = pos;
                }
            }
        }
        else if (aspectRatio < 1.5f)
        {
            // Aspects from 1 up to 1.5 are scaled to keep the 1.5 framing. At 1.333 (4:3) the size
            // is 110 * 1.125 = 123.75 and the z position is -109 * 1.125 = -122.625.
            float newCameraSize = (110f * (1.5f / aspectRatio));
            Debug.Log("setting camera sizes to= " + newCameraSize);

            Camera[] cameras = (Camera[])FindObjectsOfType(typeof(Camera));
            float perspectiveZ = -109f;
            foreach (Camera cam in cameras)
            {
                if (cam.name.Equals("VectorCam"))//SPECIAL.. dont check
                    continue;

                if (cam.isOrthoGraphic)
                {
                    cam.orthographicSize = newCameraSize;
                }
                else
                {
                    Vector3 pos = cam.transform.position;
                    pos.z = perspectiveZ * (1.5f / aspectRatio);
                    cam.transform.position = pos;
                }
            }
        }

    }

    void OnLevelWasLoaded(int level)
    {
        // Build index 1 is the scene whose credits text and audio button are re-bound here.
        if (level == 1)
        {
            UpdateCreditsText();

            audioButton = (AudioButton)FindObjectOfType(typeof(AudioButton));
        }
    }

	public bool CheckPurchase(EPurchaseID ePurchaseID)
	{
        int bought = GameData.GetPurchase(ePurchaseID);
        return bought > 0 ? true : false;
	}
    public void AddPurchase(EPurchaseID id)
    {
        // Records an item only when none is owned, so this path never raises a count above one.
        if (GameData.GetPurchase(id) == 0)
            GameData.AddPurchase(id);
    }

	public bool MakePurchase(StoreItem storeItem)
	{		
	    bool bought = CheckPurchase(storeItem.PurchaseID);
		if(bought)
			Debug.Log("already purchased "+storeItem.PurchaseID.ToString());
        // Credits are the only check here. The cost is removed through AddCredits, which saves,
        // and the purchase is then saved again.
        if (storeItem.Cost <= GameData.Credits)
        {
            Debug.Log("making purchase: " + storeItem.PurchaseID.ToString() + " cost = " + storeItem.Cost);
            AddCredits(-(storeItem.Cost));
            GameData.AddPurchase(storeItem.PurchaseID);
            Debug.Log("purchase made save");
            SaveGame();
            return true;
        }
        return false;
	}

    public void GameReset()
    {
    }

    public void UnlockProgress()
    {
        Debug.Log("Unlocking game progress");

        foreach (LevelDetail level in GameData.LevelData.Levels)
        {
            level.UnlockProgress();
        }
    }

	public void Reset(bool restart)
	{
		Debug.Log("Resetting game data...................");
		
		// The "version" key is written after the wipe and flush so that the next LoadGame accepts
		// this fresh save.
		PreviewLabs.PlayerPrefs.DeleteAll();
		PreviewLabs.PlayerPrefs.Flush();
		PreviewLabs.PlayerPrefs.SetInt( "version", SAVEGAME_VERSION);
		
		GameData = SaveGameData.LoadFromFile();
		GameData.Reset();
		
		UpdateCreditsText();
        // With restart false, as called from LoadGame during Awake, no save or scene change
        // happens; the fresh data stays in memory until the next SaveGame.
        if (restart)
        {
            LevelManager.Reset();
        }
        if (audioButton != null)
        {
            audioButton.Reset();
        }

        if (restart)
        {
			Debug.Log("reset save");
            SaveGame();
			Application.LoadLevel("level_select"); 
        }
	}
	
	public void Reload( bool merge )
	{
		// Merging updates the existing GameData in place. Otherwise GameData is replaced by a new
		// load from file.
		if ( merge && GameData != null ) 
		{
	        GameData.MergePrefs();
		}
		else 
		{
			GameData = SaveGameData.LoadFromFile();
		}
		
		
		// The level select scene is reloaded only when it is already open, so its buttons show the
		// reloaded data.
		if(Application.loadedLevelName == "level_select") 
			Application.LoadLevel("level_select");
	}
    /// <summary>
    /// A negative amount spends credits. Each call plays the object's audio source if it has one
    /// and saves at once.
    /// </summary>
    public void AddCredits(int credits)
    {
		if(gameObject.audio!=null)
			gameObject.audio.Play();
        GameData.AddCredits(credits);
        UpdateCreditsText();
		Debug.Log("add credits..save");
		SaveGame();
    }
	public void UpdateCreditsText()
	{
		// The found label is cached, and the lookup is retried only while none has been found.
		if(creditsTextObject==null)
			creditsTextObject = (CreditsText)FindObjectOfType(typeof(CreditsText));
		
		if(creditsTextObject!=null && GameData!=null)
			creditsTextObject.UpdateText(GameData.Credits);
	}

    public void UnlockLevel(int LevelIndex, bool free)
    {
        // LevelIndex must be a valid index into Levels. The level is unlocked before its cost is
        // taken, and a free unlock leaves credits unchanged.
        LevelManager.Data.Levels[LevelIndex].UnlockLevel();
        if (!free)
        {
            AddCredits(-LevelManager.Data.Levels[LevelIndex].UnlockCost);
        }

        LevelList levelList = (LevelList)FindObjectOfType(typeof(LevelList));

        if (levelList != null)
        {
            levelList.UpdateUnlockButtons();
        }
    }

    public int PurchaseCount(EPurchaseID id)
    {
        return GameData.GetPurchase(id);
    }

    public void ConsumePurchase(EPurchaseID id)
    {
        // Removes only when the count is above zero, so a count never goes negative here.
        if (GameData.GetPurchase(id) > 0)
        {
            GameData.RemovePurchase(id);
            Debug.Log(GameData.GetPurchase(id).ToString() + " " + id.ToString() + " left");
        }
    }

    public void UnlockLevels()
    {
    }

    public void UnlockAllRegions()
    {
    }

    public void CheckUsed(EPurchaseID ePurchaseID)
    {
        if (GameManager.instance.Tutorials != null)
        {
            // GetUsed is read before WasUsed marks the item, so the tutorial can tell whether this
            // is its first use.
            GameManager.instance.Tutorials.ShowFirstUseSlide(ePurchaseID, GameData.GetUsed(ePurchaseID));
        }
        else
        {
            Debug.Log("FIRST USE OF UNIT WITHOUT TUTORIAL AVAILABLE!!!");
        }
        GameData.WasUsed(ePurchaseID);
    }

	public void ReturnToMenu()
    {
        // The flag is set before the "loading" scene starts, so the scenes that follow can read
        // it.
        LevelManager.ReturnFromComplete = true;
        Application.LoadLevel( "loading" );
	}

    public void EnableScreenAutoRotation()
    {
    }

    public void DisableScreenAutoRotation()
    {
    }
}
