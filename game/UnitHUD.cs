/*
 * The unit buttons of the in-level GUI: one UIRadioBtn with a UnitButton per unit. The selected
 * button's unit is the one a tap on an empty base builds.
 */
using UnityEngine;

public class UnitHUD : MonoBehaviour
{
	/// <summary>
	/// The unit of the selected button, or null when none is selected.
	/// </summary>
	public Transform CurrentUnit
	{
		get
		{
			foreach (UnitButton b in GetComponentsInChildren<UnitButton>())
			{
				if (b.Unit != null && b.GetComponent<UIRadioBtn>().Value)
					return b.Unit.transform;
			}
			return null;
		}
	}
	
	/// <summary>
	/// Selects the button of that unit; a unit with no button, or null, leaves none selected.
	/// </summary>
	public void Select(Transform unit)
	{
		DeselectAll();
		foreach (UnitButton b in GetComponentsInChildren<UnitButton>())
		{
			if (unit != null && b.Unit != null && b.Unit.transform == unit)
				b.GetComponent<UIRadioBtn>().Value = true;
		}
	}
	
	public void DeselectAll()
	{
		foreach (UIRadioBtn b in GetComponentsInChildren<UIRadioBtn>())
		{
			b.Value = false;
		}
	}
}
