// Stand-in for the Facebook plugin (FacebookAndroid): only its start-up is called; it does nothing here.
public static class FacebookAndroid
{
	public static void init(bool printDebugOutput)
	{
	}
}
