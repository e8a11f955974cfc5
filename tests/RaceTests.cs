// The race scene's jobs and the rules they rest on.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test drives the scene with Do's scripted lines and then reads controller singletons or the
/// screen text Do returns. Frames advance by Player.step through EngineHost.Frame.
/// </summary>
public class RaceTests : GameTest
{
	private static CarController Car { get { return CarController.instance; } }

	// Starts a race through the menus, tutorials off, with at most `traffic` AI cars (the traffic prefab's count).
	private static string Race(string mode, int traffic = 0, string car = null)
	{
		// Clearing the three tutorial flags keeps their panels from opening mid-test. The tests
		// below show those panels stopping time.
		DataController d = DataController.instance;
		d.shouldDisplayTutorialForControls = d.shouldDisplayTutorialForHighSpeed = d.shouldDisplayTutorialForSlowMotion = false;
		if (car != null)
		{
			// A car passed by name is bought and selected. The selection stores its index in
			// Cars.models, and IndexOf gives -1 for a name not in that list.
			d.setCarPurchased(car, true);
			d.lastSelectedCarIndex = System.Array.IndexOf(Cars.models, car);
		}
		// The seed is fixed so that UnityEngine.Random choices repeat between runs. The traffic
		// count is then written into the loaded prefab asset, so the controller the scene builds
		// from it starts with that limit. With 0, the road stays empty unless Place adds cars.
		UnityEngine.Random.seed = 7;
		((GameObject)Resources.Load("General/TrafficControllerLow")).GetComponent<TrafficController>().maxAICount = traffic;
		return Do("press Play Now", "press Select", "press Village", "press " + mode, "wait 1.6");
	}

	// An AI car of the pool put at x, `gap` between bumpers ahead of the player (behind if negative, alongside if 0).
	private static AIController Place(float x, float gap, float speed, bool sameDirection = true)
	{
		// Cars already in the scene are remembered so that the newly spawned one can be told
		// apart.
		HashSet<AIController> before = new HashSet<AIController>(Object.FindObjectsOfType<AIController>());
		int count = TrafficController.instance.maxAICount;
		// Allowing one more car than exist makes a single new one appear. Frames are stepped until
		// it shows up, and the test fails after 90 frames without one.
		TrafficController.instance.maxAICount = before.Count + 1;
		AIController ai = null;
		for (int i = 0; ai == null; i++)
		{
			Assert.True(i < 90, "no car was placed");
			EngineHost.Frame(Player.step);
			ai = Object.FindObjectsOfType<AIController>().FirstOrDefault(a => !before.Contains(a));
		}
		TrafficController.instance.maxAICount = count;
		// Lane switching is turned off so the car keeps the x it is given.
		ai.willSwitchLane = false;
		ai.setSameDirection(sameDirection);
		// Centres are spaced by the gap plus both half lengths in the gap's direction, so the gap
		// is measured bumper to bumper. For example, gap 4 with half lengths 2 and 2.2 puts the AI
		// centre 8.2 ahead. Gap 0 gives Sign 0, so the centres line up side by side.
		ai.aiTransform.position = new Vector3(x, 0f, Car.transform.position.z + gap + System.Math.Sign(gap) * (ai.halfLength + Car.halfLength));
		ai.speed = speed;
		return ai;
	}

	// Runs frames until the condition holds (at most 3 s).
	private static void Until(System.Func<bool> condition)
	{
		for (int i = 0; i < 90 && !condition(); i++)
		{
			EngineHost.Frame(Player.step);
		}
		// The condition is checked again after the loop, so one that never held fails the test
		// instead of passing silently.
		Assert.True(condition());
	}

	private static void Crash()
	{
		// An oncoming car at 20 is put 4 ahead in the player's lane; the contact theory's oncoming
		// row shows that this crashes.
		Place(Car.transform.position.x, 4f, 20f, false);
		Until(() => GameController.carStatus == CarStatus.CRASHED);
	}

	private static bool Played(AudioType type)
	{
		// First throws if no pool entry has this type. Any one of the entry's sources playing
		// counts as played.
		return SoundController.instance.pool.First(p => p.type == type).sources.Any(s => s.isPlaying);
	}

	private static string Label(string screen, string name)
	{
		// The name goes into the pattern unescaped, so callers may pass a partial path such as
		// Pause/.*scorePointsLabel. The capture stops at the line end, and a missing label yields
		// an empty string.
		return Regex.Match(screen, "/" + name + ": (.*)").Groups[1].Value.Trim();
	}

	[Fact]
	public void RaceStartShowsControlsTutorialThenCountdownThenTraffic()
	{
		// The race is started without Race, so the controls tutorial flag is still set and its
		// panel opens.
		Do("press Play Now", "press Select", "press Village");
		string screen = Do("press One Way");
		Assert.Contains("controlsPanel/message: Tilt your phone", screen);
		// While the panel is up, time is stopped and traffic stays disabled.
		Assert.Equal(0f, Time.timeScale);
		Assert.False(TrafficController.instance.enabled);
		Player.buttons().Last(b => Player.labelOf(b) == "OK").onClick.Invoke();
		List<string> counts = new List<string>();
		// Over 60 frames, each change of the visible timer text is recorded once. On every frame
		// the game must still be STARTING unless the timer reads GO.
		for (int i = 0; i < 60; i++)
		{
			EngineHost.Frame(Player.step);
			Text timer = InGameController.instance.timerLabel;
			if (timer.enabled && (counts.Count == 0 || counts.Last() != timer.text))
			{
				counts.Add(timer.text);
			}
			Assert.Equal(timer.text == "GO" ? GameStatus.INGAME : GameStatus.STARTING, GameController.gameStatus);
		}
		Assert.Equal(new[] { "3", "2", "1", "GO" }, counts);
		Assert.DoesNotContain("timerLabel", Player.screen());
		Assert.True(TrafficController.instance.enabled);
		// Closing the tutorial clears its flag so later races skip it.
		Assert.False(DataController.instance.shouldDisplayTutorialForControls);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void GasRaisesSpeedDistanceScoreAndEnginePitchOnTheHud()
	{
		string screen = Race("One Way");
		// At the start the HUD reads speed 25, no distance and no score, and the engine pitch sits
		// at its base of 1.
		Assert.Equal(new[] { "25", "0.0", "0" }, new[] { Label(screen, "speedAmountLabel"), Label(screen, "distanceAmountLabel"), Label(screen, "scoreLabel") });
		Assert.Equal(1f, SoundController.instance.audioCarEngine.pitch, 2);
		screen = Do("press Gas", "wait 10");
		// Ten seconds of gas give 78 on the speedometer, 0.2 distance and 60 points.
		Assert.Equal(new[] { "78", "0.2", "60" }, new[] { Label(screen, "speedAmountLabel"), Label(screen, "distanceAmountLabel"), Label(screen, "scoreLabel") });
		// third gear at 78: rpm 70 * (78.6 - 75) + 1100
		Assert.Equal(1f + (70f * (Car.currentSpeed - 75f) + 1100f) / 3000f, SoundController.instance.audioCarEngine.pitch, 2);
		// Pressing Gas a second time and waiting 2 s must leave the speed lower, at 74.
		screen = Do("press Gas", "wait 2");
		Assert.Equal("74", Label(screen, "speedAmountLabel"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TiltSteersUntilTheRoadEdgeAndHardSteeringSkids()
	{
		Race("One Way");
		Car.currentSpeed = 130;
		Do("press Gas", "tilt 1");
		// Full right tilt stops the car with its side on the road edge at x = 7, so its centre
		// sits at 7 minus half its width.
		Assert.Equal(7f - Car.halfWidth, Car.transform.position.x);
		// Hitting the edge at 130 costs speed, leaving 100 to 116, and plays both the hit and skid
		// sounds.
		Assert.InRange(Car.currentSpeed, 100f, 116f);
		Assert.True(Played(AudioType.HIT));
		Assert.True(Played(AudioType.SKID));
		// Of the two trail renderers found, the first is expected on and the second off.
		Assert.Equal(new[] { true, false }, Object.FindObjectsOfType<TrailRenderer>().Select(t => t.enabled));
		Do("tilt -1", "wait 2");
		Assert.Equal(Car.halfWidth - 7f, Car.transform.position.x);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TrafficFillsTheRoadAheadAndRecyclesPassedCars()
	{
		Race("One Way", 10);
		AIController[] cars = Object.FindObjectsOfType<AIController>();
		float z = Car.transform.position.z;
		Assert.Equal(10, cars.Length);
		// All ten cars start 100 to 225 ahead of the player, each on one of the lane x positions.
		Assert.All(cars, ai => Assert.InRange(ai.aiTransform.position.z - z, 100f, 225f));
		Assert.All(cars, ai => Assert.Contains(ai.aiTransform.position.x, TrafficController.instance.lanePositions));
		AIController passed = cars[0];
		// One car is moved 20 behind the player to mark it as passed. Half a second later the same
		// object must be active again in the 100 to 225 band ahead, with still ten AI objects in
		// the scene, so it was reused.
		passed.aiTransform.position = new Vector3(passed.aiTransform.position.x, 0f, z - 20f);
		Do("wait 0.5");
		Assert.True(passed.isActive);
		Assert.InRange(passed.aiTransform.position.z - Car.transform.position.z, 100f, 225f);
		Assert.Equal(10, EngineHost.SceneObjects().Count(go => go.GetComponent<AIController>() != null));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TrafficCarWithoutBlinkersChangesLaneNearThePlayer()
	{
		// The blinkers are cleared on every car prefab before the race builds its cars, so the
		// lane change below runs with no blinkers at all.
		foreach (GameObject prefab in ((GameObject)Resources.Load("General/TrafficControllerLow")).GetComponent<TrafficController>().carPrefabs)
		{
			AIController model = prefab.GetComponent<AIController>();
			model.blinkerLeft = model.blinkerRight = null;
		}
		Race("One Way");
		AIController ai = Place(TrafficController.instance.lanePositions[0], 40f, Car.currentSpeed);
		ai.currentLaneIndex = 0;
		// Place turned switching off; it is turned back on here, with lane index 0 set to match
		// the car's x.
		ai.willSwitchLane = true;
		Do("wait 3.5");
		// After 3.5 s the car must sit at the second lane's x, compared to one decimal place.
		Assert.Equal(TrafficController.instance.lanePositions[1], ai.aiTransform.position.x, 1);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void NearPassesScoreHundredTimesTheMultiplierWhichResetsFourSecondsAfterTheLast()
	{
		Race("One Way");
		Car.currentSpeed = 110;
		// Three cars at 50, in alternating lanes 6, 12 and 18 ahead, plus a fourth level with the
		// third in the next lane out. The player at 110 passes all four, but only three passes are
		// expected to count.
		Place(1.75f, 6f, 50f);
		Place(-1.75f, 12f, 50f);
		Place(1.75f, 18f, 50f);
		Place(5.25f, 18f, 50f);
		string screen = Do("wait 1");
		// Each pass scores 100 times the multiplier before it: 100×1, 100×2 and 100×3. The
		// multiplier ends at 4.
		Assert.Equal(new[] { "+100", "+200", "+300" }, InGameController.instance.nearPassTexts.Take(3).Select(t => t.text));
		Assert.Equal("+100", Label(screen, "nearPassText0"));
		Assert.Equal("x4", Label(screen, "scoreMultiplierLabel"));
		Assert.Equal(3, GameController.getFinalNearPass());
		// The test runs to 3.9 s after the last pass, where the multiplier must still hold.
		EngineHost.Run(GameController.lastNearPassTime + 3.9f - Time.time);
		Assert.Equal(4, GameController.scoreMultiplier);
		// Another 0.2 s crosses the 4 s mark: the multiplier drops to 1 and its label hides, while
		// the run's best stays 4.
		screen = Do("wait 0.2");
		Assert.Equal(1, GameController.scoreMultiplier);
		Assert.DoesNotContain("scoreMultiplierLabel", screen);
		Assert.Equal(4, GameController.maxScoreMultiplier);
	}

	// At 80: into a car 40 then 30 slower, an oncoming one, a crashed one (held behind it), side by side, hit from behind.
	[Theory]
	[InlineData(0f, 0.5f, 40f, true, false, CarStatus.CRASHED, 40f, AudioType.CRASH)]
	[InlineData(0f, 0.5f, 50f, true, false, CarStatus.SMALL_HIT, 35f, AudioType.HIT)]
	[InlineData(0f, 4f, 60f, false, false, CarStatus.CRASHED, -60f, AudioType.CRASH)]
	[InlineData(0f, 0.5f, 40f, true, true, CarStatus.NORMAL, 38f, null)]
	[InlineData(1.6f, 0f, 80f, true, false, CarStatus.NORMAL, 80f, AudioType.HIT)]
	[InlineData(0f, -0.5f, 100f, true, false, CarStatus.SMALL_HIT, 80f, AudioType.HIT)]
	public void ContactIsACrashOrASmallHitByRelativeSpeedAndDirection(float x, float gap, float aiSpeed, bool same, bool aiCrashed, CarStatus status, float speed, AudioType? sound)
	{
		Race("One Way");
		Car.currentSpeed = 80f;
		AIController ai = Place(x, gap, aiSpeed, same);
		ai.isCrashed = aiCrashed;
		// The loop stops on any status change, on the AI's crashed state flipping, or once the
		// player falls below 70. The last case ends the already-crashed row, where neither of the
		// other two changes.
		Until(() => GameController.carStatus != CarStatus.NORMAL || ai.isCrashed != aiCrashed || Car.currentSpeed < 70f);
		// Worked rows: closing 40 faster on a car at 40 crashes and leaves the player at 40.
		// Closing 30 faster on one at 50 is only a small hit, leaving 35. An oncoming car at 60
		// crashes and sets the speed to -60. Speeds are compared rounded to whole numbers.
		Assert.Equal(status, GameController.carStatus);
		Assert.Equal(speed, Car.currentSpeed, 0);
		// In every row the AI ends up crashed, including the side-by-side one that leaves the
		// player at 80.
		Assert.True(ai.isCrashed);
		if (sound != null)
		{
			Assert.True(Played(sound.Value));
		}
		// Only in the row hit from behind at 100 does the rear car's speed get checked; it must
		// drop to 78.
		if (gap < 0)
		{
			Assert.Equal(78f, ai.speed, 0);
		}
	}

	[Fact]
	public void ExtraLifeSurvivesOneCrashARun()
	{
		Race("One Way", car: "audi_r8");
		Crash();
		string screen = Do("wait 1.5");
		// The selected car survives its first crash: it blinks with speed reset to 25 and no game
		// over, and 1 s later it is NORMAL again.
		Assert.Equal(CarStatus.BLINKING, GameController.carStatus);
		Assert.Equal(25f, Car.currentSpeed);
		Assert.DoesNotContain("title: Game Over", screen);
		Do("wait 1");
		Assert.Equal(CarStatus.NORMAL, GameController.carStatus);
		// A second crash in the same run ends it.
		Crash();
		Assert.Contains("title: Game Over", Do("wait 1.5"));
		// After a restart the extra life is back, so the third crash is survived. crashCount
		// totals all three crashes across both runs.
		Do("press Restart", "wait 1.5");
		Crash();
		Assert.DoesNotContain("title: Game Over", Do("wait 1.5"));
		Assert.Equal(3, GameController.crashCount);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SlowMotionSlowsTimeUntilItsBarRunsOut()
	{
		Race("One Way");
		Do("press Slow Motion");
		// Time runs at a quarter speed and the camera switches to its slow-motion preset; a second
		// press restores normal time.
		Assert.Equal(0.25f, Time.timeScale);
		Assert.Equal(CameraMode.SLOWMOTION, CameraController.instance.currentCameraSettings.mode);
		Assert.Equal(1.5f - 0.125f, GameController.slowmotionTimeLeft, 2);
		Do("press Slow Motion");
		Assert.Equal(1f, Time.timeScale);
		// Left on, 6 s empties the bar, which switches itself off, brings back the rear camera and
		// leaves at most 0.3.
		Do("press Slow Motion", "wait 6");
		Assert.False(GameController.isSlowMotionActive);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(CameraMode.BACK, CameraController.instance.currentCameraSettings.mode);
		Assert.InRange(GameController.slowmotionTimeLeft, 0f, 0.3f);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void HighSpeedAndSlowMotionTutorialsShowOnce()
	{
		// Closing the controls tutorial leaves the other two for the next launch.
		Do("press Play Now", "press Select", "press Village", "press One Way", "press OK");
		Relaunch();
		// After relaunch the controls panel no longer shows. The race is started without Race, so
		// the other two tutorials are still due.
		Assert.DoesNotContain("controlsPanel", Do("press Play Now", "press Select", "press Village", "press One Way", "wait 1.6"));
		// At 110 with gas, the high-speed panel opens with time stopped; at 125 the slow-motion
		// panel follows.
		Car.currentSpeed = 110f;
		Assert.Contains("highSpeedPanel/message", Do("press Gas"));
		Assert.Equal(0f, Time.timeScale);
		Do("press OK", "wait 1.5");
		Car.currentSpeed = 125f;
		Assert.Contains("slowMotionPanel/message", Do("wait 0.1"));
		// Once both are closed, a restarted race at 125 shows neither panel, and both flags stay
		// cleared.
		Do("press OK", "wait 1.5", "press Pause", "press Restart", "press Yes", "wait 1.5");
		Car.currentSpeed = 125f;
		Assert.DoesNotContain("Panel/message", Do("wait 1"));
		Assert.False(DataController.instance.shouldDisplayTutorialForHighSpeed || DataController.instance.shouldDisplayTutorialForSlowMotion);
	}

	[Theory]
	[InlineData("Two Way", true)]
	[InlineData("One Way", false)]
	public void HighSpeedAndWrongLaneSecondsShowOnTheHud(string mode, bool wrongLane)
	{
		Race(mode);
		Car.currentSpeed = 110f;
		// At x = -3.5 the theory expects Two Way to count the lane as wrong and One Way not to.
		Car.transform.position = new Vector3(-3.5f, 0f, Car.transform.position.z);
		string screen = Do("press Gas", "wait 0.5");
		// The notification reads High Speed, two spaces, then seconds to one decimal.
		Assert.Matches("High Speed  [1-9]\\.[0-9] sec", Label(screen, "notificationForHighSpeedText"));
		Assert.Equal(wrongLane, screen.Contains("Wrong Lane"));
		Assert.Equal(wrongLane, GameController.finalWrongLaneDuration > 0.5f);
		// Moving to x = 3.5 and braking must clear both notifications within a second.
		Car.transform.position = new Vector3(3.5f, 0f, Car.transform.position.z);
		screen = Do("press Brake", "wait 1");
		Assert.DoesNotContain("Wrong Lane", screen);
		Assert.DoesNotContain("High Speed", screen);
	}

	[Fact]
	public void TimeAttackCountsDownAndEndsWhenTimeRunsOut()
	{
		string screen = Race("Time Attack");
		// Time Attack shows 59 right after the start and hides the distance readout; an enabled
		// extra-time strip lies at z = 100.
		Assert.Equal("59", Label(screen, "timeLeftAmountLabel"));
		Assert.DoesNotContain("distanceAmountLabel", screen);
		Assert.Contains(ExtraTimeController.instance.extraTimes, et => et.enabled && et.transform.position.z == 100f);
		Assert.Equal("56", Label(Do("wait 3"), "timeLeftAmountLabel"));
		// Once the car reaches a strip, the remaining time grows over the next second instead of
		// falling.
		Until(() => GameController.isInExtraTime);
		float left = GameController.timeAttackLeftTime;
		Do("wait 1");
		Assert.True(GameController.timeAttackLeftTime > left);
		Car.transform.position = new Vector3(-3.5f, 0f, Car.transform.position.z);
		// With half a second left, the clock runs out within the 1 s wait and the run ends.
		GameController.timeAttackLeftTime = 0.5f;
		Assert.Contains("title: Game Over", Do("wait 1"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ExtraTimeStripAddsSpeedOver25SecondsPerSecondAndTheClockWarnsBelowEleven()
	{
		Race("Time Attack");
		ExtraTime strip = ExtraTimeController.instance.extraTimes.Last();
		// The last strip is moved to start 5 behind the player and stretched to 40, so the player
		// stays on it through the waits that follow.
		strip.transform.position = new Vector3(0f, 0.02f, Car.transform.position.z - 5f);
		strip.changeSize(40f);
		float left = GameController.timeAttackLeftTime;
		Do("wait 2");
		// Over 2 s on the strip the time left must have risen by 2, checked to whole seconds.
		Assert.Equal(left + 2f, GameController.timeAttackLeftTime, 0);
		Assert.True(InGameController.instance.extraTimeAnimationSprite.enabled);
		Do("wait 2");
		Assert.False(InGameController.instance.extraTimeAnimationSprite.enabled);
		// A restart parks the strip behind the start: driving again over where it lay adds no time.
		Do("press Pause", "press Restart", "press Yes", "wait 2");
		Assert.False(GameController.isInExtraTime);
		// The time is set just above 11 so the 0.5 s wait crosses below it, starting the clock
		// sound and the warning animation.
		GameController.timeAttackLeftTime = 11.2f;
		Do("wait 0.5");
		Assert.True(Played(AudioType.UI_CLOCK));
		Assert.NotNull(InGameController.timeAttackTimerAnimationEnumerator);
		// Going back to 20 ends the warning: its enumerator is cleared and the background is
		// white.
		GameController.timeAttackLeftTime = 20f;
		Do("wait 0.1");
		Assert.Null(InGameController.timeAttackTimerAnimationEnumerator);
		Assert.Equal(Color.white, InGameController.instance.timeLeftBGSprite.color);
	}

	[Fact]
	public void FreeRideSettingsSetTrafficSpeedAndDensity()
	{
		string screen = Race("Free Ride");
		Assert.Contains("FreeMode/title: Free Ride", screen);
		// The Free Ride settings panel opens first with time stopped, and density starts at the
		// middle of its slider.
		Assert.Equal(0f, Time.timeScale);
		FreeModeSettingsController panel = FreeModeSettingsController.instance;
		Assert.Equal(0.5f, panel.densitySlider.normalizedValue);
		// Start saves full density and lowest speed, which must give a limit of 14 cars, 12 to 14
		// present after 4 s, each at 0 to 22.
		panel.densitySlider.value = 1f;
		panel.speedSlider.value = 0f;
		screen = Do("press Start", "wait 4");
		Assert.DoesNotContain("scoreLabel", screen);
		Assert.Equal(1f, DataController.instance.freeModeDensity);
		Assert.Equal(0f, DataController.instance.freeModeSpeed);
		AIController[] cars = Object.FindObjectsOfType<AIController>();
		Assert.Equal(14, TrafficController.instance.maxAICount);
		Assert.InRange(cars.Length, 12, 14);
		Assert.All(cars, ai => Assert.InRange(ai.speed, 0f, 22f));
		// A crash does not end a free ride, and Restart returns to the settings panel.
		Crash();
		Assert.DoesNotContain("title: Game Over", Do("wait 3"));
		Assert.Contains("FreeMode/title", Do("press Pause", "press Restart"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PauseShowsTheRunAndResumesRestartsOpensSettingsOrGoesHome()
	{
		Race("Two Way");
		// A Two Way race is paused after 2 s of gas. The pause panel's five totals are expected at
		// zero, time stops and a banner shows.
		string screen = Do("press Gas", "wait 2", "press Pause");
		Assert.Contains("title: Paused", screen);
		Assert.Equal(new[] { "0", "0.0 KM", "0", "0.0 sec", "0.0 sec" },
			new[] { "scorePointsLabel", "distancePointsLabel", "nearpassPointsLabel", "highspeedPointsLabel", "wronglanePointsLabel" }.Select(l => Label(screen, "Pause/.*" + l)));
		Assert.Equal(0f, Time.timeScale);
		Assert.True(AdMobAndroid.bannerShown);
		Assert.Contains("Settings/Container/Title: Settings", Do("press Settings"));
		Do("press Close");
		// Resume brings the countdown timer back. After 1 s the game is in play at normal time and
		// the banner is hidden.
		screen = Do("press Resume");
		Assert.Contains("timerLabel", screen);
		Assert.DoesNotContain("title: Paused", screen);
		Do("wait 1");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(GameStatus.INGAME, GameController.gameStatus);
		Assert.False(AdMobAndroid.bannerShown);
		// Restart asks for confirmation, and Yes puts the car back near the start; Home then
		// returns to the main menu.
		Assert.Contains("Are you sure you want to restart the race?", Do("press Pause", "press Restart"));
		Do("press Yes");
		Assert.InRange(Car.transform.position.z, 0f, 10f);
		Assert.Contains("Play Now", Do("press Pause", "press Home", "wait 1"));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void GameOverBanksCoinsSubmitsScoresUnlocksAchievementsAndShowsAds()
	{
		Race("One Way");
		int coins = DataController.instance.coins;
		GameController.score = 12000f;
		Crash();
		string screen = Do("wait 3");
		Assert.Contains("title: Game Over", screen);
		Assert.DoesNotContain("wronglane", screen);
		// A score of 12000 pays 120 coins, and the coins banked equal the final total shown.
		Assert.Equal("12,000", Label(screen, "scorePointsLabel"));
		Assert.Equal("+120", Label(screen, "scoreCoinsLabel"));
		Assert.Equal(coins + GameController.getFinalTotalCoins(), DataController.instance.coins);
		// the count-up must end on the coins banked
		Assert.Equal("+" + GameController.getFinalTotalCoins(), Label(screen, "totalCoinsLabel"));
		// The run beats the stored record, which is kept, sent to the one-way leaderboard and
		// unlocks the 10000-score achievement; an interstitial is also requested.
		Assert.Equal("NEW RECORD!", Label(screen, "newHighScore"));
		Assert.Equal(12000, DataController.instance.highscoreForOneWay);
		Assert.Equal(12000L, PlayGameServices.scores["LEADERBOARD_ID_ONE_WAY"]);
		Assert.Contains("ACHIEVEMENT_ID_SCORE_10000", PlayGameServices.achievements);
		Assert.Contains("requestInterstital ca-app-pub-", string.Join("\n", AdMobAndroid.calls));
		Do("press High Scores");
		Assert.Contains("showLeaderboards", PlayGameServices.calls);
		// Two more runs at lower scores show no record, and across the three game overs exactly
		// one interstitial is shown.
		for (int run = 0; run < 2; run++)
		{
			Do("press Restart", "wait 1.5");
			Crash();
			Assert.DoesNotContain("NEW RECORD!", Do("wait 3"));
		}
		Assert.Equal(1, AdMobAndroid.interstitialsShown);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Theory]
	[InlineData(12000, true)]
	[InlineData(12345, false)]
	public void GameOverCoinsAreSummedPerRowAndTheRecordKeptOnlyWhenBeaten(int best, bool record)
	{
		// The stored best is either 12000, which gets beaten, or exactly 12345, which only ties
		// and so sets no record.
		DataController.instance.highscoreForTimeAttack = best;
		Race("Time Attack");
		int coins = DataController.instance.coins;
		GameController.playerMadeNearPass(1f);
		GameController.playerMadeNearPass(1f);
		GameController.score = 12345f;
		GameController.finalHighspeedDuration = 2.5f;
		Car.transform.position = new Vector3(0f, 0f, 945f);
		GameController.timeAttackLeftTime = 0f;
		string screen = Do("wait 3");
		// Coin rows: 12345 points give 123, then distance 50, near passes 40 and high speed 25.
		// They sum to 238, the amount banked.
		Assert.Equal(new[] { "+123", "+50", "+40", "+25" },
			new[] { "scoreCoinsLabel", "distanceCoinsLabel", "nearpassCoinsLabel", "highspeedCoinsLabel" }.Select(l => Label(screen, l)));
		Assert.Equal(coins + 238, DataController.instance.coins);
		Assert.Equal(record, screen.Contains("NEW RECORD!"));
		Assert.Equal(System.Math.Max(best, 12345), DataController.instance.highscoreForTimeAttack);
	}

	[Fact]
	public void CameraChangesPresetFromSettingsAndShakesOnImpact()
	{
		Race("One Way");
		// One step right on the camera setting selects the hood view, with a 65 field of view and
		// a 0.4 roll multiplier.
		Do("press Pause", "press Settings", "press Camera >", "press Close", "press Resume", "wait 1.5");
		Assert.Equal(CameraMode.HOOD, CameraController.instance.currentCameraSettings.mode);
		Assert.Equal(65f, CameraController.instance.cam.fieldOfView, 1);
		Assert.Equal(0.4f, Car.zRotationCameraMultiplier);
		Transform cam = CameraController.instance.transform;
		// The camera follows the car's x, leaves it on the very next frame after a crash, and is
		// back on it within 0.5 s.
		Assert.Equal(Car.transform.position.x, cam.position.x);
		Crash();
		EngineHost.Frame(Player.step);
		Assert.NotEqual(Car.transform.position.x, cam.position.x);
		Do("wait 0.5");
		Assert.Equal(Car.transform.position.x, cam.position.x);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void RaceSoundsFollowTheGame()
	{
		Race("One Way");
		SoundController sound = SoundController.instance;
		Assert.True(sound.audioMusic.isPlaying);
		Assert.StartsWith("race_music_", sound.audioMusic.clip.name);
		Assert.Equal("engine_1", sound.audioCarEngine.clip.name);
		Assert.True(sound.audioCarEngine.isPlaying);
		// Pausing mutes engine and music, and resuming restores the engine to the player's sfx
		// volume.
		Do("press Pause", "wait 1");
		Assert.Equal(0f, sound.audioCarEngine.volume);
		Assert.Equal(0f, sound.audioMusic.volume);
		Do("press Resume", "wait 1.5");
		Assert.Equal(DataController.instance.sfxVolume, sound.audioCarEngine.volume);
		// A crash plays the crash sound and silences the engine within 0.5 s.
		Crash();
		Assert.True(Played(AudioType.CRASH));
		Do("wait 0.5");
		Assert.Equal(0f, sound.audioCarEngine.volume);
		Assert.Empty(EngineHost.Exceptions);
	}
}
