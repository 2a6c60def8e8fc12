using UnityEngine;

public class NetworkManager : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	/// <summary>
	/// Exposed as an RPC so the peer can call it by name.
	/// </summary>
	[RPC]
	public void ClientSetTeam( int team )
	{
		
	}
}
