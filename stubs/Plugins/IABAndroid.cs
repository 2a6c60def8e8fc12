// Stand-in for the Prime31 Android in-app billing plug-in (IABAndroid, IABAndroidManager): answers unpaid, never grants a purchase.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class IABAndroid
{
	// TEST-ONLY switch: a test among tests/ may set it so purchases answer as paid. The stand-in
	// never sets it; with it false (always, outside such a test) every purchase fails.
	public static bool testPaid;

	// Billing is reported as supported, one frame later, as the store's answer would come.
	public static void init(string publicKey)
	{
		IABAndroidManager.Queue(IABAndroidManager.BillingSupported);
	}

	// The purchase answer comes one frame later: failed (unpaid), or succeeded under testPaid.
	public static void purchaseProduct(string productId)
	{
		bool paid = testPaid;
		IABAndroidManager.Queue(() => IABAndroidManager.Purchased(productId, paid));
	}
}

// The billing events the game listens to, delivered in the frame loop.
public class IABAndroidManager : MonoBehaviour
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string> purchaseCancelledEvent;
	public static event Action<string> purchaseFailedEvent;

	static IABAndroidManager instance;
	readonly List<Action> pending = new List<Action>();

	internal static void BillingSupported()
	{
		if (billingSupportedEvent != null) billingSupportedEvent(true);
	}

	internal static void Purchased(string productId, bool paid)
	{
		Action<string> outcome = paid ? purchaseSucceededEvent : purchaseFailedEvent;
		if (outcome != null) outcome(productId);
	}

	internal static void Queue(Action answer)
	{
		if (instance == null)
		{
			GameObject go = new GameObject("IABAndroidManager");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<IABAndroidManager>();
		}
		instance.pending.Add(answer);
	}

	void Update()
	{
		Action[] now = pending.ToArray();
		pending.Clear();
		foreach (Action a in now) a();
	}
}
