using UnityEngine;

/// <summary>
/// Analytics facade on the "Prefabs/GameAnalytics" prefab. There is no analytics service, so
/// every call writes one Debug.Log line. Kept across scene loads.
/// </summary>
public class AnalitycsSystemComponent : MonoBehaviour
{
	public static AnalitycsSystemComponent MainComponent;

	void Awake()
	{
		MainComponent = this;
		DontDestroyOnLoad(gameObject);
	}

	public void StartSession()
	{
		Debug.Log("Analytics session start");
	}

	public void LogScreen(string screen)
	{
		Debug.Log("Analytics screen: " + screen);
	}

	public void LogEvent(string category, string action, string label)
	{
		Debug.Log("Analytics event: " + category + " / " + action + " / " + label);
	}

	// Spending of game currency.
	public void LogItem(string currency, int amount, string itemType, string itemId)
	{
		Debug.Log("Analytics item: " + currency + " x" + amount + " " + itemType + " / " + itemId);
	}

	// Purchase for real money, price in USD.
	public void LogItemReal(string itemId, string itemType, double amountUsd)
	{
		Debug.Log("Analytics purchase: " + itemId + " " + itemType + " $" + amountUsd.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}

	public void LogTiming(string category, long intervalMs, string name)
	{
		Debug.Log("Analytics timing: " + category + " / " + name + " " + intervalMs + " ms");
	}
}
