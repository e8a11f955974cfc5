// Stand-in for the Google Analytics plugin (GoogleAnalyticsV3 component, AppViewHitBuilder, EventHitBuilder): every
// hit is kept, in order, in GoogleAnalyticsV3.hits and printed as one line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Nothing goes over the network, unlike the Google Analytics plugin, which sends these hits to
/// Google; the tracking-code fields are never read, and a screen builder's custom dimensions are
/// written sorted by number, as "[cd1=a, cd3=b]".
/// </summary>
public class GoogleAnalyticsV3 : MonoBehaviour
{
	public string androidTrackingCode;
	public string IOSTrackingCode;
	public string otherTrackingCode;

	// Every hit sent by any tracker, e.g. "screen Main Menu", "event Paid Store/Clicked/starter_pack".
	public static readonly List<string> hits = new List<string>();

	public void LogScreen(string title)
	{
		send("screen " + title);
	}

	public void LogScreen(AppViewHitBuilder builder)
	{
		string hit = "screen " + builder.screenName;
		if (builder.customDimensions.Count > 0)
		{
			hit += " [" + string.Join(", ", builder.customDimensions.OrderBy(pair => pair.Key).Select(pair => "cd" + pair.Key + "=" + pair.Value)) + "]";
		}
		send(hit);
	}

	public void LogEvent(EventHitBuilder builder)
	{
		send("event " + builder.category + "/" + builder.action + "/" + builder.label);
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		send("event " + eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value);
	}

	public void LogItem(string transactionId, string name, string sku, string category, double price, long quantity, string currencyCode)
	{
		send("item " + transactionId + " " + name + " (" + sku + ", " + category + ") "
			+ price.ToString(CultureInfo.InvariantCulture) + " " + currencyCode + " x" + quantity);
	}

	private void send(string hit)
	{
		hits.Add(hit);
		Console.WriteLine("[analytics] " + hit);
	}

	internal static void Reset()
	{
		hits.Clear();
	}
}

public class AppViewHitBuilder
{
	internal string screenName;
	internal readonly Dictionary<int, string> customDimensions = new Dictionary<int, string>();

	public AppViewHitBuilder SetScreenName(string screenName)
	{
		this.screenName = screenName;
		return this;
	}

	public AppViewHitBuilder SetCustomDimension(int dimensionNumber, string value)
	{
		customDimensions[dimensionNumber] = value;
		return this;
	}
}

public class EventHitBuilder
{
	internal string category;
	internal string action;
	internal string label;

	public EventHitBuilder SetEventCategory(string eventCategory)
	{
		category = eventCategory;
		return this;
	}

	public EventHitBuilder SetEventAction(string eventAction)
	{
		action = eventAction;
		return this;
	}

	public EventHitBuilder SetEventLabel(string eventLabel)
	{
		label = eventLabel;
		return this;
	}
}
