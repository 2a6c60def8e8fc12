/*
 * Shows the time-control tutorial slide TimeToWait seconds after this object starts.
 */
using UnityEngine;

public class TutorialTimeTrigger : MonoBehaviour {

    public float TimeToWait = 5.0f;

	void Start () {
        Invoke("StartTute", TimeToWait);
	}

    void StartTute()
    {
        GameManager.instance.Tutorials.ShowTimeSlides();
    }

    void Update()
    {

    }
}
