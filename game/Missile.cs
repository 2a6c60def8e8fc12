/*
 * Drives one missile through its flight: touch gestures on it trigger its tap effect (boost,
 * split, explode or teleport), trigger collisions decide what it destroys, and explosions count
 * down and then damage everything within a radius. OnTouchBegin records the touch and any new
 * path. Update turns a held, unmoved touch into a long press. OnTouchEnd turns a short touch into
 * a tap, or releases an effect already started by a long press. The boostWaiting, teleportWaiting
 * and splitWaiting flags pass control between the touch handlers and the Boost, Teleport and Split
 * coroutines, which poll them. Explode absorbs hits while ImpactCount lasts, then runs
 * CountDownToExplosion locally or on every networked peer; Disable and Reset tear down and restore
 * per-flight state.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Missile : Unit 
{
    /// <summary>
    /// Screen distance a touch may drift from where it started and still count as resting on the
    /// missile; Start multiplies the static copy by the pixel scale ratio.
    /// </summary>
    private const float LONG_TOUCH_VARIATION = 30f;
    /// <summary>
    /// Drag distance past which Update treats a touch with a pending path as drawing a new route
    /// rather than holding the missile.
    /// </summary>
    private const float NEW_PATH_VARIATION = 30f;

    /// <summary>
    /// Countdown length used only when Explode is called with wait true, which a tap on an EXPLODE
    /// missile does.
    /// </summary>
    public float WaitToExplode = 5.0f;
    public float LifeTime = 10.0f;
    /// <summary>
    /// Hold time after which Update starts a boost or teleport as a long press, provided the touch
    /// has not moved off the missile.
    /// </summary>
    public float TouchTimeThreshold = 0.5f;
    /// <summary>
    /// Serves both as the long-press threshold for splitting in Update and as the delay WaitToSplit
    /// sleeps before deciding a remote touch is a hold.
    /// </summary>
    public float SplitTouchTimeThreshold = 0.5f;
    /// <summary>
    /// When true, Boost holds until boostWaiting is cleared by the touch ending before it starts
    /// the fixed path.
    /// </summary>
    public bool BoostOnPath = true;

    public Transform BoostFX;
    public Transform TeleportFX;
    public Transform TeleportTimerFX;
    /// <summary>
    /// CanTeleport stays false for this many seconds after lastTeleportTime.
    /// </summary>
    public float TeleportCooldown = 1.0f;
    public float TeleportDelay = 1.0f;
    public float MinTelportDistance = 10.0f;
    public float TelportDistanceScale = 20.0f;
    public float TelportDistancePower = 6.0f;
    private Vector3 warpLoc = Vector3.zero;
    
    /// <summary>
    /// Starting at -100 makes CanTeleport true from the first frame for any cooldown under 100
    /// seconds; Reset restores the same value.
    /// </summary>
    private float lastTeleportTime = -100;

    protected int phase = -1; // to be used in defense mode
    public float ExplosionRadius;
    public bool ShowExplosionRadius;
    public float ShakeMag;
    public bool CanRepath;
    /// <summary>
    /// Number of hits Explode absorbs: each call with a positive count decrements it and returns
    /// false instead of exploding.
    /// </summary>
    public int ImpactCount = 0;
    [HideInInspector]
    public bool CanFocus = true;
    /// <summary>
    /// Split fans the copies out by SplitAngle*2/(SplitCount-1) degrees, so it expects at least
    /// two.
    /// </summary>
    public int SplitCount = 2;
    
    public ETapEffect TapEffect;
    public float TeleportEffectInterval;
    public Rocket SplitPrefab;
    public Transform EyeLocation;

    public int MyPhase
    {
        get
        {
            return this.phase;
        }
    }

    /// <summary>
    /// True once more than TeleportCooldown seconds have passed since the last teleport finished;
    /// Teleport sets lastTeleportTime at its end, not its start.
    /// </summary>
    public bool CanTeleport
    {
        get
        {
            return Time.time - lastTeleportTime > this.TeleportCooldown;
        }
    }

    /// <summary>
    /// Scratch list for Disable: children are copied here first because unparenting them while
    /// looping over childCount would shift the indices.
    /// </summary>
    List<Transform> children = new List<Transform>(3);
    /// <summary>
    /// Parallel to localMissiles: entry i is the offset of missile i from this missile at capture
    /// time.
    /// </summary>
    List<Vector3> localOffsets = new List<Vector3>();
    List<Rocket> localMissiles = new List<Rocket>();
    
    /// <summary>
    /// The owning peer writes position and rotation; every other peer reads them and eases toward
    /// them rather than snapping. Once exploding, neither side serializes anything.
    /// </summary>
    public void OnSerializeNetworkView( BitStream stream, NetworkMessageInfo info )
    {
        if (exploding)
        {
            return;
        }
        
        Vector3 pos = this.transform.position;
        Quaternion rot = this.transform.rotation;
        if ( stream.isWriting )
        {
            stream.Serialize(ref pos);
            stream.Serialize(ref rot);
        }
        else
        {
            stream.Serialize(ref pos);
            stream.Serialize(ref rot);

            // The factor 7*deltaTime closes part of the gap each frame; at 60 frames per second it
            // is about 0.117, so each step covers roughly 12% of the remaining distance.
            this.transform.position = Vector3.Lerp(this.transform.position, pos, Time.deltaTime * 7.0f);
            this.transform.rotation = Quaternion.Slerp(this.transform.rotation, rot, Time.deltaTime * 7.0f);
        }
    }
    
    
    /// <summary>
    /// Static copies of the touch tolerances, shared by all missiles and scaled once by the first
    /// Start.
    /// </summary>
    private static float longTouchVariation = LONG_TOUCH_VARIATION;
    private static float newPathVariation = NEW_PATH_VARIATION;

    public bool Exploding {
        get {
            return exploding;
        }
    }
    
    [HideInInspector]
    public bool Started = false;
    [HideInInspector]
    public float InitialSpeed = 0.0f;
    
    private bool exploding = false;
    private int mySpriteIndex;
    private Eyes myEyes;
    /// <summary>
    /// The three waiting flags mean an effect has started while its touch is still held; the
    /// coroutine keeps polling its flag and proceeds once the touch end or FinishRemoteBoost clears
    /// it.
    /// </summary>
    private bool splitWaiting = false;
    private bool teleportWaiting = false;
    private bool boostWaiting = false;
    private Transform teleportSprite;
    private float lastEffect = 0.0f;
    
    /// <summary>
    /// True while a Split coroutine runs; it blocks a second split from starting in the meantime.
    /// </summary>
    private bool splitting = false;
    /// <summary>
    /// Set when the player's missile enters a warp; Update then shrinks the missile and finally
    /// explodes it.
    /// </summary>
    private bool warped = false;
    private SplitEffect splitEffect;
    
    public ESoundEffect ExplodeSound = ESoundEffect.MISSILE_EXPLODE;
    
    
    /// <summary>
    /// Static, so the pixel-ratio scaling of the tolerances happens for the first missile started
    /// and never again.
    /// </summary>
    private static bool first = true;
    /// <summary>
    /// The SplitEffect component is fetched only for SPLIT missiles, and Split relies on it, so a
    /// SPLIT missile without one cannot split. The triggers are fetched for every missile and may
    /// be null.
    /// </summary>
    public override void Start() 
    {
        float pixelRatio = Util.PixelScaleRatio;
        if (first)
        {
            longTouchVariation = longTouchVariation * pixelRatio;
            newPathVariation = newPathVariation * pixelRatio;
            first = false;
        }
        
        this.Started = true;
        this.InitialSpeed = this.RocketSpeed;
        base.Start();
        if (this.TapEffect == ETapEffect.SPLIT)
        {
            this.splitEffect = this.GetComponent<SplitEffect>();
        }
        this.splitTrigger = base.gameObject.GetComponent<EnemySplitTrigger>();
        this.boostTrigger = base.gameObject.GetComponent<EnemyBoostTrigger>();
    }

    /// <summary>
    /// Tells the game manager first, then shuts down triggers, effects, eyes and shadow, detaches
    /// and deactivates every child of the sprite, then the sprite, then the missile. Nulling myEyes
    /// makes the next Reset spawn fresh eyes.
    /// </summary>
    public override void Disable()
    {
        GameManager.instance.CheckLastRocket(this);
        base.Disable();
        if (this.splitTrigger != null)
        {
            this.splitTrigger.Disable();
        }
        if (this.boostTrigger != null)
        {
            this.boostTrigger.Disable();
        }
        if (this.splitEffect != null)
        {
            this.splitEffect.Disable();
        }
        if (this.myEyes != null)
        {
            this.myEyes.Hide();
            this.myEyes.Disable();
            myEyes.gameObject.SetActiveRecursively(false);
            this.myEyes = null;
        }
        if (this.shadow != null)
        {
            this.shadow.Disable();
        }
        this.children.Clear();
        for (int ii = 0; ii < thisSprite.transform.childCount; ii++)
        {
            this.children.Add(thisSprite.transform.GetChild(ii));
        }
        foreach (Transform t in this.children)
        {
            t.parent = null;
            t.gameObject.SetActiveRecursively(false);
        }
        this.children.Clear();
        this.thisSprite.transform.parent = null;
        this.thisSprite.gameObject.SetActiveRecursively(false);
        this.gameObject.SetActiveRecursively(false);
    }
    
    /// <summary>
    /// Prepares this missile for another flight by copying tunable settings from r and clearing
    /// every per-flight flag, touch and path. It also cancels the repeating trail started by
    /// PlayBoostEffect, which otherwise keeps running.
    /// </summary>
    public override void Reset(Rocket r) 
    {
        this.ExplodeSound = r.ExplodeSound;
        if (this.splitEffect != null)
        {
            this.splitEffect.Stop();
        }
        base.Reset(r);
        if (base.IsInvoking("SpawnOneSprite"))
        {
            base.CancelInvoke("SpawnOneSprite");
        }
        this.CanRepath = r.CanRepath;
        this.LifeTime = r.LifeTime;
        this.BoostOnPath = r.BoostOnPath;
        this.ImpactCount = r.ImpactCount;
        this.InitialSpeed = r.rocketSpeed;
        this.exploding = false;
        this.splitWaiting = false;
        this.teleportWaiting = false;
        this.boostWaiting = false;
        this.teleportSprite = null;
        // Restoring -100 makes CanTeleport true again at once; see the field initializer.
        this.lastTeleportTime = -100;
        this.lastEffect = 0.0f;
        this.splitting = false;
        this.warped = false;
        this.currentTouch = null;
        this.pendingPath = null;
        this.wasPathing = false;
        
        
        // Undoes the shrink done by a warp and the hiding done by Teleport.
        this.thisSprite.transform.localScale = new Vector3(1,1,1);
        this.thisSprite.Hide(false);
        this.thisSprite.RevertToStatic();

        // Eyes are spawned only when an EyeLocation is set and none exist yet, parented to the
        // sprite transform, and then reused on later resets.
        if (this.EyeLocation != null)
        {
            if (this.myEyes == null)
            {
                this.myEyes = GameManager.instance.Effects.SpawnEyes(this.EyeLocation, this.thisSprite.transform);
            }
            this.myEyes.Reset();
        }
        if (this.myEyes != null)
        {
            myEyes.gameObject.SetActiveRecursively(true);
            this.myEyes.Reset();
        }
        if (this.splitTrigger != null)
        {
            this.splitTrigger.Reset();
        }
        if (this.boostTrigger != null)
        {
            this.boostTrigger.Reset();
        }
        
    }

    /// <summary>
    /// With setup true, the unit manager hands back a new sprite index through the out parameter,
    /// and the sprite becomes this missile's own. With setup false, the stored index spawns an
    /// extra copy, such as a teleport ghost or trail piece, without replacing thisSprite, so it
    /// needs an earlier setup call. Children of managed sprites are registered with the GUI sprite
    /// manager, and the AlreadyAdded check prevents registering them twice.
    /// </summary>
    protected PackedSprite SpawnRocketSprite(Vector3 pos, Quaternion rot, bool setup)
    {
        PackedSprite sprite;
        if (setup)
        {
            sprite = GameManager.instance.unitManager.SpawnSprite(this.PuchaseID, this.TeamID, pos, rot, out this.mySpriteIndex);
        }
        else
        {
            sprite = GameManager.instance.unitManager.SpawnSprite(this.PuchaseID, this.TeamID, pos, rot, this.mySpriteIndex);
        }
        
        if (sprite.managed)
        {
            if (setup)
            {
                this.SetSprite(sprite);
                foreach (PackedSprite child in sprite.GetComponentsInChildren<PackedSprite>())
                {
                    if (child.managed)
                    {
                        if (!GameManager.instance.gui.SM.AlreadyAdded(child))
                            GameManager.instance.gui.SM.AddSprite(child.gameObject);
                    }
                }
            }
        }
        else
        {
            if (setup)
            {
                this.SetSprite(sprite);
            }
        }
        return sprite;
    }
    
    /// <summary>
    /// Starts this missile's tap effect for a touch that did not begin on it. The effect starts in
    /// waiting mode and is released later by FinishRemoteBoost. Returns true only when an effect
    /// began; an inactive missile, or one whose effect is already waiting or running, returns
    /// false.
    /// </summary>
    public bool TryRemoteBoost(TouchTracker t)
    {
        if (!base.gameObject.active)
        {
            return false;
        }
        if (this.TapEffect == ETapEffect.BOOST)
        {
            if (!this.boostWaiting && !this.boosting)
            {          
                GameManager.instance.TapUsed[(int)PuchaseID] = true;
                this.boostWaiting = true;
                GameManager.instance.TappedRocket = true;
                GameManager.instance.TapUsed[(int)PuchaseID] = true;
                base.StartCoroutine(this.Boost(t));
                return true;
            }
        }
        else if (this.TapEffect == ETapEffect.TELEPORT)
        {
            if (!this.teleportWaiting && !this.teleporting)
            {
                // Records where the current path ends so Teleport aims toward it rather than along
                // the current heading.
                if (this.Path != null)
                {
                    this.oldEnd = this.GetPathEnd();
                    this.wasPathing = true;
                }
                this.teleportWaiting = true;

                GameManager.instance.TapUsed[(int)PuchaseID] = true;
                base.StartCoroutine(this.Teleport(t));
                return true;
            }
        }
        else if (this.TapEffect == ETapEffect.SPLIT)
        {
            if (!this.splitWaiting && !this.splitting)
            {
                // The split is not started yet: if FinishRemoteBoost arrives before WaitToSplit
                // wakes, it clears splitTouch and splits at once, so a quick tap splits
                // immediately and a hold plays the split effect first.
                this.splitTouch = t;
                // short wait before deciding to split
                base.StartCoroutine(WaitToSplit());
                return true;
            }
        }
        return false;
    }
    
    private IEnumerator WaitToSplit()
    {
        // If the touch is still held when the wait ends, splitWaiting is set so Split plays its
        // effect and holds until FinishRemoteBoost clears the flag.
        yield return new WaitForSeconds(this.SplitTouchTimeThreshold);
        // The check on this covers a missile destroyed during the wait; a second tap during the
        // wait starts a second wait, and only the first of them starts the split.
        if (this != null && this.splitTouch != null && !this.splitWaiting && !this.splitting)
        {
            this.splitWaiting = true;
            GameManager.instance.TapUsed[(int)PuchaseID] = true;
            base.StartCoroutine(this.Split(this.splitTouch));
        }
    }
    
    /// <summary>
    /// Ends a remote touch. A SPLIT missile whose split has not yet turned into a held one splits
    /// now with no tracker, which means immediately. Clearing all three waiting flags releases any
    /// Boost, Teleport or Split coroutine that is polling them.
    /// </summary>
    public void FinishRemoteBoost()
    {
        this.splitTouch = null;
        if (this.TapEffect == ETapEffect.SPLIT)
        {
            if (!this.splitWaiting)
            {
                GameManager.instance.TapUsed[(int)PuchaseID] = true;
                base.StartCoroutine(this.Split(null));
            }
        }
        this.boostWaiting = false;
        this.splitWaiting = false;
        this.teleportWaiting = false;
    }
    
    /// <summary>
    /// The touch that began on this missile, set in OnTouchBegin and cleared in OnTouchEnd or when
    /// a teleport fails on cooldown.
    /// </summary>
    TouchTracker currentTouch;
    /// <summary>
    /// A path drawn by the current touch that has not been applied yet; boost missiles hold it
    /// until the touch is known to be a drag.
    /// </summary>
    TracedPath pendingPath;

    /// <summary>
    /// The old path end and whether one existed, kept so Teleport can aim toward where the missile
    /// was going.
    /// </summary>
    Vector3 oldEnd;
    bool wasPathing = false;
    
    
    protected PackedSprite thisSprite;
    
    /// <summary>
    /// Shared by all missiles: reset to zero at each rocket-on-rocket hit and incremented for each
    /// rocket caught in a blast.
    /// </summary>
    private static int waitCount = 0;
    EnemySplitTrigger splitTrigger;
    EnemyBoostTrigger boostTrigger;

    TouchTracker splitTouch;
    RocketShadow shadow;
    
    /// <summary>
    /// A warp shrinks the missile by 2 units per second, so from scale 1 it explodes after half a
    /// second. The branches below then fire a long press for the tap effect: the touch must still
    /// lie within longTouchVariation of its start, exceed its hold threshold, and find no effect of
    /// that kind already running or waiting.
    /// </summary>
    public override void Update() 
    {
        if (warped)
        {
            float diff = 2.0f * Time.deltaTime;
            this.transform.localScale -= new Vector3(diff, diff, 0);
            if (this.transform.localScale.x <= 0.0f)
            {
                this.transform.localScale = new Vector3(0,0,1);
                // A warp takes the missile whatever impacts it has left.
                this.ImpactCount = 0;
                Explode(false);
                warped = false;
            }
        }
        
        if (TapEffect == ETapEffect.BOOST &&
            currentTouch != null &&
            !TouchMovedOffMissile(currentTouch, longTouchVariation) &&
            !boostWaiting &&
            currentTouch.totalTime > TouchTimeThreshold &&
            !boosting)
        {
            boostWaiting = true;
            GameManager.instance.TappedRocket = true;
            GameManager.instance.TapUsed[(int)PuchaseID] = true;
            base.StartCoroutine(Boost(currentTouch));
        }
        else if (TapEffect == ETapEffect.TELEPORT &&
            currentTouch != null &&
            !TouchMovedOffMissile(currentTouch, longTouchVariation) &&
            !teleportWaiting &&
            currentTouch.totalTime > TouchTimeThreshold &&
            !teleporting)
        {
            // On cooldown the touch is dropped, so the failure warning shows once rather than
            // every frame.
            if (CanTeleport)
            {
                teleportWaiting = true;
                base.StartCoroutine(Teleport(currentTouch));
            }
            else
            {
                currentTouch = null;
                TeleportFailed();
            }
        }
        else if (this.TapEffect == ETapEffect.SPLIT &&
            currentTouch != null &&
            !TouchMovedOffMissile(this.currentTouch, longTouchVariation) &&
            !this.splitWaiting &&
            this.currentTouch.totalTime > this.SplitTouchTimeThreshold &&
            !this.splitting)
        {
            Debug.Log("start split in updated");
            this.splitWaiting = true;
            base.StartCoroutine(this.Split(this.currentTouch));
        }
        else if (currentTouch != null && pendingPath != null && TouchMovedOffMissile(currentTouch, newPathVariation))
        {  
            if (TapEffect == ETapEffect.BOOST && !boostWaiting)
            {
                BeginNewPathing();
            }
            
            pendingPath = null;
        }


        base.Update();
    }

    /// <summary>
    /// Draw layer 0 keeps this sprite above trail copies, which SpawnOneSprite puts one layer below
    /// it.
    /// </summary>
    protected void SetSprite(PackedSprite s)
    {
        this.thisSprite = s;
        this.thisSprite.drawLayer = 0;
        
        this.shadow = s.gameObject.GetComponent<RocketShadow>();
        if (this.shadow != null)
        {
            this.shadow.InitShadow();
        }
        else
        {
            Debug.LogError("rocketSprite NO SHADOW");
        }
        
        
    }

    /// <summary>
    /// Blinks the sprite between two tints every 0.25 s until the wait runs out. For example, a
    /// wait of 0.6 s takes steps of 0.25, 0.25 and a final 0.1; a wait of 0 skips the loop and
    /// explodes at once. It then marks the missile exploding, stops it, deals area damage and
    /// disables it.
    /// </summary>
    private IEnumerator CountDownToExplosion(float waitTime)
    {
        float t = waitTime;
        bool red = true;
        if (ShowExplosionRadius && this.ExplosionRadius > 0)
        {
            GameManager.instance.Effects.ShowExplosionRadius(base.transform.position, this.ExplosionRadius);
        }
        if (waitTime > 0.0f)
        {
            if (this.thisSprite != null && thisSprite.GetAnim("explode") != null)
            {
                thisSprite.PlayAnim("explode");
            }
            
            if (ShakeMag > 0.0f)
            {
                iTween.ShakePosition(this.gameObject, new Vector3(ShakeMag, ShakeMag, 0), waitTime);    
            }
            
        }
        
        while (t > 0.0f)
        {
            if (this.thisSprite != null)
            {
                if (red)
                {
                    FadeSprite.Do(thisSprite, EZAnimation.ANIM_MODE.To, new Color(1, .5f, .5f), new EZAnimation.Interpolator(EZAnimation.linear), 0.25f, 0.0f, null, null);
                }
                else
                {
                    FadeSprite.Do(thisSprite, EZAnimation.ANIM_MODE.To, new Color(.5f, .5f, .5f), new EZAnimation.Interpolator(EZAnimation.linear), 0.25f, 0.0f, null, null);
                }
                
            }
            red = !red;
            if (t >= 0.25f)
            {
                yield return new WaitForSeconds(0.25f);
            }
            else
            {
                yield return new WaitForSeconds(t);
            }
            t -= 0.25f;
        }
        
        iTween.Stop(base.gameObject);
        // Set before the overlap search so that this missile, if found among the colliders, is
        // skipped by the Exploding check.
        this.exploding = true;
        this.Stop();
        this.SpawnExplosion();
        if (this.ExplosionRadius > 0)
        {
            if (ShowExplosionRadius)
            {
                GameManager.instance.ShakeCamera();
            }
            Collider[] col = Physics.OverlapSphere(base.transform.position, this.ExplosionRadius);
            if (col != null)
            {
                for (int ii = 0; ii < col.Length; ii++)
                {
                    if (col[ii].gameObject.CompareTag("Rocket"))
                    {
                        Rocket r = col[ii].gameObject.GetComponent<Rocket>();
                        if(r != null)
                        {
                            // A player's blast spares the player's own rockets. A blast from any
                            // other team's missile destroys every rocket in range, its own team's
                            // included.
                            if (r.TeamID != this.TeamID || this.TeamID != GameManager.instance.PlayerID)
                            {
                                if (!r.Exploding)
                                {
                                    CoincidentDestruction(r, false, waitCount++);
                                }
                                
                            }
                        }
                    }
                    else if (this.ShowExplosionRadius && col[ii].gameObject.CompareTag("Base"))
                    {
                        RocketBase rBase = col[ii].gameObject.GetComponent<RocketBase>();
                        if (rBase != null && rBase.CanNuke(this.TeamID, true))
                        {
                            rBase.TryNuke();
                        }
                    }
                    else if (this.ShowExplosionRadius && col[ii].gameObject.CompareTag("Border"))
                    {
                        Barrier b = col[ii].gameObject.GetComponent<Barrier>();
                        if (b != null && b.TeamId != this.TeamID)
                        {
                            b.Impacted();
                        }
                    }
                }
            }
        }
        this.warped = false;
        this.transform.localScale = new Vector3(1,1,1);
        Disable();
    }
    
    protected virtual void SpawnExplosion()
    {
        
    }

    /// <summary>
    /// Explodes r at once with no countdown. The kill is credited to the player only when that call
    /// actually started r's explosion and r is not the player's.
    /// </summary>
    private void DelayedDestroy(Missile r, int teamID, float waitTime)
    {
        if (r.Explode(false))
        {
            if (r.TeamID != GameManager.instance.PlayerID)
            {
                GameManager.instance.PlayerTeam.KilledUnit(r, false);
            }
        
        }
    }
    
    private void CoincidentDestruction(Missile r, bool destroySelf, int explosionCount)
    {
        this.DelayedDestroy(r, TeamID, 0.5f * explosionCount);
    }
    
    /// <summary>
    /// RPC target, so with a network every peer, the sender included, runs the same countdown.
    /// </summary>
    [RPC]
    private void LocalExplode(bool wait)
    {
        base.StartCoroutine(CountDownToExplosion(wait ? WaitToExplode : 0));   
    }
    
    /// <summary>
    /// Returns true only for the call that starts the explosion. With ImpactCount 2, the first two
    /// calls bring it to 1 and then 0 and return false, the third returns true, and any later call
    /// returns false. The defense-mode phase report runs on each call that gets past the first
    /// check, absorbed hits included.
    /// </summary>
    public bool Explode(bool wait)
    {
        if (this.exploding)
        {
            return false;
        }
        if (this.ImpactCount > 0)
        {
            this.ImpactCount--;
        }
        else
        {
            exploding = true;
        }
        if (GameManager.instance.GameMode == EGameMode.DEFENSE &&
            this.TeamID != GameManager.instance.PlayerID)
        {
            GameManager.instance.PhaseManager.KilledUnitInPhase(this.MyPhase);
        }
        if (this.exploding)
        {
            if (Network.peerType == NetworkPeerType.Disconnected)
            {
                LocalExplode(wait);
            }
            else
            {
                networkView.RPC("LocalExplode", RPCMode.All, wait);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only the owning peer, or any peer without a network view, reacts to collisions.
    /// Rocket-on-rocket hits are resolved only offline or on the server.
    /// </summary>
    public IEnumerator OnTriggerEnter(Collider collider)
    {
        if (this.networkView != null && !this.networkView.isMine)
        {
            yield break;
        }
            
        if (collider.CompareTag("Rocket"))
        {
            if (Network.peerType == NetworkPeerType.Disconnected ||
                Network.isServer)
            {
                // The collider belongs to a child object, so the Missile is looked up under the
                // collider's parent. A teleporting missile cannot be hit.
                Missile rColl = collider.transform.parent.GetComponentInChildren<Missile>();
                if (rColl != null && this != null &&
                    rColl.TeamID != this.TeamID && !rColl.teleporting)
                {
                    waitCount = 0;
                    CoincidentDestruction(rColl, true, 0);
                    // If Explode returns false, something else had already exploded this missile,
                    // or the hit was absorbed by ImpactCount.
                    if (Explode(false)) //nothing else triggered us
                    {
                        if (this.TeamID != GameManager.instance.PlayerID)
                        {
                            GameManager.instance.PlayerTeam.KilledUnit(this, true);
                        }
                    }
                }
            }
        }
        else if (collider.CompareTag("Base"))
        {
            RocketBase rBase = collider.gameObject.GetComponent<RocketBase>();
            // A base that refuses the nuke for this team lets the missile pass without exploding.
            if (rBase.CanNuke(this.TeamID, false))
            {
                rBase.TryNuke();
                Explode(false);
            }
        }
        else if (collider.CompareTag("Border"))
        {
            // A border without a Barrier always destroys the missile; a barrier of the missile's
            // own team lets it through.
            Barrier b = collider.gameObject.GetComponent<Barrier>();
            if (b == null)
            {
                Explode(false);
            }
            else if (b.TeamId != this.TeamID)
            {
                b.Impacted();
                Explode(false);
            }
            
        }
        else if (collider.CompareTag("Supply") && this.TeamID != GameManager.instance.PlayerID)
        {
            SupplyPlane p = collider.gameObject.GetComponent<SupplyPlane>();
            if (p != null)
            {
                p.Explode();
                Explode(false);
            }
        }
        else if (collider.CompareTag("EnemySupply") && this.TeamID == GameManager.instance.PlayerID)
        {
            SupplyPlane p = collider.gameObject.GetComponent<SupplyPlane>();
            if (p != null)
            {
                p.Explode();
                Explode(false);
            }
        }
        else if (collider.CompareTag("Warp"))
        {
            // only the player can warp
            // see Update()
            if (!warped && TeamID == 0)
            {
                warped = true;
                warpLoc = collider.transform.position;
            }
        }

    }
    
    /// <summary>
    /// Restores TurnRate to original after waitTime seconds.
    /// </summary>
    private IEnumerator ResetTurnRate(float original, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        this.TurnRate = original; 
    }
    
    /// <summary>
    /// With a null tracker (a tap) the split happens right away. With a tracker (a hold), the split
    /// effect plays and the coroutine waits each frame until splitWaiting is cleared. Copies fan
    /// out symmetrically: with SplitAngle 30 and SplitCount 3, the headings are rotated by -30, 0
    /// and +30 degrees from the missile, and each copy is sent 100 units along its own heading.
    /// </summary>
    public IEnumerator Split(TouchTracker tracker)
    {
        this.splitting = true;
        this.CancelPath();
        OnComplete();
        if (tracker != null)
        {
            this.splitEffect.Split();
        }
        else
        {
            this.splitWaiting = false;
        }

        if (this.SplitPrefab != null)
        {
            while (this.splitWaiting)
            {
                yield return new WaitForEndOfFrame();
            }

            Vector3 euler = this.transform.rotation.eulerAngles;
            euler.z -= splitEffect.SplitAngle;
            float angleStep = splitEffect.SplitAngle * 2.0f / (this.SplitCount - 1);
            for (int ii = 0; ii < this.SplitCount; ii++)
            {
                Quaternion r = Quaternion.Euler(euler);
                Rocket splitRocket = Rocket.ActivateRocket(this.SplitPrefab, this.transform.position, this.TeamID, -1, 1f);
                splitRocket.transform.rotation = r;
                if (this.TeamID != GameManager.instance.PlayerID)
                {
                    // Copies not owned by the player are added to the live unit count.
                    GameManager.instance.UnitCount++;
                }
                Vector3 dir = splitRocket.transform.rotation * new Vector3(1, 0, 0);
                dir.Normalize();
                splitRocket.SetInitialDirection(dir);
                splitRocket.MoveTo(splitRocket.transform.position + dir * 100);
                euler.z += angleStep;    
            }
            GameManager.instance.Sounds.PlaySound(ESoundEffect.SPLIT_MISSILE);
            // Silenced so that only the split sound plays when this missile is removed.
            ExplodeSound = ESoundEffect.NONE;
            splitEffect.Stop();
            Explode(false);
        }
        else
        {
            Debug.LogError("Expected a SplitPrefab");
        }
        
        this.splitting = false;
    }
    
    /// <summary>
    /// Fade-completion callback passed by Teleport: when the sprite is on animation index 0, every
    /// child of the missile is deactivated.
    /// </summary>
    public void AnimCompleteDelegate(EZAnimation anim)
    {
        if (this != null && thisSprite.CurAnimIndex == 0)
        {
            for (int ii = 0; ii < this.transform.childCount; ii++)
            {
                this.transform.GetChild(ii).gameObject.SetActiveRecursively(false);
            }
        }
    }
    
    /// <summary>
    /// The ghost's extra distance grows linearly with hold time, plus a power term. With
    /// RocketSpeed 10, power 6 and scale 20, a 0.5 s hold gives 5 + 0.3125 = 5.31 and a 1 s hold
    /// gives 10 + 20 = 30; callers add MinTelportDistance. The Max keeps the result at least the
    /// linear part if the power term is negative.
    /// </summary>
    private float TeleportDistance(float time)
    {
        float linear = time * RocketSpeed;
        
        return Mathf.Max(linear, linear + Mathf.Pow(time, TelportDistancePower) * TelportDistanceScale);
    }

    private void Show(bool visible)
    {
        base.gameObject.SetActiveRecursively(visible);
        if (visible && this.myEyes != null)
        {
            this.myEyes.Hide();
        }

    }
    
    /// <summary>
    /// Nearby rockets ride along with a teleport. Each is deactivated and its offset recorded, with
    /// the same index in both lists; the radius is also drawn on screen.
    /// </summary>
    private void CaptureLocalMissiles(float radius)
    {
        GameManager.instance.Effects.ShowExplosionRadius(this.transform.position, radius);
        this.localMissiles.Clear();
        this.localOffsets.Clear();
        Collider[] col = Physics.OverlapSphere(this.transform.position, radius);
        if (col != null)
        {
            for (int ii = 0; ii < col.Length; ii++)
            {
                if (col[ii].gameObject != this.gameObject && col[ii].gameObject.CompareTag("Rocket"))
                {
                    Rocket r = col[ii].gameObject.GetComponent<Rocket>();
                    if(r != null)
                    {
                        this.localMissiles.Add(r);
                        this.localOffsets.Add(col[ii].transform.position - this.transform.position);
                        col[ii].gameObject.SetActiveRecursively(false);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Puts each captured rocket back at its old offset from the new position and cancels its path,
    /// so it doesn't steer back toward its old route.
    /// </summary>
    private void ReleaseLocalMissiles(Vector3 pos)
    {
        for (int ii = 0; ii < localMissiles.Count; ii++)
        {
            Rocket r = localMissiles[ii];
            r.Show(true);
            r.transform.position = pos + localOffsets[ii];
            r.CancelPath();
        }
    }
    
    /// <summary>
    /// Aims toward the old path end if the missile was following one, otherwise along its current
    /// heading. The missile fades out, stops, and captures nearby rockets. While the touch is held,
    /// a dim ghost sprite marks the landing point and moves farther out as the hold lengthens. A
    /// tap never enters the loop, so it jumps only MinTelportDistance, after a TeleportDelay pause.
    /// </summary>
    private IEnumerator Teleport(TouchTracker tracker)
    {
        Vector3 teleportDirection = this.Direction;
        if (this.Path != null && wasPathing)
        {
            Vector3 p = this.oldEnd;
            p.z = GameLayers.MISSILE_DEPTH;

            Vector3 thisP = new Vector3(this.transform.position.x, this.transform.position.y, GameLayers.MISSILE_DEPTH);
            teleportDirection = p - thisP;
            teleportDirection.Normalize();
        }
        wasPathing = false;
        
        this.teleporting = true;
        SocialConduit.ReportAchievement(EAchievement.TELEPORTED,100f);
        this.CancelPath();
        OnComplete();

        PlayTeleportEffect(this.transform.position, this.transform.rotation, false);
        if (thisSprite.animation["Teleporting"] != null)
        {
            thisSprite.animation.Play("Teleporting");
        }
        FadeSprite fadeAnim = FadeSprite.Do(thisSprite, EZAnimation.ANIM_MODE.To, new Color(1,1,1,0), new EZAnimation.Interpolator(EZAnimation.linear), 0.3f, 0.0f, null, AnimCompleteDelegate);
        this.StopMoving();
        GameManager.instance.Sounds.PlaySound(ESoundEffect.TELEPORT_START);

        CaptureLocalMissiles(20.0f);
        
        while (teleportWaiting)
        {
            if (teleportSprite == null)
            {
                this.SetDirection(teleportDirection);
                PackedSprite spr = this.SpawnRocketSprite(transform.position, transform.rotation, false);
                this.teleportSprite = spr.transform;
                teleportSprite.localScale = new Vector3(1,1,1);
                spr.SetColor(new Color(0,0,0.2f,0.5f));
                teleportSprite.transform.rotation = this.transform.rotation;
            }
            if (Time.time - lastEffect >= this.TeleportEffectInterval)
            {
                lastEffect = Time.time;
                teleportSprite.transform.position = this.transform.position + teleportDirection * MinTelportDistance + teleportDirection * TeleportDistance(tracker.totalTime);
                PlayTeleportEffect(teleportSprite.transform.position + new Vector3(0,0,0.1f), this.transform.rotation, true);
            }
            yield return new WaitForEndOfFrame();
        }

        // With a ghost, the jump uses the final hold time, the same formula that placed the ghost.
        float teleportDistance;
        if (teleportSprite != null)
        {
            teleportSprite.gameObject.SetActiveRecursively(false);
            teleportSprite = null;
            teleportDistance = TeleportDistance(tracker.totalTime) + MinTelportDistance;
            Vector3 p = this.transform.position + teleportDirection * teleportDistance;
           
            PlayTeleportEffect(p + new Vector3(0,0,0.1f), this.transform.rotation, true);
            
            if (fadeAnim.running)
            {
                fadeAnim._cancel();
            }
        }
        else
        {
            teleportDirection = this.Direction;
            teleportDistance = this.MinTelportDistance;
            Vector3 p = this.transform.position + teleportDirection * teleportDistance;
            
            PlayTeleportEffect(p, this.transform.rotation, true);
            
            yield return new WaitForSeconds(this.TeleportDelay);
        }
        
        
        thisSprite.Hide(false);
        thisSprite.animation.Stop("Teleporting");
        thisSprite.transform.localScale = new Vector3(1,1,1);
        base.gameObject.SetActiveRecursively(true);
        
        // The missile lands teleportDistance ahead, then heads on toward a point 2*rocketSpeed
        // further along the same direction.
        Vector3 teleportPos = this.transform.position + teleportDirection * teleportDistance;
        teleportPos.z = GameLayers.MISSILE_DEPTH;
        this.transform.position = teleportPos;
        
        Vector3 pos = base.transform.position + teleportDirection * 2 * this.rocketSpeed;
        MoveTo(new Vector2(pos.x, pos.y));
        
        FadeSprite.Do(thisSprite, EZAnimation.ANIM_MODE.To, new Color(1,1,1,1), new EZAnimation.Interpolator(EZAnimation.linear), .5f, 0.0f, null, null);
        this.teleporting = false;
        // The cooldown is measured from landing, not from when the teleport began.
        lastTeleportTime = Time.time;
        
        GameManager.instance.Sounds.PlaySound(ESoundEffect.TELEPORT_END);
        ReleaseLocalMissiles(teleportPos);
    }
    
    /// <summary>
    /// Raises the speed to 100 and turns off repathing and bouncing; nothing in this class lowers
    /// the speed again. When BoostOnPath is set, the fixed path starts only after the touch is
    /// released.
    /// </summary>
    public IEnumerator Boost(TouchTracker tracker)
    {
        SocialConduit.ReportAchievement(EAchievement.BOOSTED, 100.0f);
        GameManager.instance.TappedRocket = true;
        
        if (pendingPath != null)
        {
            this.pendingPath = null;
        }
        
        boosting = true;
        CanRepath = false;
        RocketSpeed = 100;
        canBounce = false;
        this.PlayBoostEffect();
        if (BoostOnPath)
        {
            while (boostWaiting) { yield return new WaitForEndOfFrame(); }
        }
        StartFixedPath();
        this.CancelPath();
    }
    
    /// <summary>
    /// Sets the pending path's first two screen points to the selected unit's current screen
    /// position, then rebuilds the curve and moves the unit onto its world points.
    /// </summary>
    private void BeginNewPathing()
    {
        // first make a straight path
        pendingPath.segs[0] = Camera.main.WorldToScreenPoint(pendingPath.selected.transform.position);
        pendingPath.segs[1] = pendingPath.segs[0];
        GameManager.instance.LineManager.UpdateCurve(pendingPath);
        
        
        this.pendingPath.selected.MoveOnPath(this.pendingPath.curvePointsWorld, this.pendingPath.segCount);
    }
    
    /// <summary>
    /// Touches from another peer's missile are ignored. Non-boost missiles start following a newly
    /// drawn path at once. Boost missiles keep it pending until Update or OnTouchEnd decides
    /// whether the touch is a drag, so a press-and-hold can still boost.
    /// </summary>
    public void OnTouchBegin(TracedPath newPath)
    {
        if (this.networkView != null && !this.networkView.isMine)
        {
            return;
        }
        currentTouch = newPath.tracker;
        if (CanRepath)
        {
           if (Path != null)
            {
                this.oldEnd = this.GetPathEnd();
                this.wasPathing = true;
            }
            this.pendingPath = newPath;
            
            if (TapEffect != ETapEffect.BOOST)
            {
                BeginNewPathing();
            }
            
        }
    }

    /// <summary>
    /// Compares only the first and last screen positions; for example, with the default 30 and a
    /// pixel ratio of 2, the touch must drift more than 60 pixels.
    /// </summary>
    private bool TouchMovedOffMissile(TouchTracker tracker, float dist)
    {
        return (tracker.LastTouch.position - tracker.FirstTouch.position).magnitude > dist;
    }

    /// <summary>
    /// Ignores the end of any touch other than the one that began on this missile. A touch that
    /// moved away counts as a drag, not a tap: it applies the boost missile's pending path and
    /// triggers nothing else, unless the missile is mid-teleport. Otherwise, if a long press
    /// already started the effect, clearing its waiting flag releases it; if not, the tap effect
    /// starts now.
    /// </summary>
    public void OnTouchEnd(TracedPath path)
    {
        if (this.networkView != null && !this.networkView.isMine)
        {
            return;
        }
            
        if(this.currentTouch != path.tracker)
        {
            return;
        }
        if (TapEffect == ETapEffect.TELEPORT && this.pendingPath != null)
        {
            this.pendingPath = null;
        }
        TouchTracker saveTracker = currentTouch;
        currentTouch = null;
        if (!teleporting && TouchMovedOffMissile(path.tracker, longTouchVariation))
        {
            if (TapEffect == ETapEffect.BOOST && this.pendingPath != null)
            {
                BeginNewPathing();
            }
            return;
        }
        switch(TapEffect)
        {
            case ETapEffect.BOOST:
                if (!base.gameObject.active)
                {
                    return;
                }
                if (boostWaiting)
                {
                    boostWaiting = false;
                    
                }
                else if(!boosting)
                {
                    GameManager.instance.TapUsed[(int)PuchaseID] = true;
                    base.StartCoroutine(Boost(saveTracker));
                }
                break;
            case ETapEffect.EXPLODE:
                GameManager.instance.NukeUsed = true;
                GameManager.instance.TapUsed[(int)PuchaseID] = true;
                // A tap on an EXPLODE missile uses the WaitToExplode countdown.
                Explode(true);
                break;
            case ETapEffect.TELEPORT:
                if (CanTeleport)
                {
                    if (teleportWaiting)
                    {
                        teleportWaiting = false;
                        
                    }
                    else
                    {
                        base.StartCoroutine(Teleport(saveTracker));
                        GameManager.instance.TapUsed[(int)PuchaseID] = true;
                    }
                }
                else
                {
                    TeleportFailed();
                }
                break;
            case ETapEffect.SPLIT:
                if (this.splitWaiting)
                {
                    this.splitWaiting = false;
                }
                else
                {
                    GameManager.instance.TapUsed[(int)PuchaseID] = true;
                    base.StartCoroutine(this.Split(null));
                }
                    
                break;
        }
    }

    /// <summary>
    /// Shows a warning icon on the missile and posts the "Cooling" message for 2 seconds.
    /// </summary>
    private void TeleportFailed()
    {
        
        GameManager.instance.Effects.ShowWarningIcon(this.transform);
        GameManager.instance.messageManager.PostMessage("Cooling", 2.0f, true);
        
        
    }
    
    /// <summary>
    /// Only BOOST, SPLIT, EXPLODE and TELEPORT have tap handling; NONE and COUNT fall through
    /// OnTouchEnd's switch with no effect.
    /// </summary>
    public enum ETapEffect
    {   
        NONE,
        BOOST,
        SPLIT,
        EXPLODE,
        TELEPORT,
        COUNT
    }
    
    
    /// <summary>
    /// Starts a trail of fading sprite copies every 0.2 s, delayed 0.4 s when BoostFX plays. The
    /// repetition continues until Reset cancels it; SpawnOneSprite skips its work while the missile
    /// is inactive.
    /// </summary>
    private void PlayBoostEffect()
    {
        GameManager.instance.Effects.PlayBoostEffect(this.transform.position, this.transform.rotation);
        if (BoostFX != null)
        {
            
            if (this.thisSprite.animation != null)
            {
                this.thisSprite.animation["boost"].speed = 1.5f;
                this.thisSprite.animation.Play("boost");
            }
            Instantiate(BoostFX, transform.position, BoostFX.rotation * transform.rotation);
            InvokeRepeating("SpawnOneSprite", 0.4f, 0.2f);
        }
        else
        {
            InvokeRepeating("SpawnOneSprite", 0, 0.2f);
        }
        
    }
    
    private void PlayTeleportEffect(Vector3 pos, Quaternion rot, bool neverMakeTimer)
    {
        
        if (TeleportFX != null)
        {
            Instantiate(TeleportFX, pos, rot);
        }
            
    }

    
    
    /// <summary>
    /// Callback passed to the trail fades: it turns each copy off once its fade ends.
    /// </summary>
    private void DeactivateSprite(EZAnimation anim)
    {
        if (anim == null)
        {
            return;
        }
        
        PackedSprite s = (PackedSprite)anim.GetSubject();
        if (s != null && s.gameObject != null)
        {
            s.gameObject.SetActiveRecursively(false);
        }
        
    }
    
    /// <summary>
    /// Each trail copy is spawned at the missile's current pose from the stored sprite index, drawn
    /// one layer below the missile, and faded from 75% opaque black to clear over one second.
    /// </summary>
    private void SpawnOneSprite()
    {
        if (!base.gameObject.active)
        {
            return;
        }

        PackedSprite trailSprite = this.SpawnRocketSprite(transform.position, transform.rotation, false);
        
        if (this != null && trailSprite != null && this.thisSprite != null)
        {
            trailSprite.SetDrawLayer(this.thisSprite.drawLayer - 1);
            Color color = new Color(0,0,0,0.75f);
            FadeSprite.Do(trailSprite, EZAnimation.ANIM_MODE.FromTo, color, Color.clear, new EZAnimation.Interpolator(EZAnimation.linear), 1.0f, 0.0f, null, DeactivateSprite);
        }
    }
        
}
