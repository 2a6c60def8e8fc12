/*
 * Launches pooled rockets and gives them a limited lifetime. ActivateRocket takes a free instance
 * from the prefab's pool, or instantiates one when no pool exists, and then sets its team. Reset
 * copies the settings from the prefab, and the speed is then scaled. Fire picks a launch
 * direction, sends the first leg either ahead or toward the world origin depending on game mode,
 * and starts a countdown that explodes the rocket. GetClosestRocket serves seeker targeting in
 * MovementBase.
 */
using UnityEngine;
using System.Collections;
using Ese.Logic;

[AddComponentMenu("Missiles/Rocket")]
public class Rocket : Missile
{
    /// <summary>
    /// Lifetime in seconds for every rocket except team 0 in DEFENSE mode, which uses LifeTime.
    /// </summary>
    private const float LIFETIME_DUELER = 60.0f;

    private SmokeTrail smokeTrail;

    public Transform Exhaust;

    public int ExplosionIndex;

    public override void Start()
    {
        base.Start();
    }

    public void StartingCooldown()
    {
        if(GameManager.instance.GameMode == EGameMode.DEFENSE && TeamID == 0)
        {
            StartCoroutine(Cooldown(LifeTime));
        }
        else
        {
            StartCoroutine(Cooldown(LIFETIME_DUELER));
        }
    }

    private IEnumerator Cooldown(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        // Reset's StopAllCoroutines cancels a pending countdown when the rocket is reused.
        Explode(true);
    }

    public override void Disable()
    {
        if (Exhaust != null)
        {
            // Undoes the parenting of the exhaust to the sprite done in ClientSetTeamID.
            Exhaust.parent = transform;
        }

        if (smokeTrail != null)
        {
            smokeTrail.Disable();
        }
        base.Disable();
    }

    public override void Reset(Rocket r)
    {
        StopAllCoroutines();

        base.Reset(r);
        if (Exhaust != null)
        {
            Exhaust.gameObject.SetActiveRecursively(true);

            // The prefab exhaust's position is added to this rocket's position, so it acts as an
            // offset.
            Exhaust.transform.position = transform.position + r.Exhaust.transform.position;
            Exhaust.transform.rotation = r.Exhaust.transform.rotation;
            Exhaust.transform.localScale = new Vector3(1, 1, 1);

            if (smokeTrail == null)
            {
                // The SmokeTrail is looked up once and cached; the Exhaust must carry one.
                smokeTrail = Exhaust.GetComponent<SmokeTrail>();
            }
            smokeTrail.Reset();
        }
    }

    public static Rocket ActivateRocket(Rocket prefab, Vector3 pos, int team, int phase, float speedScale)
    {
        Rocket rocketPrefab;
        Rocket rocket = null;

        // Without a pool for this prefab, a fresh instance is made and the prefab itself is the
        // Reset source.
        if (!GameManager.instance.unitManager.RocketPools.ContainsKey(prefab))
        {
            rocket = (Rocket)Instantiate(prefab, pos, Quaternion.identity);
            rocketPrefab = prefab;
        }
        else
        {
            ObjectRecycler<Rocket> pool = GameManager.instance.unitManager.RocketPools[prefab];
            rocket = pool.NextFree;
            rocket.transform.position = pos;
            rocket.transform.rotation = Quaternion.identity;
            rocketPrefab = pool.MyObject;
        }

        rocket.TeamID = team;

        rocket.Init(team, phase);

        rocket.Reset(rocketPrefab);

        // Scaling comes after Reset, so it multiplies the prefab's speed: a speed of 4 with
        // speedScale 1.5 gives 6.
        rocket.RocketSpeed = rocket.RocketSpeed * speedScale;

        return rocket;
    }

    public override Transform Fire(RocketBase b, Vector3 pos, Vector3 d, TracedPath path)
    {
        //Notify the CoreGame that this equipment has been used, so it doesn't exist between stages
        CoreGame.Instance.CheckUsed(PuchaseID);
        //FIRE
        Team team = GameManager.instance.teams[b.TeamID];

        Rocket rocket = ActivateRocket(this, pos, b.TeamID, -1, 1f);

		Vector3 dir = d;
        Vector3 launchPoint = Vector3.zero;
        if (team.LaunchPoint == null)
        {
            launchPoint = GameManager.instance.transform.position;
        }
        else
        {
            launchPoint = team.LaunchPoint.position;
        }
        // The launch point takes the rocket's y and z, so a derived direction is horizontal: a
        // rocket at x = 10 with a launch point at x = 0 gets (-1, 0, 0), or (1, 0, 0) when
        // reversed.
        launchPoint.z = rocket.transform.position.z;
        launchPoint.y = rocket.transform.position.y;

        // A direction is derived only when d is zero.
        if (dir.sqrMagnitude <= 0)
        {
            dir = launchPoint - rocket.transform.position;
            dir.Normalize();

            if (team.ReverseLaunchDirection)
            {
                dir = -dir;
            }
        }


        rocket.SetInitialDirection(dir);
        float angle = Mathf.Atan2(dir.y, dir.x) * 57.29578f;
        // Rotate adds the angle to the identity rotation set on activation.
        rocket.transform.Rotate(new Vector3(0, 0, angle));

        if (GameManager.instance.GameMode == EGameMode.DEFENSE)
        {
            // In DEFENSE mode the first leg ends 50 units along dir from pos; otherwise the rocket
            // heads for the world origin.
            rocket.MoveTo(pos + (dir * 50));
        }
        else
        {
            rocket.MoveTo(Vector3.zero);
        }

        rocket.StartingCooldown();

        return rocket.transform;
    }

    /// <summary>
    /// When networked, the team is sent by RPC to all peers so each builds the sprite; offline it
    /// is applied directly.
    /// </summary>
    public void Init(int team, int phaseIndex)
    {
        RocketSpeed = RocketSpeed * Random.Range(0.9f, 1.1f);

        //SET THE TEAM TO THE AFFILIATED SPRITE
        if (Network.peerType != NetworkPeerType.Disconnected)
        {
            networkView.RPC("ClientSetTeamID", RPCMode.All, team);
        }
        else
        {
            ClientSetTeamID(team);
        }

        phase = phaseIndex;
    }

    [RPC]
    private void ClientSetTeamID(int teamID)
    {
        TeamID = teamID;
        // The spawned sprite is parented and aligned to the rocket, and the exhaust then follows
        // the sprite.
        Transform missileSprite = SpawnRocketSprite(Vector3.zero, Quaternion.identity, true).transform;
        missileSprite.parent = this.transform;
        missileSprite.localPosition = Vector3.zero;
        missileSprite.localRotation = Quaternion.identity;
        missileSprite.position = missileSprite.parent.position;
        missileSprite.rotation = missileSprite.parent.rotation;

        if (Exhaust != null)
        {
            Exhaust.parent = missileSprite;
        }
    }

    public override void Update()
    {
        base.Update();
    }

    protected override void SpawnExplosion()
    {
        GameManager.instance.Effects.ExplosionEffect(this);
    }

    /// <summary>
    /// Scans every Rocket object, skips those on teamID, and compares squared distances; null when
    /// none qualify.
    /// </summary>
    public static Rocket GetClosestRocket(Vector3 origin, int teamID)
    {
        float closest = Mathf.Infinity;
        Rocket closestRocket = null;

        Rocket[] rockets = FindObjectsOfType(typeof(Rocket)) as Rocket[];

        foreach (Rocket rocket in rockets)
        {
            if (rocket.TeamID != teamID)
            {
                float dist = (rocket.transform.position - origin).sqrMagnitude;
                if (dist < closest)
                {
                    closest = dist;
                    closestRocket = rocket;
                }
            }
        }

        return closestRocket;
    }

}
