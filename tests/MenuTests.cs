// The main menu's jobs and the rules they rest on.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// Read through DataController.instance on every use, so after a Relaunch it follows whatever
	/// instance that property then holds.
	/// </summary>
	private static DataController Data { get { return DataController.instance; } }

	private static string[] Lines(string lines)
	{
		// An empty string yields no lines rather than the single empty element Split would give.
		// "press Play Now|press Select" yields two.
		return lines.Length == 0 ? new string[0] : lines.Split('|');
	}

	[Fact]
	public void LaunchCachesSettingsAppliesQualityCountsLaunchSchedulesNotificationsLogsScreenSignsIn()
	{
		// The first launch from the GameTest constructor has already run, so this test checks its
		// results: the settings JSON cached in the obscured prefs with the server's 300 rate
		// coins.
		Assert.Contains("\"offerRateCoins\":300", ObscuredPrefs.GetString("settings"));
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Assert.Equal(1, Data.launchCount);
		Assert.Equal("push1", EtceteraAndroid.scheduled[Data.pushID1].extraData);
		Assert.Equal(86400, EtceteraAndroid.scheduled[Data.pushID1].secondsFromNow);
		Assert.Equal("push5", EtceteraAndroid.scheduled[Data.pushID5].extraData);
		// The screen hit carries the control and camera modes as custom dimensions, here their
		// defaults.
		Assert.Contains("screen Main Menu [cd1=GYRO, cd2=BACK]", GoogleAnalyticsV3.hits);
		Assert.Contains("authenticate", PlayGameServices.calls);
		Assert.Contains("SignIn/UserInfo/Name: Racer", Player.screen());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void OpeningTheGameFromANotificationLogsItsClick()
	{
		// "send" delivers a message to the named manager object the way the native plugin would,
		// here the notification-opened callback with push1 as its extra data.
		Do("send EtceteraAndroidManager deliverNotificationOpened push1");
		Assert.Contains("event Push/Clicked/push1", GoogleAnalyticsV3.hits);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Launches 2 sign in with the dialog, later ones silently, none after a refusal; old notifications are replaced.
	[Theory]
	[InlineData(1, false, "authenticate")]
	[InlineData(2, false, "attemptSilentAuthentication")]
	[InlineData(1, true, null)]
	public void RelaunchSignsInByLaunchCountAndReplacesNotifications(int launches, bool refused, string signIn)
	{
		// The notification ids from the first launch are snapshotted before the relaunch so the
		// new ones can be compared with them.
		int[] before = EtceteraAndroid.scheduled.Keys.ToArray();
		// The stored count is set before Relaunch, which then counts one more launch; the assert
		// on it is launches + 1.
		Data.launchCount = launches;
		Data.rejectedSignIn = refused;
		// Only calls made after this index are counted, so the first launch's sign-in is left out.
		int from = PlayGameServices.calls.Count;
		Relaunch();
		string[] calls = PlayGameServices.calls.Skip(from).ToArray();
		// At most one sign-in of either kind per launch, and none when the player refused.
		Assert.Equal(signIn == null ? 0 : 1, calls.Count(c => c == "authenticate" || c == "attemptSilentAuthentication"));
		if (signIn != null)
		{
			Assert.Contains(signIn, calls);
		}
		Assert.Equal(launches + 1, Data.launchCount);
		Assert.Equal(before.Length, EtceteraAndroid.scheduled.Count);
		// The same number of notifications must be scheduled, under ids that share nothing with
		// the old ones.
		Assert.Empty(before.Intersect(EtceteraAndroid.scheduled.Keys));
		Assert.Empty(EngineHost.Exceptions);
	}

	// Offline, a cached copy at least as new as the build's is used and an older one dropped; online, the web copy wins.
	[Theory]
	[InlineData(2, false, "999")]
	[InlineData(0, false, "300")]
	[InlineData(2, true, "300")]
	public void CachedSettingsKeptByVersionCodeAndReplacedByTheWebCopy(int versionCode, bool online, string rateCoins)
	{
		SettingsData cached = JsonConvert.DeserializeObject<SettingsData>(ObscuredPrefs.GetString("settings"));
		cached.versionCode = versionCode;
		// 999 marks the cached copy, so the rate coins shown reveal which copy the menu used.
		cached.offerRateCoins = 999;
		ObscuredPrefs.SetString("settings", JsonConvert.SerializeObject(cached));
		if (!online)
		{
			// Nothing listens on loopback port 1, and WWW reads GAME_SERVER for each request, so
			// the settings download fails. The next test's constructor sets the variable again.
			Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:1");
		}
		// Traced: versionCode 2 offline shows the cached 999. versionCode 0 offline drops the
		// cache and shows the build's 300. Online, the web copy's 300 wins and overwrites the
		// cache.
		Assert.Contains("PlayNow/Rate Us/Coins: " + rateCoins, Relaunch());
		string kept = ObscuredPrefs.GetString("settings");
		if (versionCode == 0)
		{
			// The dropped cache leaves the pref empty, not rewritten with the build's copy.
			Assert.Equal("", kept);
		}
		else
		{
			Assert.Contains("\"offerRateCoins\":" + rateCoins, kept);
		}
	}

	[Fact]
	public void PlayNowScreenShowsBadgesAndBackAsksBeforeQuitting()
	{
		Assert.DoesNotContain("FreeTicket", Player.screen());
		// Tickets are set directly, and the short wait gives the menu a frame to refresh its
		// badges.
		Data.tickets = 1;
		string screen = Do("wait 0.1");
		Assert.Contains("PlayNow/Bonus Game/FreeTicket: Free Ticket", screen);
		Assert.Contains("PlayNow/Rate Us/Coins: 300", screen);
		Assert.Contains("MainMenu/Starter Pack/Label: Starter Pack", screen);
		screen = Do("key Escape");
		Assert.Contains("Popup/Container/Message: Are you sure you want to quit?", screen);
		// Escape only opens the question; quitting waits for Yes.
		Assert.False(Application.QuitRequested);
		Do("press Yes");
		Assert.True(Application.QuitRequested);
		Assert.Empty(EngineHost.Exceptions);
	}

	// The rate offer wins over the +1 offer; the starter pack icon shows for its duration (48 h) after install.
	[Theory]
	[InlineData(false, false, 0, "Rate Us|Starter Pack")]
	[InlineData(true, false, 0, "+1|Starter Pack")]
	[InlineData(true, true, 172790, "Starter Pack")]
	[InlineData(false, false, 172810, "Rate Us")]
	public void PlayNowIconsFollowOffersAndStarterPackTime(bool rateDone, bool plusOneDone, int installedAgo, string shown)
	{
		Data.offerRateCompleted = rateDone;
		Data.offerPlusOneCompleted = plusOneDone;
		// 48 h is 172800 s: 172790 is 10 s before the icon should go and 172810 is 10 s after.
		Data.installTimeStamp = Utilities.currentTimestamp - installedAgo;
		// Leaving for the bonus game and coming back makes the play-now screen lay out its icons
		// again from the changed data.
		string screen = Do("press Bonus Game", "press Back");
		foreach (string icon in new[] { "Rate Us", "+1", "Starter Pack" })
		{
			// Each of the three icons must appear exactly when it is in the row's list, so an
			// extra icon also fails.
			Assert.Equal(Lines(shown).Contains(icon), screen.Contains("/" + icon + "/Label: " + icon));
		}
		// The +1 coin label is checked only when the rate offer is done, since the rate offer wins
		// until then.
		if (!rateDone)
		{
			return;
		}
		Assert.Equal(!plusOneDone, screen.Contains("PlayNow/+1/Coins: 200"));
	}

	[Theory]
	[InlineData("One Way", "STANDARD - ONE_WAY")]
	[InlineData("Two Way", "STANDARD - TWOLANES")]
	[InlineData("Time Attack", "TIME_ATTACK - ONE_WAY")]
	[InlineData("Free Ride", "FREE_RIDE - ONE_WAY")]
	public void GarageLevelModeStartsTheRaceAndHomeBringsBackTheMenu(string mode, string race)
	{
		Assert.Contains("Garage/Container/Title: Garage", Do("press Play Now"));
		Assert.Contains("LevelSelect/Container/Title: Select Map", Do("press Select"));
		Assert.Contains("ModeSelect/Container/Title: Select Game Mode", Do("press Village"));
		string screen = Do("press " + mode);
		Assert.Contains("InGameController/HUD/Pause/Label: Pause", screen);
		// The hit names the game mode, then the road type, then the level: Two Way is a STANDARD
		// race on TWOLANES.
		Assert.Contains("screen " + race + " - village", GoogleAnalyticsV3.hits);
		// Menu music stops for the race and must be back once Home returns to the menu.
		Assert.False(MenuSoundController.instance.menuMusicSource.isPlaying);
		screen = Do("press Pause", "press Home");
		Assert.Contains("PlayNow/Play Now/Label: Play Now", screen);
		Assert.DoesNotContain("InGameController", screen);
		Assert.True(MenuSoundController.instance.menuMusicSource.isPlaying);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void LockedLevelIsIgnoredUntilUnlocked()
	{
		string screen = Do("press Play Now", "press Select", "press Desert");
		Assert.Contains("LevelSelect/Container/Desert/Lock: Locked", screen);
		// Pressing a locked level leaves the menu in level select, with no mode screen.
		Assert.DoesNotContain("ModeSelect", screen);
		Assert.Equal(MenuState.LEVELSELECT, MenuController.menuState);
		// The level is unlocked through the data. Going back and reopening the list shows it
		// without its lock.
		Data.unlockLevel("desert");
		screen = Do("press Back", "press Select");
		Assert.DoesNotContain("Desert/Lock", screen);
		Assert.Contains("ModeSelect/Container/Title: Select Game Mode", Do("press Desert"));
		// The chosen level is stored under its lower-case id.
		Assert.Equal("desert", ApplicationController.selectedLevel);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PlateClickOpensKeyboardAndTypedPlateIsStoredForTheCar()
	{
		// Plates are stored per car model, so the model of the last selected car is the key read
		// back below.
		string model = ApplicationController.instance.cars[Data.lastSelectedCarIndex].model;
		Do("press Play Now", "click plate");
		Assert.NotNull(GarageController.keyboard);
		// Back while the keyboard is up keeps the garage, and the keyboard stays for the typing
		// that follows.
		Assert.Contains("Garage/Container/Title: Garage", Do("press Back"));
		Do("type ABC123");
		// Finishing the typing clears the keyboard reference, stores the plate and redraws the
		// plate text.
		Assert.Null(GarageController.keyboard);
		Assert.Equal("ABC123", Data.getPlateForCar(model));
		Assert.Equal("ABC123", PlateRenderer.instance.textMesh.text);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SharePictureSavesTheScreenAndSendsTheShareIntent()
	{
		string screen = Do("press Play Now", "press Photo");
		Assert.Contains("Share/Container/Text: Add text", screen);
		// The share screen hides the top bar and the garage panel so they stay out of the picture.
		Assert.DoesNotContain("TopBar", screen);
		Assert.DoesNotContain("Garage/Container", screen);
		Do("press Share");
		string png = Directory.GetFiles(Application.persistentDataPath, "*.png").Single();
		string[] calls = AndroidJavaObject.calls.Select(c => c.ToString()).ToArray();
		Assert.Contains("android.content.Intent.setAction(\"android.intent.action.SEND\")", calls);
		Assert.Contains(calls, c => c.Contains("putExtra(\"android.intent.extra.STREAM\"") && c.Contains("file://" + png));
		Assert.Contains("com.unity3d.player.UnityPlayer.currentActivity.startActivity(android.content.Intent)", calls);
		screen = Do("press Close");
		Assert.Contains("Garage/Container/Title: Garage", screen);
		Assert.Contains("TopBar/Coins", screen);
		Assert.False(ShareController.isOpen);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void GarageCameraOrbitsWithOneFingerZoomsWithTwoAndMovesForThePicker()
	{
		Do("press Play Now");
		GarageCameraController cam = GarageCameraController.instance;
		Quaternion yaw = cam.transform.rotation;
		Do("touch 100 100 200 0", "touch up");
		// A one-finger sideways drag must turn the camera by more than 5 degrees.
		Assert.True(Quaternion.Angle(yaw, cam.transform.rotation) > 5f);
		Do("touch 100 100 0 0 300 100 0 0", "touch 100 100 50 0 300 100 -50 0", "touch up");
		// Each two-finger gesture must leave the orbit distance in its range: first about 4, then
		// about 3.
		Assert.InRange(cam.distance, 3.9f, 4.05f);
		Do("touch 100 100 0 0 300 100 0 0", "touch 100 100 -100 0 300 100 100 0", "touch up");
		Assert.InRange(cam.distance, 3f, 3.05f);
		Do("press Customize");
		// Customize toggles the picker: the first press lowers the camera target to about 0.3, and
		// the second raises it back to about 0.4.
		Assert.InRange(cam.target.localPosition.y, 0.29f, 0.32f);
		Do("press Customize");
		Assert.InRange(cam.target.localPosition.y, 0.38f, 0.41f);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SettingsEveryControlStoresItsValueAndResetClearsTheGame()
	{
		MenuSoundController sound = MenuSoundController.instance;
		// The coins are raised so that the reset can be seen dropping them to 0.
		Data.coins = 5000;
		// Each press steps its control once. Quality < takes the launch level 2 down to 1, which
		// is also applied to QualitySettings.
		Do("press Settings", "press Sound Effects", "press Music", "press Control >", "press Camera >", "press Acceleration >", "press Quality <");
		// The slider's value is set directly, and its change must be stored as the sensitivity.
		SettingsController.instance.sensitivitySlider.value = 7f;
		Assert.Equal(0f, Data.sfxVolume);
		Assert.Equal(0f, Data.musicVolume);
		// Muting music must reach the playing source at once, not only the stored value.
		Assert.Equal(0f, sound.menuMusicSource.volume);
		Assert.Equal(ControlMode.BUTTONS, Data.controlMode);
		Assert.Equal(CameraMode.HOOD, Data.cameraMode);
		Assert.Equal(AccelerationMode.AUTO, Data.accelerationMode);
		Assert.Equal(1, Data.qualityLevel);
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.Equal(7f, Data.sensitivity);
		// Language > moves from English to Turkish. The stored control value still shows as its
		// "buttons" label.
		string screen = Do("press Language >");
		Assert.Equal("Turkish", LocalizationManager.CurrentLanguage);
		Assert.Contains("Control/Value: buttons", screen);
		Assert.DoesNotContain("Music/Check", screen);
		// The language is switched back first so that the English button names pressed next are
		// found.
		screen = Do("press Language <", "press Reset Game");
		Assert.Contains("Popup/Container/Title: Warning", screen);
		// The reset asks in a Warning popup. After Reset, a second lets the menu come back with
		// default coins, control mode and music volume.
		screen = Do("press Reset", "wait 1");
		Assert.Contains("PlayNow/Play Now/Label: Play Now", screen);
		Assert.Contains("TopBar/Coins: 0", screen);
		Assert.Equal(ControlMode.GYRO, Data.controlMode);
		Assert.Equal(1f, sound.menuMusicSource.volume);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Each stored value shows as its label when settings open; next steps on (wrapping) and stores the new value.
	[Theory]
	[InlineData("controlMode", "JOYSTICK", "Control", "joystick", "GYRO")]
	[InlineData("cameraMode", "TOP", "Camera", "top", "BACK")]
	[InlineData("accelerationMode", "AUTO", "Acceleration", "auto", "MANUEL")]
	[InlineData("qualityLevel", "0", "Quality", "low", "1")]
	public void SettingsSelectBoxesMapStoredValuesToLabelsAndBack(string property, string stored, string box, string label, string next)
	{
		PropertyInfo p = typeof(DataController).GetProperty(property);
		// The property is found by name. Enum values are parsed from their names and qualityLevel
		// from a number.
		p.SetValue(Data, p.PropertyType.IsEnum ? Enum.Parse(p.PropertyType, stored) : (object)int.Parse(stored));
		Assert.Contains("Settings/Container/" + box + "/Value: " + label, Do("press Settings"));
		Do("press " + box + " >");
		// Compared as text. JOYSTICK stepping on to GYRO shows the wrap back to the first value.
		Assert.Equal(next, p.GetValue(Data).ToString());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SignInAndOutShowNameOrSignInButton()
	{
		Assert.Contains("SignIn/UserInfo/Name: Racer", Player.screen());
		string screen = Do("press Settings", "press Sign Out");
		Assert.Contains("signOut", PlayGameServices.calls);
		Assert.Contains("SignIn/Sign In/Label: Sign In", screen);
		Assert.DoesNotContain("Name: Racer", screen);
		// Signing out also closes the settings panel, and reopening it hides Sign Out and Cloud
		// Save.
		Assert.DoesNotContain("Settings/Container", screen);
		screen = Do("press Settings");
		Assert.DoesNotContain("Sign Out", screen);
		Assert.DoesNotContain("Cloud Save", screen);
		PlayGameServices.signInFails = true;
		screen = Do("press Close", "press Sign In");
		Assert.Contains("SignIn/Sign In/Label: Sign In", screen);
		Assert.True(Data.rejectedSignIn);
		PlayGameServices.signInFails = false;
		screen = Do("press Sign In");
		Assert.Contains("SignIn/UserInfo/Name: Racer", screen);
		Assert.DoesNotContain("Sign In", screen);
		// A later successful sign-in clears the refusal.
		Assert.False(Data.rejectedSignIn);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Signed in: shown at once; signed out: sign-in first, then shown, and only for that press.
	[Theory]
	[InlineData("High Scores", "showLeaderboards")]
	[InlineData("Achievements", "showAchievements")]
	[InlineData("Quests", "showQuestList")]
	public void GamesServiceButtonsShowTheirViewSigningInFirstWhenSignedOut(string button, string view)
	{
		int from = PlayGameServices.calls.Count;
		Do("press " + button);
		// While signed in, the press yields only the view call, with no sign-in before it.
		Assert.Equal(new[] { view }, PlayGameServices.calls.Skip(from));
		Do("press Settings", "press Sign Out");
		from = PlayGameServices.calls.Count;
		// Signed out, the press signs in first and ends with the view, so the player's name is
		// shown again.
		Assert.Contains("SignIn/UserInfo/Name: Racer", Do("press " + button));
		string[] calls = PlayGameServices.calls.Skip(from).ToArray();
		Assert.Equal("authenticate", calls.First());
		Assert.Equal(view, calls.Last());
		// After another sign-out, a plain Sign In must not show the view, so no view request is
		// left over from the earlier press.
		Do("press Settings", "press Sign Out");
		from = PlayGameServices.calls.Count;
		Do("press Sign In");
		Assert.DoesNotContain(view, PlayGameServices.calls.Skip(from));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void BonusGameTakesTheScreenAndMusicAndBackRestoresTheMenu()
	{
		MenuSoundController sound = MenuSoundController.instance;
		string screen = Do("press Bonus Game");
		Assert.Contains("BonusGame/Container/Title: Bonus Game", screen);
		Assert.DoesNotContain("Play Now", screen);
		// The bonus game swaps menu music for mini-game music, and Back plus a second swaps it
		// back.
		Assert.True(sound.miniGameMusicSource.isPlaying);
		Assert.False(sound.menuMusicSource.isPlaying);
		screen = Do("press Back", "wait 1");
		Assert.Contains("PlayNow/Play Now/Label: Play Now", screen);
		Assert.DoesNotContain("BonusGame", screen);
		Assert.True(sound.menuMusicSource.isPlaying);
		Assert.False(sound.miniGameMusicSource.isPlaying);
		Assert.Empty(EngineHost.Exceptions);
	}

	// One hint a launch, by priority: daily bonus (with tickets, unused 14 days), quests (10 days), free car (30 days, < 3 codes).
	[Theory]
	[InlineData(1, 15, 0, 0, 0, "Bonus Game")]
	[InlineData(1, 13, 11, 0, 0, "Quests")]
	[InlineData(0, 15, 11, 0, 0, "Quests")]
	[InlineData(0, 15, 9, 2, 31, "Free Car")]
	[InlineData(0, 15, 9, 3, 31, null)]
	[InlineData(0, 15, 9, 0, 29, null)]
	public void FeatureHintsOneByPriorityAndAge(int tickets, int bonusDaysAgo, int questsDaysAgo, int codes, int codesDaysAgo, string hint)
	{
		int now = Utilities.currentTimestamp;
		Data.tickets = tickets;
		Data.codes = codes;
		// Ages are given in days and turned into timestamps with 86400 s a day.
		Data.featureUsageDailyBonus = now - bonusDaysAgo * 86400;
		Data.featureUsageQuests = now - questsDaysAgo * 86400;
		Data.featureUsagePasscode = now - codesDaysAgo * 86400;
		// Traced: row 1 has a ticket and 15 days (> 14), so Bonus Game. Row 2 is at 13 days, so
		// the hint falls to Quests at 11 days (> 10). Row 4 has quests at 9, 2 codes (< 3) and 31
		// days (> 30), so Free Car. Row 5 has 3 codes and row 6 29 days, so neither gets a hint.
		string screen = Relaunch();
		if (hint == null)
		{
			Assert.DoesNotContain("Highlight/Container", screen);
		}
		else
		{
			Assert.Contains("Highlight/Container/Title: " + hint, screen);
		}
		if (hint == "Bonus Game")
		{
			// Only the daily-bonus hint has its description checked.
			Assert.Contains("Highlight/Container/Description: Come back every day to collect bigger bonuses.", screen);
		}
	}

	[Fact]
	public void MenuSoundsClickPlaysOnPressAndToggledVolumesStayAfterRelaunch()
	{
		MenuSoundController sound = MenuSoundController.instance;
		// The click sources are found by the "click" prefix of their object names, and two are
		// expected.
		AudioSource[] clicks = sound.GetComponentsInChildren<AudioSource>().Where(s => s.name.StartsWith("click")).ToArray();
		Assert.Equal(2, clicks.Length);
		// A time of 0 means a source has not played yet; after the press at least one has moved
		// on.
		Assert.All(clicks, s => Assert.Equal(0f, s.time));
		Do("press Settings");
		Assert.Contains(clicks, s => s.time > 0f);
		Assert.True(sound.menuMusicSource.isPlaying);
		Do("press Music", "press Sound Effects");
		Assert.Equal(0f, sound.menuMusicSource.volume);
		Assert.All(clicks, s => Assert.Equal(0f, s.volume));
		Relaunch();
		// The instance is fetched again because the relaunch builds a new sound controller, whose
		// volumes must come from the saved prefs.
		sound = MenuSoundController.instance;
		Assert.Equal(0f, sound.menuMusicSource.volume);
		Assert.All(sound.GetComponentsInChildren<AudioSource>().Where(s => s.name.StartsWith("click")), s => Assert.Equal(0f, s.volume));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void LanguageSwitchChangesTheTextsToTurkishAndBackAndLastsAcrossLaunches()
	{
		// Escape from settings opens a confirmation popup, whose title and button must already be
		// in Turkish.
		string screen = Do("press Settings", "press Language >", "key Escape");
		Assert.Contains("Settings/Container/Language/Value: Turkish", screen);
		Assert.Contains("Popup/Container/Title: Lütfen Onayla", screen);
		Assert.Contains("Popup/Container/Button1/Label: Evet", screen);
		Relaunch();
		// The language outlives the relaunch, so buttons are pressed by their Turkish names.
		Assert.Contains("Settings/Container/Dil/Value: Turkish", Do("press Tamam", "press Ayarlar"));
		// Dil < steps back to English, and the next confirmation popup must be in English.
		Assert.Contains("PlayNow/Şimdi Oyna/Label: Şimdi Oyna", screen = Do("press Dil <", "key Escape"));
		Assert.Contains("Settings/Container/Dil/Value: English", screen);
		Assert.Contains("Popup/Container/Title: Please Confirm", screen);
		Assert.Equal("English", LocalizationManager.CurrentLanguage);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void StartupActionsReviewThenDailyBonusThenOneHint()
	{
		// A stored count of 2 makes the relaunch launch 3, a review launch. A ticket and a bonus
		// date of today make the daily bonus and its hint due as well.
		Data.launchCount = 2;
		Data.tickets = 1;
		Data.nextBonusDate = UnbiasedTime.Instance.Now().Date;
		string screen = Relaunch();
		Assert.Contains("Popup/Container/Title: Rate Us", screen);
		// Only one startup item shows at a time: the review, then after No the daily bonus, then
		// after Close the hint.
		Assert.DoesNotContain("DailyBonus/Container", screen);
		Assert.DoesNotContain("Highlight/Container", screen);
		screen = Do("press No");
		Assert.Contains("DailyBonus/Container/Title: Daily Bonus", screen);
		Assert.DoesNotContain("Highlight/Container", screen);
		screen = Do("press Close");
		Assert.DoesNotContain("DailyBonus/Container", screen);
		Assert.Contains("Highlight/Container/Title: Bonus Game", screen);
		Assert.DoesNotContain("Highlight/Container", Do("press OK"));
		Assert.Empty(EngineHost.Exceptions);
	}

	// The review is asked on launches 3, 7, 10, ... only, until rated; yes opens the store page and stops it.
	[Theory]
	[InlineData(2, false, true)]
	[InlineData(3, false, false)]
	[InlineData(2, true, false)]
	public void ReviewPopupOnListedLaunchCountsUntilRated(int launches, bool rated, bool asked)
	{
		Data.launchCount = launches;
		Data.offerRateCompleted = rated;
		string screen = Relaunch();
		// Traced: 2 stored means launch 3, so asked. 3 means launch 4, so not asked. Once rated,
		// launch 3 is not asked either.
		Assert.Equal(asked, screen.Contains("Popup/Container/Title: Rate Us"));
		if (asked)
		{
			Do("press Yes");
			// Yes opens the store URL from the online settings and records the offer as done.
			Assert.Contains(OnlineSettings.instance.settings.offerRateURL, Application.OpenedURLs);
			Assert.True(Data.offerRateCompleted);
		}
	}

	[Fact]
	public void ReviewPopupIsAskedOncePerSessionNotAgainWhenTheMenuReloads()
	{
		Data.launchCount = 2;
		Assert.Contains("Popup/Container/Title: Rate Us", Relaunch());
		// A race and Home reload the menu in the same run. The review must not come back, and No
		// must not count as rated.
		string screen = Do("press No", "press Play Now", "press Select", "press Village", "press One Way", "press Pause", "press Home", "wait 1");
		Assert.Contains("PlayNow/Play Now/Label: Play Now", screen);
		Assert.DoesNotContain("Popup/Container/Title: Rate Us", screen);
		Assert.False(Data.offerRateCompleted);
	}

	// Back closes the open panel or goes one screen back; on the play-now screen it asks before quitting.
	[Theory]
	[InlineData("", "Popup/Container/Message: Are you sure you want to quit?", "Garage/")]
	[InlineData("key Escape", "PlayNow/Play Now", "Popup/Container")]
	[InlineData("press Play Now", "PlayNow/Play Now", "Garage/Container")]
	[InlineData("press Play Now|press Select", "Garage/Container/Title", "LevelSelect/Container")]
	[InlineData("press Play Now|press Select|press Village", "LevelSelect/Container/Title", "ModeSelect/Container")]
	[InlineData("press Play Now|press Photo", "Garage/Container/Title", "Share/Container")]
	[InlineData("press Bonus Game", "PlayNow/Play Now", "BonusGame/Container")]
	[InlineData("press Daily Bonus", "PlayNow/Play Now", "DailyBonus/Container")]
	[InlineData("press Free Car", "PlayNow/Play Now", "PassCode/Container")]
	[InlineData("press Starter Pack", "PlayNow/Play Now", "StarterPack/Container")]
	[InlineData("press Store", "PlayNow/Play Now", "Store/Container")]
	public void BackKeyClosesThePanelOrGoesOneScreenBack(string setup, string shown, string gone)
	{
		string open = Do(Lines(setup));
		// Checks that the setup really opened what Back must close. The empty setup is exempt,
		// since its Escape opens the quit popup instead.
		Assert.True(setup.Length == 0 || open.Contains(gone), "not opened: " + gone);
		string screen = Do("key Escape");
		// Traced: with no setup, Escape on the play-now screen opens the quit question. With "key
		// Escape" as setup, the second Escape closes that popup again.
		Assert.Contains(shown, screen);
		Assert.DoesNotContain(gone, screen);
		Assert.Empty(EngineHost.Exceptions);
	}
}
