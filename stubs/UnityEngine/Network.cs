// Stand-in for the Unity engine's legacy networking, one local peer: Network, NetworkView, NetworkPlayer, NetworkMessageInfo, NetworkPeerType, RPCMode, BitStream.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Network
	{
		public static NetworkPeerType peerType { get; internal set; } = NetworkPeerType.Disconnected;
		public static bool isServer => peerType == NetworkPeerType.Server;
		public static bool isClient => peerType == NetworkPeerType.Client;
		public static NetworkPlayer player => new NetworkPlayer(peerType == NetworkPeerType.Client ? 1 : 0);

		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			var o = Object.Instantiate(prefab, position, rotation);
			var go = o as GameObject ?? ((Component)o).gameObject;
			foreach (var mb in go.GetComponents<MonoBehaviour>()) Engine.Send(mb, "OnNetworkInstantiate", new NetworkMessageInfo(player, go.networkView));
			return o;
		}
		// No RPCs are buffered on a single peer, so there are none to remove.
		public static void RemoveRPCs(NetworkPlayer playerToRemove, int group) { }
		public static void DestroyPlayerObjects(NetworkPlayer owner)
		{
			if (owner == player)
				foreach (NetworkView nv in Object.FindObjectsOfType(typeof(NetworkView))) Object.Destroy(nv.gameObject);
		}
	}

	public enum NetworkPeerType { Disconnected = 0, Server = 1, Client = 2, Connecting = 3 }
	public enum RPCMode { Server = 0, Others = 1, OthersBuffered = 5, All = 2, AllBuffered = 6 }

	public struct NetworkPlayer
	{
		readonly int index;
		public NetworkPlayer(int index) { this.index = index; }
		public string ipAddress => System.Net.IPAddress.Loopback.ToString();
		public int port => 25000;
		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) => a.index == b.index;
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) => a.index != b.index;
		public override bool Equals(object o) => o is NetworkPlayer p && p.index == index;
		public override int GetHashCode() => index;
		public override string ToString() => index.ToString();
	}

	public struct NetworkMessageInfo
	{
		public NetworkMessageInfo(NetworkPlayer sender, NetworkView view) { this.sender = sender; networkView = view; }
		readonly NetworkPlayer sender;
		readonly NetworkView networkView;
	}

	public class NetworkView : Behaviour
	{
		// Every view belongs to the one local peer.
		public bool isMine => true;
		public NetworkPlayer owner => Network.player;

		// Runs the [RPC] method on this object's scripts here; with one peer there are no others to reach.
		public void RPC(string name, RPCMode mode, params object[] args)
		{
			if (mode == RPCMode.Others || mode == RPCMode.OthersBuffered) return;
			if (mode == RPCMode.Server && Network.isClient) return;
			var info = new NetworkMessageInfo(Network.player, this);
			bool ran = false;
			foreach (var mb in gameObject.GetComponents<MonoBehaviour>())
				foreach (var m in Engine.Methods(mb.GetType(), name).Where(m => m.IsDefined(typeof(RPC), true)))
				{
					var ps = m.GetParameters();
					object[] use = ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(NetworkMessageInfo) ? args.Append(info).ToArray() : args;
					// as Unity, an RPC whose values do not fit the method's parameters is not run
					if (ps.Length != use.Length || ps.Where((p, i) => use[i] != null && !p.ParameterType.IsInstanceOfType(use[i])).Any()) continue;
					ran = true;
					object r;
					try { r = m.Invoke(mb, use); }
					catch (TargetInvocationException e) { Debug.LogException(e.InnerException); break; }
					if (r is System.Collections.IEnumerator co) mb.StartCoroutine(co);
					break;
				}
			if (!ran) Debug.LogError("RPC call failed: no [RPC] method " + name + " on " + gameObject.name + " takes these parameters");
		}
	}

	public class BitStream
	{
		readonly System.Collections.Generic.List<object> data = new System.Collections.Generic.List<object>();
		int next;
		public bool isWriting { get; internal set; } = true;
		// Writing keeps the values in order; reading gives them back in the same order.
		void Serialize<T>(ref T value) { if (isWriting) data.Add(value); else value = (T)data[next++]; }
		public void Serialize(ref Vector3 value) => Serialize<Vector3>(ref value);
		public void Serialize(ref Quaternion value) => Serialize<Quaternion>(ref value);
	}
}
