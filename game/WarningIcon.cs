/*
 * Flashes a warning icon. Reset shows the sprite at full size in white, fades it toward
 * transparent black, plays the warning sound and schedules Expire, which detaches and deactivates
 * the object.
 */
using UnityEngine;

[RequireComponent(typeof(PackedSprite))]
public class WarningIcon : MonoBehaviour
{
    private PackedSprite sprite;
    private FadeSprite fader;

    public float FadeDuration =  1f;
    public float FadeDelay = 1f;

	// Use this for initialization
    void Start()
    {
    }

    public void Reset()
    {
        if (sprite == null)
        {
            sprite = gameObject.GetComponent<PackedSprite>();
        }

        gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        sprite.Hide(false);
        sprite.SetColor(Color.white);
        Color transparentBlack = Color.black;
        transparentBlack.a = 0f;

        if (fader != null)
        {
            // Stopping the previous fade keeps two fades from running at once when Reset is called
            // again.
            fader.Stop();
        }

        fader = FadeSprite.Do(
           sprite,
            EZAnimation.ANIM_MODE.By,
            Color.white,
            transparentBlack,
            EZAnimation.linear,
            FadeDuration,
            FadeDelay,
            null,
            null);

        // With the default values, Expire runs 2 seconds after Reset: a 1 second delay plus a 1
        // second fade.
        // An earlier Reset's Expire is dropped, so it does not cut this warning short.
        this.CancelInvoke("Expire");
        this.Invoke("Expire", FadeDuration + FadeDelay);

        GameManager.instance.Sounds.PlaySound(ESoundEffect.WARNING, audio);
    }

    public void Expire()
    {
        gameObject.transform.parent = null;
        gameObject.SetActiveRecursively(false);
    }
}
