/*
 * Tracks kills that come within MaxTimeBetweenKills of each other. Each such kill raises the combo
 * count and moves the combo text halfway toward the new kill, while a later kill starts the chain
 * again at that unit.
 */
using UnityEngine;

public class ComboManager : MonoBehaviour
{
	public float MaxTimeBetweenKills = 1f;

	float lastDestroy = 0f;
	int comboCount = 1;

	float z = 0;
	Vector3 pos;

	public float ComboMultiplier
	{
		// This is half the combo count, clamped to the range 1–10; for example, a 3-kill combo
		// gives 1.5.
		get{ return Mathf.Clamp(comboCount * 0.5f, 1f, 10f); }
	}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void UnitDestroyed(Unit unit)
	{
		z = GameManager.instance.Effects.ComboText.transform.position.z;
		if(Time.time - lastDestroy <= MaxTimeBetweenKills)
		{
			// Combo!!
			Vector3 movement = unit.transform.position - pos;
			pos +=  movement * 0.5f;
			comboCount++;
			GameManager.instance.Effects.ShowComboText(comboCount);
			GameManager.instance.Effects.ComboText.transform.position = new Vector3(pos.x, pos.y, z);
		}
		else
		{
			pos = unit.transform.position;
			comboCount = 1;
		}
		lastDestroy = Time.time;
	}
}
