// Stand-in for the Facebook plugin (FacebookAndroid): only its start-up is called; it is recorded.
using System;
using System.Collections.Generic;

public static class FacebookAndroid
{
	// Everything the game asked, in order ("init").
	public static readonly List<string> calls = new List<string>();
	public static bool initialized;

	public static void init(bool printDebugOutput)
	{
		calls.Add("init");
		initialized = true;
	}

	internal static void reset()
	{
		calls.Clear();
		initialized = false;
	}
}
