using UnityEngine;

/// <summary>
/// A camera's fade to and from black: Alpha is how black the screen is, from 1 at the start. While
/// fading, it moves fadeSpeed a second (real time, so a paused game still fades) towards clear after
/// FadeIn or towards black after FadeOut.
/// </summary>
public class FadeInOut : MonoBehaviour
{
	public float fadeSpeed = 1f;
	public bool fading = false;

	float alpha = 1f;
	float direction = -1f;
	float lastTime;

	public float Alpha
	{
		get { return alpha; }
	}

	public void FadeIn()
	{
		direction = -1f;
	}

	public void FadeOut()
	{
		direction = 1f;
	}

	void OnEnable()
	{
		lastTime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		if (fading)
		{
			alpha = Mathf.Clamp01(alpha + direction * fadeSpeed * (Time.realtimeSinceStartup - lastTime));
		}
		lastTime = Time.realtimeSinceStartup;
	}
}
