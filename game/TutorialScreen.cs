/*
 * Holds one slide's settings, which Tutorial reads when showing it: the overlay texture, how long
 * the slide stays, and whether it pauses time and blocks touch or UI input.
 */
using UnityEngine;

public class TutorialScreen : MonoBehaviour {

    public Texture2D Texture;
    public string Message;
    public bool OverrideControls = false;
    public bool StopGame = true;
    public bool BlockUI = true;
    public bool BlockGame = true;

    public float SlideTime = 10.0f;
    public float MinSlideTime = 3.0f;
    public float TextSpeed = 1.0f;

    [HideInInspector]
    public bool ShouldReturnControl = false;

    // Use this for initialization
    public virtual void Start()
    {
    }

    void Update()
    {
    }
}
