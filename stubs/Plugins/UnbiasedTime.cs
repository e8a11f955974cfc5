// Stand-in for the UnbiasedTime plugin (a clock the player can't wind by changing the device time): here the
// device's local time, moved on by the time the host's player spends away from the app.
using System;

public class UnbiasedTime
{
	private static UnbiasedTime instance;

	public static TimeSpan timeAway = TimeSpan.Zero;

	public static UnbiasedTime Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new UnbiasedTime();
			}
			return instance;
		}
	}

	public DateTime Now()
	{
		return DateTime.Now + timeAway;
	}
}
