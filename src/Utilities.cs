using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class Utilities
{
	/// <summary>
	/// The MD5 of the string's UTF-8 bytes as 32 lowercase hex digits.
	/// </summary>
	public static string md5(string text)
	{
		byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text));
		StringBuilder result = new StringBuilder();
		foreach (byte b in hash)
		{
			result.Append(b.ToString("x2"));
		}
		return result.ToString();
	}

	/// <summary>
	/// The device's own id, sent to the web server to tell devices apart.
	/// </summary>
	public static string UUID
	{
		get
		{
			return SystemInfo.deviceUniqueIdentifier;
		}
	}

	/// <summary>
	/// Seconds since 1970 in UTC, cut to int, on the same scale as the timestamps DataController
	/// stores.
	/// </summary>
	public static int currentTimestamp
	{
		get
		{
			return (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
		}
	}

	/// <summary>
	/// The quality level used until the player picks one: 0 (low) on a low-end device, else 2
	/// (high).
	/// </summary>
	public static int calculateDeviceQualityLevel()
	{
		if (ApplicationController.isLowEndDevice())
		{
			return 0;
		}
		return 2;
	}

	/// <summary>
	/// The control mode until the player picks one: tilt steering, which comes with the controls
	/// tutorial on the first race.
	/// </summary>
	public static ControlMode defaultControlMode
	{
		get
		{
			return ControlMode.GYRO;
		}
	}
}
