/*
 * One hex of a team's board, with its RocketBase as a child. Its flags say how the base starts:
 * an essential base must be defended (it counts for its team and can be destroyed before it is
 * built; a base becomes essential once deployed), a special base gets a SpecialBase, and
 * UnitToDeploy is the unit built on it for other teams or by supply contact.
 */
using UnityEngine;

public class HexTile : MonoBehaviour
{
	public bool EssentialBase = false;
	public bool SpecialBase = false;
	public bool StartDestroyed = false;
	public bool UseBaseIcon = true;
	public Unit UnitToDeploy;
	
	private RocketBase myBase;
	
	public RocketBase Base
	{
		get
		{
			if(myBase == null)
				myBase = GetComponentInChildren<RocketBase>();
			return myBase;
		}
	}
	
	public void MakeEssential()
	{
		EssentialBase = true;
	}
}
