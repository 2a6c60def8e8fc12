using UnityEngine;

/// <summary>
/// Keeps this object at its target's position plus Offset, after the target has moved.
/// </summary>
public class FollowTargetOffet : MonoBehaviour
{
	public Transform target;
	public Vector3 Offset = Vector3.zero;
	
	void LateUpdate()
	{
		if(target != null)
			transform.position = target.position + Offset;
	}
}
