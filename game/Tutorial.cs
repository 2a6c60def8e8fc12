/*
 * Drives the in-game tutorial. At game start it runs the ordered slide sequence from the scene's
 * TutorialSlides unless it is already complete, and at other times it shows one-off slides on
 * gameplay events such as the first use of a munition, a supply plane or a goodies crate. Update
 * advances or closes slides using real time and fresh touches. While a slide is up, play is paused
 * and touch and UI input are blocked as the slide asks, and DeactivateSlides lifts these again. It
 * also drives a highlight overlay that points at a spot on screen.
 */
using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// When true, the current slide stands alone, so Toggle closes it instead of advancing the
    /// sequence.
    /// </summary>
    private bool OneOffSlide = false;

    public TutorialScreen TapPrefab;
    public TutorialScreen LaunchPrefab;
    public TutorialScreen TimePrefab;

    public TutorialScreen BuildPrefab;
    public TutorialScreen BarrierPrefab;
    public TutorialScreen RepairPrefab;

    public TutorialScreen NukePrefab;
    public TutorialScreen SplitPrefab;
    public TutorialScreen TeleportPrefab;

    public TutorialScreen SupplyPrefab;
    public TutorialScreen GoodiesPrefab;
    public TutorialScreen MissionFailedPrefab;

    // Arrow pointing to help etc.
    public Transform HelpArrow;

    // UI Highlighter Stuff
    public GameObject Overlay;
    public HighlightedPoint Highlighter;
    public SpriteText TutorialText;
    public Texture HighlightTexture;

    /// <summary>
    /// Setting this skips the sequence; StartGame also sets it when no slides are found.
    /// </summary>
    public bool Disabled = false;

    /// <summary>
    /// Position in slidePrefabs; a value of Length means the sequence is finished.
    /// </summary>
    private int index;
    private TutorialSlides slides;
    /// <summary>
    /// Starts empty so that Length checks work when no sequence is found.
    /// </summary>
    private TutorialScreen[] slidePrefabs = new TutorialScreen[0];
    /// <summary>
    /// Seconds before a touch may advance the slide, while slideTime is when the slide advances on
    /// its own; both are taken from each slide shown.
    /// </summary>
    private float minSlideTime = 3.0f;
    private float slideTime = 10.0f;
    private TutorialScreen currentSlide;
    /// <summary>
    /// Measured with realtimeSinceStartup, which the time scale does not affect.
    /// </summary>
    private float startTime;
    /// <summary>
    /// After this many seconds, the last slide of the sequence closes even without a touch.
    /// </summary>
    public float FinalSlideTime = 1.0f;

    private Vector2 defaultTextureScale;
    private Vector2 defaultTextureOffset;

    /// <summary>
    /// Set when the sequence should start but GameManager does not yet allow tutorials; Update, or
    /// a build or barrier slide, starts it later.
    /// </summary>
    private bool waitingToGo = false;
    private bool tutorialActive = true;

    /// <summary>
    /// Touch count from the previous frame, so that only a new touch counts as a tap.
    /// </summary>
    private int lastTouchCount;
    /// <summary>
    /// Latched once a new touch lands, and cleared only when the slide advances.
    /// </summary>
    private bool interrupted;
    /// <summary>
    /// A slide waiting for the info panel to be interrupted; only one can wait at a time.
    /// </summary>
    private TutorialScreen slideToShow;

    // Used when queueing up tutorials to appear when slower tutorials are finished reading
    private bool waitingToHighlight = false;

	/// <summary>
	/// Save-game key for the sequence, which is marked complete as soon as the sequence starts.
	/// </summary>
	private SaveGameData.ETutorial saveIndex = SaveGameData.ETutorial.NONE;

	public bool TutorialActive
	{
		get { return tutorialActive; }
	}

    public bool CheckBuild = true;

    /// <summary>
    /// A positive value ends the sequence at that index, even if more slides follow.
    /// </summary>
    public int LengthOverride = -1;

    public float BuildCheckTime = 5.0f;

    void Start()
    {
        // Cached so that each slide's overlay texture is drawn with the original tiling.
        defaultTextureScale = Overlay.renderer.material.mainTextureScale;
        defaultTextureOffset = Overlay.renderer.material.mainTextureOffset;
        Overlay.gameObject.SetActiveRecursively(false);
        Highlighter.gameObject.SetActiveRecursively(false);
        TutorialText.Hide(true);
    }

    void StartGame()
    {
        // Without a TutorialSlides object holding prefabs, saveIndex stays NONE and the tutorial
        // is disabled.
        slides = (TutorialSlides)GameObject.FindObjectOfType(typeof(TutorialSlides));
        if(slides != null && slides.TutorialSlidePrefabs != null)
        {
            slidePrefabs = slides.TutorialSlidePrefabs;
			saveIndex = slides.TutorialIndex;
        }
        else
        {
            if (!Disabled)
            {
                Disabled = true;
            }
        }

        GameManager.instance.Tutorials = this;

		if(CoreGame.Instance.GameData.TutorialComplete(saveIndex) || Disabled)
        {
            // Jumping past the end marks the sequence as finished, and the delayed build check
            // then reminds a player who has not built.
            index = slidePrefabs.Length;

            if(CheckBuild)
            {
                Invoke("CheckBuildingStarted", BuildCheckTime);
            }
        }
        else
        {
            if(!GameManager.instance.TutorialAvailable)
            {
                // Deferred; Update starts the sequence once tutorials become available.
                waitingToGo = true;
                return;
            }

            waitingToGo = false;

            Go(true);

			// Marked complete when the sequence starts, not when its last slide closes.
			CoreGame.Instance.GameData.TutorialComplete(saveIndex, true);
        }
    }

    public void Go(bool pauseGame)
    {
        // Cleared here; CheckTapped later shows the tap slide if this is still false.
        GameManager.instance.TappedRocket = false;

        TouchManager.Instance.Disabled = true;
        UIManager.instance.blockInput = true;

        OneOffSlide = false;

        // Taken now so that a touch already held when the sequence starts does not count as a new
        // tap.
        lastTouchCount = Input.touchCount;

        index = 0;
        tutorialActive = true;

        Overlay.gameObject.SetActiveRecursively(true);

        startTime = Time.realtimeSinceStartup;

        // Null entries are skipped, e.g. [null, A, B] starts at A with index 1; an all-null array
        // leaves index at Length and shows nothing.
        while(index < slidePrefabs.Length && slidePrefabs[index] == null)
        {
            ++index;
        }

        if (slidePrefabs != null && index >= 0 && index < slidePrefabs.Length)
        {
            SetActiveSlide(slidePrefabs[index]);
        }

        if (pauseGame)
        {
            GameManager.instance.TimeStuff.PauseGame();

            TouchManager.Instance.Disabled = true;
            UIManager.instance.blockInput = true;
        }
    }

    private void SetActiveSlide(TutorialScreen screenPrefab)
    {
        // A null prefab leaves the current slide in place.
        if(screenPrefab == null)
        {
            return;
        }
        if(currentSlide != null)
        {
            Destroy(currentSlide.gameObject);
        }

        currentSlide = (TutorialScreen)Instantiate(screenPrefab);

        // The overlay shows only for slides with a texture, and its tiling is reset to the cached
        // values first.
        if(currentSlide.Texture != null)
        {
            Overlay.gameObject.SetActiveRecursively(true);

            Overlay.renderer.material.mainTextureScale = defaultTextureScale;
            Overlay.renderer.material.mainTextureOffset = defaultTextureOffset;

            Overlay.renderer.material.mainTexture = currentSlide.Texture;
        }
        else
        {
            Overlay.gameObject.SetActiveRecursively(false);
        }

        minSlideTime = currentSlide.MinSlideTime;
        slideTime = currentSlide.SlideTime;
    }

    public void ShowSlide(TutorialScreen screen)
    {
        if (GameManager.instance.GameEnded)
        {
            return;
        }

        // A second request while one is already queued logs an error and replaces the queued
        // slide.
        if (slideToShow != null)
        {
            Debug.LogError("Trying to show new slide when already waiting for another");
        }

        // While the info panel is open, the slide waits until the panel's forced interrupt calls
        // ReadyToShowSlide back.
        if (GameManager.instance.gui.Info.gameObject.active == true)
        {
            slideToShow = screen;
            GameManager.instance.gui.Info.ForceInterrupt(ReadyToShowSlide);
        }
        else
        {
            ActualShowSlide(screen);
        }
    }

    public void ReadyToShowSlide()
    {
        if (slideToShow != null)
        {
            ActualShowSlide(slideToShow);
            slideToShow = null;
        }
    }

    public void ActualShowSlide(TutorialScreen screen)
    {
        if (GameManager.instance.GameEnded)
        {
            return;
        }

        OneOffSlide = true;

        // Each of the slide's flags decides separately whether time stops and which input is
        // blocked; DeactivateSlides later lifts all of them.
        if(screen.StopGame)
        {
            GameManager.instance.TimeStuff.PauseGame();
        }

        tutorialActive = true;

        startTime = Time.realtimeSinceStartup;

        SetActiveSlide(screen);

        if (screen.BlockGame)
        {
            TouchManager.Instance.Disabled = true;
        }

        if (screen.BlockUI)
        {
            UIManager.instance.blockInput = true;
        }
    }

    public void CheckTapped()
    {
        // Scheduled by ShowFirstUseSlide; it shows the tap slide only if no rocket has been tapped
        // yet.
        if(!GameManager.instance.TappedRocket)
        {
            ShowTapSlides();
        }
    }

    public void ShowTapSlides()
    {
        // Skipped while any slide is up; otherwise pending CheckTapped calls are cancelled so that
        // the slide appears once.
        if(tutorialActive || GameManager.instance.GameEnded)
        {
            return;
        }

        CancelInvoke("CheckTapped");

        OneOffSlide = true;

        tutorialActive = true;

        startTime = Time.realtimeSinceStartup;

        SetActiveSlide(TapPrefab);
    }

    public void CheckLaunched()
    {
        // Looks only at team 0's bases; any deployed base that is cooling down counts as having
        // launched.
        Team team = GameManager.instance.teams[0];
        bool hasLaunched = false;

        RocketBase[] rockets = team.gameObject.GetComponentsInChildren<RocketBase>();

        foreach(RocketBase rocket in rockets)
        {
            if(rocket.Deployed && rocket.Cooling)
            {
                hasLaunched = true;
                break;
            }
        }
        if(!hasLaunched)
        {
            ShowLaunchSlides();
        }
    }

    public void ShowLaunchSlides()
    {
        if (GameManager.instance.GameEnded)
        {
            return;
        }

        OneOffSlide = true;

        tutorialActive = true;

        startTime = Time.realtimeSinceStartup;

        SetActiveSlide(LaunchPrefab);
    }

    public void ShowTimeSlides()
    {
        if (GameManager.instance.GameEnded)
        {
            return;
        }

        OneOffSlide = true;

        tutorialActive = true;

        startTime = Time.realtimeSinceStartup;

        SetActiveSlide(TimePrefab);
    }

    public void CancelBuildCheck()
    {
        if (CheckBuild)
        {
            CheckBuild = false;
            CancelInvoke("CheckBuildingStarted");
        }
    }

    public void CheckBuildingStarted()
    {
        // A built base ends this check without scheduling another.
        if (GameManager.instance.BuiltBase)
        {
            return;
        }

        // While CheckBuild is off, the check keeps polling every BuildCheckTime seconds without
        // showing anything.
        if(!CheckBuild)
        {
            Invoke("CheckBuildingStarted", BuildCheckTime);
            return;
        }

        Team team = GameManager.instance.PlayerTeam;
        bool canBuild = false;
        int builtCount = 0;

        RocketBase[] rockets = team.gameObject.GetComponentsInChildren<RocketBase>();

        // canBuild means a deployed base whose tile has nothing queued to deploy; builtCount
        // counts the deployed bases that do have something queued.
        foreach(RocketBase rocket in rockets)
        {
            if(rocket.Deployed)
            {
                if(rocket.ParentTile.UnitToDeploy == null)
                {
                    canBuild = true;
                    break;
                }
                builtCount++;
            }
        }

        // E.g. with three bases, two deployed with units queued and one not deployed, builtCount 2
        // is below 3, so the building slide shows.
        if(!canBuild && builtCount < rockets.Length)
        {
            ShowBuildingSlides();
        }
    }

    public void ShowBuildingSlides()
    {
        if (GameManager.instance.GameEnded)
        {
            return;
        }

        OneOffSlide = true;

        tutorialActive = true;

        startTime = Time.realtimeSinceStartup;

        SetActiveSlide(BuildPrefab);

        // If the sequence was deferred, it starts now; Go replaces this slide with the first
        // sequence slide when there is one.
        if(waitingToGo)
        {
            waitingToGo = false;
            Go(true);
        }
    }

    public void ShowBarrierSlides()
    {
        if (GameManager.instance.GameEnded)
        {
            return;
        }

        OneOffSlide = true;

        tutorialActive = true;

        startTime = Time.realtimeSinceStartup;

        SetActiveSlide(BarrierPrefab);

        // Same deferred start as in ShowBuildingSlides.
        if (waitingToGo)
        {
            waitingToGo = false;
            Go(true);
        }
    }

    public void ShowFirstNukeSlides()
    {
        if (GameManager.instance.GameEnded)
        {
            return;
        }

        // Shown only if the munition's TapUsed flag is still false when this delayed call runs.
        if (!GameManager.instance.TapUsed[(int)EPurchaseID.MISSILE_5])
        {
            OneOffSlide = true;

            tutorialActive = true;

            startTime = Time.realtimeSinceStartup;

            SetActiveSlide(NukePrefab);
        }
    }

    public void ShowFirstSplitSlides()
    {
        if (GameManager.instance.GameEnded)
        {
            return;
        }

        if (!GameManager.instance.TapUsed[(int)EPurchaseID.MISSILE_2])
        {
            OneOffSlide = true;

            tutorialActive = true;

            startTime = Time.realtimeSinceStartup;

            SetActiveSlide(SplitPrefab);
        }
    }

    public void ShowFirstTeleportSlides()
    {
        if (GameManager.instance.GameEnded)
        {
            return;
        }

        if (!GameManager.instance.TapUsed[(int)EPurchaseID.MISSILE_3])
        {
            OneOffSlide = true;

            tutorialActive = true;

            startTime = Time.realtimeSinceStartup;

            SetActiveSlide(TeleportPrefab);
        }
    }

    public void ShowRepairSlides()
    {
        if (GameManager.instance.GameEnded)
        {
            // Ending the game drops any pending retry.
            CancelInvoke("ShowRepairSlides");
            return;
        }

        // While another slide is up, this retries every two seconds until it can show.
        if(tutorialActive)
        {
            Invoke("ShowRepairSlides", 2.0f);
            return;
        }

        OneOffSlide = true;

        tutorialActive = true;

        startTime = Time.realtimeSinceStartup;

        SetActiveSlide(RepairPrefab);
    }

    private void DeactivateSlides(bool forced)
    {
        if(Highlighter.gameObject.active)
        {
            Highlighter.gameObject.SetActiveRecursively(false);
        }

        tutorialActive = false;
        Overlay.gameObject.SetActiveRecursively(false);

        // Once the game has ended, time and input stay as they are.
        if(!GameManager.instance.GameEnded)
        {
            GameManager.instance.TimeStuff.ResumeGame();
            TouchManager.Instance.Disabled = false;
            UIManager.instance.blockInput = false;
        }

        if (currentSlide != null)
        {
            Destroy(currentSlide.gameObject);
            currentSlide = null;
        }
    }

    public void Toggle(bool interupt)
    {
        if (OneOffSlide)
        {
            DeactivateSlides(interupt);
            return;
        }

        // Moves past null entries, as Go does.
        index++;

        while(index < slidePrefabs.Length && slidePrefabs[index] == null)
        {
            ++index;
        }

        // E.g. with LengthOverride 3, the sequence ends when index reaches 3, even if slidePrefabs
        // is longer.
        if (index >= slidePrefabs.Length || (LengthOverride > 0 && index >= LengthOverride))
        {
            DeactivateSlides(interupt);

            if(!OneOffSlide && CheckBuild)
            {
                // After the sequence ends, the build reminder is scheduled.
                Invoke("CheckBuildingStarted", BuildCheckTime);
            }
        }
        else
        {
            SetActiveSlide(slidePrefabs[index]);
        }
    }

    void Update()
    {
        // only allow the next slide if we are at a safe point
        if (tutorialActive && GameManager.instance != null && GameManager.instance.TutorialAvailable && GameManager.instance.TimeStuff.CanScale)
        {
            // tutorialActive starts true, so a deferred sequence is picked up here once tutorials
            // are available and time can scale.
            if (waitingToGo)
            {
                Go(true);
				CoreGame.Instance.GameData.TutorialComplete(saveIndex, true);
                waitingToGo = false;
            }
            else
            {
                // Slides that time out when a certain action is performed
                if (currentSlide != null && currentSlide.OverrideControls)
                {
                    // Such slides ignore the timers and close once they set ShouldReturnControl.
                    if (currentSlide.ShouldReturnControl)
                    {
                        startTime = Time.realtimeSinceStartup;
                        Debug.Log("OVERRIDE TOTGLE");
                        Toggle(interrupted);
                    }
                }
                else
                {
                    // E.g. with minSlideTime 3 and slideTime 10, a tap at 1 second is latched and
                    // advances the slide at 3 seconds; with no tap, the slide advances at 10.
                    bool forceCorrect = Time.realtimeSinceStartup - startTime > minSlideTime;
                    bool forceIncorrect = Time.realtimeSinceStartup - startTime > slideTime;

                    interrupted = interrupted
                                || (Input.touchCount > 0
                                    && lastTouchCount == 0);

                    // Because && binds tighter than ||, this reads: a latched tap after the
                    // minimum time, or the full slide time, or, within the sequence, the last
                    // slide having shown for FinalSlideTime.
                    if (interrupted && forceCorrect || forceIncorrect || (!OneOffSlide && Time.realtimeSinceStartup - startTime > FinalSlideTime && (index == slidePrefabs.Length - 1 || index == LengthOverride - 1)))
                    {
                        interrupted = false;
                        startTime = Time.realtimeSinceStartup;
                        Toggle(interrupted);
                    }
                }

                // Updated only on this branch, so the new-touch edge is measured between frames
                // that check slides.
                lastTouchCount = Input.touchCount;
            }
        }
    }

    // Checks context and first time use of munitions to present a guide slide
    public void ShowFirstUseSlide(EPurchaseID ePurchaseID, int count)
    {
        if (GameManager.instance.GameEnded)
        {
            return;
        }

        //Choose the correct slide to use (with the correct graphic)

        if(ePurchaseID == EPurchaseID.MISSILE_5 && count == 0)
        {
            // The flag is cleared so that ShowFirstNukeSlides, run one second later, still sees
            // the munition as unused.
            GameManager.instance.TapUsed[(int)EPurchaseID.MISSILE_5] = false;
            Invoke("ShowFirstNukeSlides", 1.0f);
        }
        else if(ePurchaseID == EPurchaseID.MISSILE_2 && count == 0)
        {
            GameManager.instance.TapUsed[(int)EPurchaseID.MISSILE_2] = false;
            Invoke("ShowFirstSplitSlides", 1.0f);
        }
        else if (ePurchaseID == EPurchaseID.MISSILE_3 && count == 0)
        {
            GameManager.instance.TapUsed[(int)EPurchaseID.MISSILE_3] = false;
            Invoke("ShowFirstTeleportSlides", 1.0f);
        }
        else if(ePurchaseID == EPurchaseID.NONE && count > 1  && count < 10)  // This is a hack till we can get the repair skill icon changing with team tint
        {
            Invoke("CheckTapped", 0.5f);
        }
    }

    private void CheckFirstSupplyPlane()
    {
        // Shown only if a supply plane is active by the time this delayed check runs.
        if(GameManager.instance.ActiveSupplyPlane != null)
        {
            ShowSlide(SupplyPrefab);
        }
    }

    public void ShowSupplySlide()
    {
        // Marked complete before the slide is shown, so it is tried once even if no plane appears.
        if (!CoreGame.Instance.GameData.TutorialComplete(SaveGameData.ETutorial.SUPPLY_PLANE))
        {
            CoreGame.Instance.GameData.TutorialComplete(SaveGameData.ETutorial.SUPPLY_PLANE, true);
            
            // Game logic is still being processed at this point, so we need to give the supply plane a moment to spawn before pausing
            Invoke("CheckFirstSupplyPlane", 3.0f);
        }
    }

    /// <summary>
    /// The highlight goes on the slide once ShowSlide has shown it (see HighlightSlide).
    /// </summary>
    public void ShowGoodiesSlide(Transform goodies)
    {
        // If we need to not only show the slide first time from tutorial then we can ignore the first tutorial completed check.
        if (!CoreGame.Instance.GameData.TutorialComplete(SaveGameData.ETutorial.GOODIES))
        {
	        // Marked complete first, so the check above stops later crates from showing the slide
	        // again.
	        CoreGame.Instance.GameData.TutorialComplete(SaveGameData.ETutorial.GOODIES, true);

	        ShowSlide(GoodiesPrefab);
	        HighlightSlide(delegate(HighlightedTutorialScreen slide) { slide.SetHighlight(goodies); });
        }
    }

    public void ShowMissionFailedSlide(Transform highlightPos, Vector2 highlightSize, string message)
    {
        // Unlike the goodies slide, this one is not limited to the first time.
        ShowSlide(MissionFailedPrefab);
        HighlightSlide(delegate(HighlightedTutorialScreen slide) { slide.SetHighlight(highlightPos, highlightSize, message); });
    }

    /// <summary>
    /// Highlights the slide ShowSlide has just shown; one queued behind the info panel is
    /// highlighted after ReadyToShowSlide, called back before this, has shown it. Once the game
    /// has ended ShowSlide shows nothing, so nothing is highlighted.
    /// </summary>
    private void HighlightSlide(System.Action<HighlightedTutorialScreen> highlight)
    {
        if (GameManager.instance.GameEnded)
        {
            return;
        }

        if (GameManager.instance.gui.Info.gameObject.active == true)
        {
            GameManager.instance.gui.Info.ForceInterrupt(delegate
            {
                if (!GameManager.instance.GameEnded)
                {
                    // The slide prefab must carry a HighlightedTutorialScreen for the highlight to
                    // land.
                    highlight(currentSlide.GetComponent<HighlightedTutorialScreen>());
                }
            });
        }
        else
        {
            highlight(currentSlide.GetComponent<HighlightedTutorialScreen>());
        }
    }

    // Used when queueing up tutorials to appear when slower tutorials are finished reading
    public void ReadyToHighlight()
    {
        waitingToHighlight = false;
    }

    IEnumerator WaitThenHighlight(Vector3 pos, Vector2 size, string msg)
    {
        // Something is still being shown - wait until it is finished
        waitingToHighlight = true;
        // The panel's forced interrupt calls ReadyToHighlight, which ends the wait loop below.
        GameManager.instance.gui.Info.ForceInterrupt(ReadyToHighlight);

        while(waitingToHighlight)
        {
            // Polls once per frame until the flag clears.
            yield return new WaitForEndOfFrame();
        }

        // Do the actual highlight enable
        EnableHighlight(pos, size);

        if(msg != null)
        {
            TutorialText.Hide(false);
            TutorialText.Text = msg;
        }
    }

    public void ShowHighlightedMessage(Vector3 pos, Vector2 size, string msg)
    {
        // Stop any other highlighted slides that are still waiting for an interrupt to complete;
        // WaitThenHighlight, started from an enumerator, is this script's only coroutine
        StopAllCoroutines();

        if(GameManager.instance.gui.Info.gameObject.active == true)
        {
            StartCoroutine(WaitThenHighlight(pos, size, msg));
        }
        else
        {
            EnableHighlight(pos, size);

            // A null or empty message shows no text.
            if(!string.IsNullOrEmpty(msg))
            {
                TutorialText.Hide(false);
                TutorialText.Text = msg;
            }
        }
    }

    public void EnableHighlight(Vector3 pos, Vector2 size)
    {
        Overlay.renderer.material.mainTexture = HighlightTexture;
        Overlay.gameObject.SetActiveRecursively(true);

        // Read before activation so that ForceUpdate runs only when the highlighter was hidden.
        bool resetHighlight = !Highlighter.gameObject.active;

        Highlighter.gameObject.SetActiveRecursively(true);
        Highlighter.transform.position = pos;
        Highlighter.Size = size;

        if(resetHighlight)
        {
            // This must be called immediately or the background will fade from the default texture rather than from the new highlighted texture
            Highlighter.ForceUpdate();
        }
    }

    public void DisableHighlight()
    {
        // Hides only the highlight; game time and input are left as they are.
        Highlighter.gameObject.SetActiveRecursively(false);
        Overlay.gameObject.SetActiveRecursively(false);
    }
}
