using UnityEngine;

public class RigidAssign : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	/// <summary>
	/// Unity calls this on objects created by Network.Instantiate.
	/// </summary>
	void OnNetworkInstantiate(NetworkMessageInfo info) {
	}
}
