// Stand-in for the Etcetera plugin's local notifications (EtceteraAndroid, EtceteraAndroidManager): scheduled
// notifications are kept by id until cancelled; the host delivers "the player opened a notification".
using System;
using System.Collections.Generic;

public static class EtceteraAndroid
{
	public class ScheduledNotification
	{
		public int id;
		public long secondsFromNow;
		public string title;
		public string subtitle;
		public string tickerText;
		public string extraData;
		public string smallIcon;
	}

	// Everything the game asked, in order, e.g. "scheduleNotification 86400 push1 -> 1", "cancelNotification 1".
	public static readonly List<string> calls = new List<string>();
	// Pending notifications by id.
	public static readonly Dictionary<int, ScheduledNotification> scheduled = new Dictionary<int, ScheduledNotification>();

	private static int lastId;

	// Schedules a notification secondsFromNow from now and returns its new id.
	public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, string smallIcon)
	{
		ScheduledNotification notification = new ScheduledNotification();
		notification.id = ++lastId;
		notification.secondsFromNow = secondsFromNow;
		notification.title = title;
		notification.subtitle = subtitle;
		notification.tickerText = tickerText;
		notification.extraData = extraData;
		notification.smallIcon = smallIcon;
		scheduled[notification.id] = notification;
		calls.Add("scheduleNotification " + secondsFromNow + " " + extraData + " -> " + notification.id);
		return notification.id;
	}

	public static void cancelNotification(int notificationId)
	{
		calls.Add("cancelNotification " + notificationId);
		scheduled.Remove(notificationId);
	}

	internal static void Reset()
	{
		calls.Clear();
		scheduled.Clear();
		lastId = 0;
	}
}

public static class EtceteraAndroidManager
{
	// Raised with the notification's extra data when the player opens the game from a notification.
	public static event Action<string> notificationReceivedEvent;
}
