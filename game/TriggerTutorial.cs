/*
 * After WaitTime seconds, shows a tutorial slide through the game manager, retrying every two
 * seconds while time scaling is unavailable.
 */
using UnityEngine;

public class TriggerTutorial : MonoBehaviour {

    public float WaitTime;
    public TutorialScreen TutorialSlidePrefab;

    // Use this for initialization
    void Start () {
        Invoke("ShowTutorial", WaitTime);
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    private void ShowTutorial()
    {
        if (TutorialSlidePrefab != null)
        {
            // A null prefab ends the retry loop entirely.
            if (GameManager.instance.TimeStuff.CanScale)
                GameManager.instance.Tutorials.ShowSlide(TutorialSlidePrefab);
            else
                Invoke("ShowTutorial", 2f);
        }
    }
}
