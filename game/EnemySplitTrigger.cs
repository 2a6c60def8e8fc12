using UnityEngine;
using System.Collections;

/// <summary>
/// Splits its missile after a random delay and a shake; always scheduled, unlike the boost trigger.
/// </summary>
public class EnemySplitTrigger : MonoBehaviour
{
    public Missile MyMissile;

    public float SplitDelayMin = 4.0f;
    public float SplitDelayVariance = 1.0f;

    public Vector3 ShakeMag = new Vector3(1.0f, 1.0f, 0.0f);
    public float ShakeCount = 10.0f;
    public float ShakeDuration = 1.0f;

	// Use this for initialization
	void Start () {
        MyMissile = gameObject.GetComponent<Missile>();

        Reset();
	}

    IEnumerator SplitMissile()
    {
        // If my parent missile is destroyed then so am I, and I'll be destroyed soon as well
        if(MyMissile != null)
        {
            // Delay lies in [SplitDelayMin, SplitDelayMin + SplitDelayVariance] seconds, then the
            // shake runs before the split.
            float splitTime = SplitDelayMin + Random.Range(0.0f, SplitDelayVariance);

			yield return new WaitForSeconds(splitTime);

            Shake.Do(gameObject, ShakeMag, ShakeCount, ShakeDuration, 0.0f, null, null);

            yield return new WaitForSeconds(ShakeDuration);

            StartCoroutine(MyMissile.Split(null));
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
        StopCoroutine("SplitMissile");

        // Delays scale by InitialSpeed / RocketSpeed each call, so repeated Resets keep
        // multiplying them.
        float speedRatio = MyMissile.InitialSpeed / MyMissile.RocketSpeed;

        SplitDelayMin *= speedRatio;
        SplitDelayVariance *= speedRatio;

        StartCoroutine("SplitMissile");
    }
}
