using UnityEngine;

/// <summary>
/// Drifts right across the menu background at Speed and starts again from LeftX past RightX.
/// </summary>
public class Cloud : MonoBehaviour
{
	public float Speed = 10f;
	public float LeftX = -200f;
	public float RightX = 200f;

	void Update()
	{
		Vector3 pos = transform.position;
		pos.x += Speed * Time.deltaTime;
		transform.position = pos;
		if (pos.x > RightX)
		{
			ResetToLeft();
		}
	}

	public void ResetToLeft()
	{
		Vector3 pos = transform.position;
		pos.x = LeftX;
		transform.position = pos;
	}
}
