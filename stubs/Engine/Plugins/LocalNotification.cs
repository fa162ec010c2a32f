// Stand-in for the LocalNotification plugin (Android local notifications): nothing is ever shown, so nothing is kept.
using UnityEngine;

public class LocalNotification
{
	public enum NotificationExecuteMode
	{
		Inexact = 0,
	}

	public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact)
	{
	}

	public static void CancelNotification(int id)
	{
	}
}
