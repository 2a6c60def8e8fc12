/*
 * Reacts to the legacy Unity networking callbacks. On joining a server as a client it broadcasts
 * OnNetworkLoadedLevel to every GameObject and then starts the game. On the server, each player
 * that connects also starts the game.
 */
using UnityEngine;

public class ConnectionGUI : MonoBehaviour
{
	public bool useNAT;
	private bool multiplayer;
	private string remoteIP = "127.0.0.1";
	public int remotePort = 25000;
	public int listenPort = 25000;
	private string ipaddress = string.Empty;
	private string port = string.Empty;

	// Use this for initialization
	void Start ()
	{		
		// Replaces the loopback default with this machine's own address as Unity reports it.
		remoteIP = Network.player.ipAddress;		
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void OnGUI()
	{
	}
	
	void OnConnectedToServer()
	{
		Debug.Log( "connected to server..." );

		foreach( GameObject go in FindObjectsOfType(typeof(GameObject)))
		{
			// DontRequireReceiver lets objects without an OnNetworkLoadedLevel handler ignore the
			// message without an error.
			go.SendMessage("OnNetworkLoadedLevel", SendMessageOptions.DontRequireReceiver);
		}
		
		GameManager.instance.StartGame( true );
	}

	void OnPlayerConnected(NetworkPlayer player)
	{
	    Debug.Log("Player connected from " + player.ipAddress + ":" + player.port);

		Debug.Log("GameManager.instance = "+GameManager.instance);
 		GameManager.instance.StartGame( true );
    	Debug.Log( "end connect" );
	}
}
