/*
 * Gives the missile on this object a chance to boost after a random delay, and shakes it first as
 * a warning. Reset rolls the chance and restarts the timer, scaling the delay by the missile's
 * speeds once it has started.
 */
using UnityEngine;
using System.Collections;

public class EnemyBoostTrigger : MonoBehaviour
{
    public Missile MyMissile;

    public float BoostChance = 1.0f;

    public float BoostDelayMin = 4.0f;
    public float BoostDelayVariance = 1.0f;

    public Vector3 ShakeMag = new Vector3(1.0f, 1.0f, 0.0f);
    public float ShakeCount = 10.0f;
    public float ShakeDuration = 1.0f;

    // Use this for initialization
    void Start()
    {
        MyMissile = gameObject.GetComponent<Missile>();

        Reset();
    }

    IEnumerator SplitMissile()
    {
        // If my parent missile is destroyed then so am I, and I'll be destroyed soon as well
        if (MyMissile != null)
        {
            float splitTime = BoostDelayMin + Random.Range(0.0f, BoostDelayVariance);

            yield return new WaitForSeconds(splitTime);

            Shake.Do(gameObject, ShakeMag, ShakeCount, ShakeDuration, 0.0f, null, null);

            yield return new WaitForSeconds(ShakeDuration);

            StartCoroutine(MyMissile.Boost(null));
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Disable()
    {
      	StopCoroutine("SplitMissile");
    }

    public void Reset()
    {
        // The coroutine is started by name, so these string-based stops can cancel it.
        StopCoroutine("SplitMissile");

        if (Random.Range(0.0f, 1.0f) <= BoostChance)
        {
            if (MyMissile.Started)
            {
                // E.g. InitialSpeed 5 and RocketSpeed 10 give a ratio of 0.5, turning a 4 to 5
                // second delay into 2 to 2.5; each call scales the stored values again.
                float speedRatio = MyMissile.InitialSpeed / MyMissile.RocketSpeed;

                BoostDelayMin *= speedRatio;
                BoostDelayVariance *= speedRatio;
            }

            StartCoroutine("SplitMissile");
        }
    }
}
