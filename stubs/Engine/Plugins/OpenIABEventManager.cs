// Stand-in for OpenIAB's OpenIABEventManager (billing events): the store's answers, queued by OpenIAB calls, are raised at the manager's next Update.
using System;
using System.Collections.Generic;
using OnePF;
using UnityEngine;

public class OpenIABEventManager : MonoBehaviour
{
	public static event Action<Purchase> purchaseSucceededEvent;
	public static event Action<int, string> purchaseFailedEvent;
	public static event Action<Inventory> queryInventorySucceededEvent;

	static readonly Queue<Action> pending = new Queue<Action>();

	// Answers wait for the manager object, as the store's replies reach the game through it.
	internal static void Post(Action answer)
	{
		lock (pending) pending.Enqueue(answer);
	}

	void Update()
	{
		while (true)
		{
			Action answer;
			lock (pending)
			{
				if (pending.Count == 0) return;
				answer = pending.Dequeue();
			}
			answer();
		}
	}

	internal static void RaisePurchaseFailed(int errorCode, string error)
	{
		if (purchaseFailedEvent != null) purchaseFailedEvent(errorCode, error);
	}

	internal static void RaiseQueryInventorySucceeded(Inventory inventory)
	{
		if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(inventory);
	}

	/// <summary>
	/// TEST ONLY: raises purchaseSucceededEvent at once with the given receipt. Billing never calls this; the game
	/// never calls it; only a test's own call may report a paid purchase.
	/// </summary>
	public static void RaisePurchaseSucceeded(Purchase purchase)
	{
		if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
	}
}
