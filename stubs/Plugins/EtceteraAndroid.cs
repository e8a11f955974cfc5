// Stand-in for the Etcetera plugin's local notifications (EtceteraAndroid, EtceteraAndroidManager): scheduled
// notifications are kept by id until cancelled; each schedule and cancel is printed as a line "[notifications] ...";
// the host delivers the player opening the game from a notification.
using System;
using System.Collections.Generic;

public static class EtceteraAndroid
{
	public class ScheduledNotification
	{
		public int id;
		public long secondsFromNow;
		public string extraData;
	}

	// Pending notifications by id.
	public static readonly Dictionary<int, ScheduledNotification> scheduled = new Dictionary<int, ScheduledNotification>();

	private static int lastId;

	// Schedules a notification secondsFromNow from now and returns its new id.
	public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, string smallIcon)
	{
		ScheduledNotification notification = new ScheduledNotification();
		notification.id = ++lastId;
		notification.secondsFromNow = secondsFromNow;
		notification.extraData = extraData;
		scheduled[notification.id] = notification;
		Console.WriteLine("[notifications] scheduled #" + notification.id + " in " + secondsFromNow + " s: " + subtitle);
		return notification.id;
	}

	public static void cancelNotification(int notificationId)
	{
		scheduled.Remove(notificationId);
		Console.WriteLine("[notifications] cancelled #" + notificationId);
	}

	internal static void Reset()
	{
		scheduled.Clear();
		lastId = 0;
	}
}

public static class EtceteraAndroidManager
{
	// Raised with the notification's extra data when the player opens the game from a notification.
	public static event Action<string> notificationReceivedEvent;

	// Host: the player opened the game from the notification that carries extraData.
	public static void deliverNotificationOpened(string extraData)
	{
		if (notificationReceivedEvent != null)
		{
			notificationReceivedEvent(extraData);
		}
	}
}
