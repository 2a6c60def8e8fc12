using UnityEngine;

/// <summary>
/// A menu button that drops into its place from Offset above it and slides back up when leaving.
/// </summary>
public class AnimateButton : MonoBehaviour
{
	public float TransitionTime = 0.5f;
	public Vector3 Offset = new Vector3(0f, 300f, 0f);

	[HideInInspector]
	public bool EnterComplete = false;

	Vector3 restPosition;

	void Awake()
	{
		restPosition = transform.localPosition;
	}

	public void BringIn()
	{
		EnterComplete = false;
		AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.FromTo, restPosition + Offset, restPosition, EZAnimation.quadraticInOut, TransitionTime, 0f, null, Entered);
	}

	void Entered(EZAnimation anim)
	{
		EnterComplete = true;
	}

	public void Exit()
	{
		EnterComplete = false;
		AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.To, restPosition + Offset, EZAnimation.quadraticInOut, TransitionTime, 0f, null, null);
	}
}
