/*
 * Spawns the Target prefab over the network at this object's position and rotation once a
 * networked level loads, and clears a disconnected player's buffered RPCs and objects.
 */
using UnityEngine;

public class Instantiate : MonoBehaviour
{
	public Transform Target;
	
	// Use this for initialization
	void Start () {}
	void Update () {}
	
    void OnNetworkLoadedLevel()
    {
        Network.Instantiate(Target, transform.position, transform.rotation, 0);
    }

    void OnPlayerDisconnected(NetworkPlayer player)
    {
        Debug.Log("server destroying player");
        Network.RemoveRPCs(player, 0);
        Network.DestroyPlayerObjects(player);
    }
}
