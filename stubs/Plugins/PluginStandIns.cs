// Helper for tests, no plugin of its own: puts every plugin stand-in back to its fresh state (nothing recorded,
// nobody signed in, no purchase allowed to succeed, prefs re-read from the file, first language).
public static class PluginStandIns
{
	public static void Reset()
	{
		PlayGameServices.Reset();
		GoogleIAB.Reset();
		IAP.Reset();
		AdMobAndroid.Reset();
		EtceteraAndroid.Reset();
		GoogleAnalyticsV3.Reset();
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Reset();
		I2.Loc.LocalizationManager.Reset();
		UnbiasedTime.timeAway = System.TimeSpan.Zero;
	}
}
