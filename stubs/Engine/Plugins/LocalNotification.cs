// Stand-in for the LocalNotification plugin (Android local notifications): scheduled notifications are kept in a list, none is ever shown.
using System.Collections.Generic;
using UnityEngine;

public class LocalNotification
{
	public enum NotificationExecuteMode
	{
		Inexact = 0,
		Exact = 1,
		ExactAndAllowWhileIdle = 2,
	}

	/// <summary>One scheduled notification, as it was sent.</summary>
	public class Notification
	{
		public int id;
		public long delay;
		public string title;
		public string message;
		public Color32 bgColor;
		public bool sound;
		public bool vibrate;
		public bool lights;
		public string bigIcon;
		public NotificationExecuteMode executeMode;
	}

	/// <summary>The notifications scheduled and not cancelled, in sending order (stand-in only, for inspection).</summary>
	public static readonly List<Notification> Scheduled = new List<Notification>();

	/// <summary>Schedules a notification delay seconds from now.</summary>
	public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact)
	{
		Scheduled.Add(new Notification
		{
			id = id, delay = delay, title = title, message = message, bgColor = bgColor,
			sound = sound, vibrate = vibrate, lights = lights, bigIcon = bigIcon, executeMode = executeMode,
		});
	}

	/// <summary>Removes the scheduled notifications with this id.</summary>
	public static void CancelNotification(int id)
	{
		Scheduled.RemoveAll(n => n.id == id);
	}
}
