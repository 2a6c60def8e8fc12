/*
 * Shows a crate that lives for LifeTime seconds and pulses its alpha over the final FadeDuration
 * seconds before it is destroyed. With 10 and 5, for example, it starts pulsing at 5 seconds and
 * is gone at 10.
 */
using UnityEngine;
using System.Collections;

public class Goodies : MonoBehaviour
{
    public PackedSprite CrateSprite;

    public float LifeTime = 10.0f;
    public float FadeDuration = 5.0f;

    private bool pulseSprite = false;
    private float pulseStartTime;
    public float pulseFrequency = 2.0f;
    public float frequencyShiftSpeed = 8.0f;

	// Use this for initialization
	void Start ()
    {
        Vector3 pos = transform.position;
        pos.z = 0.0f;
        transform.position = pos;

	    if(LifeTime < FadeDuration)
        {
            Debug.LogError("Lifetime must be greater than the fade out duration");
        }

        GameManager.instance.Tutorials.ShowGoodiesSlide(transform);
        
        StartCoroutine(BeginDeath());
	}
	
	// Update is called once per frame
	void Update ()
    {
        if(pulseSprite)
        {
            Color col = CrateSprite.color;
            // Alpha follows a cosine whose frequency rises every frame, so the pulsing speeds up
            // until the crate is destroyed.
            col.a = Mathf.Cos(pulseFrequency * (Time.time - pulseStartTime));
            CrateSprite.SetColor(col);
            pulseFrequency += frequencyShiftSpeed * Time.deltaTime;
        }
    }

    IEnumerator BeginDeath()
    {
        yield return new WaitForSeconds(LifeTime - FadeDuration);

        pulseSprite = true;
        pulseStartTime = Time.time;

        // Destruction is scheduled when pulsing starts, so the pulsing lasts FadeDuration.
        Destroy(gameObject, FadeDuration);
    }
}
