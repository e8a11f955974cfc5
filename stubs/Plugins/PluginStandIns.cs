// Helper for tests, no plugin of its own: puts every plugin stand-in back to its fresh state (nothing recorded,
// nobody signed in, no purchase allowed to succeed, prefs re-read from the file, first language).
public static class PluginStandIns
{
	public static void Reset()
	{
		PlayGameServices.reset();
		GoogleIAB.reset();
		IAP.reset();
		AdMobAndroid.reset();
		EtceteraAndroid.reset();
		GoogleAnalyticsV3.reset();
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.reset();
		I2.Loc.LocalizationManager.reset();
		UnbiasedTime.timeAway = System.TimeSpan.Zero;
	}
}
