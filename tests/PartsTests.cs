/*
 * Checks single parts of the game, mostly inside a running launch and some on objects built
 * directly in the scene. Timed parts are driven by EngineHost.Run, which advances simulated time.
 * Those watched through a camera use Renders to log where the camera stood at each render. Race
 * gives later tests a seeded One Way race in the village, which the flare, light-probe and road
 * tests build on. The road tests share AssertRoadCovers, which checks that the road pieces stay
 * end to end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class PartsTests : GameTest
{
	// Records where its object was each time its camera rendered.
	private class Renders : MonoBehaviour
	{
		/// <summary>
		/// One entry is added per render, so the count is the number of renders and the order is
		/// their order.
		/// </summary>
		public readonly List<Vector3> at = new List<Vector3>();
		/// <summary>
		/// The engine calls OnPostRender on components of a camera's object after that camera
		/// renders, including a manual render of a disabled camera.
		/// </summary>
		void OnPostRender() { at.Add(transform.position); }
	}

	/// <summary>
	/// Seeds the shared random source so traffic is repeatable, and turns off the controls tutorial
	/// so it does not cover the race. With inGarage, an empty line stands in for Play Now, then
	/// five seconds pass so the race is under way.
	/// </summary>
	private static void Race(bool inGarage = false)
	{
		UnityEngine.Random.seed = 1;
		DataController.instance.shouldDisplayTutorialForControls = false;
		Do(inGarage ? "" : "press Play Now", "press Select", "press Village", "press One Way", "wait 5");
	}

	/// <summary>
	/// Compares by distance, not by each axis, so an error spread over x, y and z is judged as one
	/// length.
	/// </summary>
	private static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
	{
		Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + ", was " + actual);
	}

	[Fact]
	public void LaunchSchedulesTheSaturdayNotificationForTheNextSaturday()
	{
		// Uses the test machine's local date, the same clock the launch in the constructor
		// scheduled against.
		DayOfWeek today = DateTime.Today.DayOfWeek;
		long[] push4 = EtceteraAndroid.scheduled.Values.Where(n => n.extraData == "push4").Select(n => n.secondsFromNow).ToArray();
		// Traced: Sunday (0) gives 6 days, Wednesday (3) gives 3, Saturday gives 7 rather than 0.
		// On Thursday and Friday the test expects no push4 at all.
		long[] expected = today == DayOfWeek.Thursday || today == DayOfWeek.Friday ? new long[0]
			: new long[] { (today == DayOfWeek.Saturday ? 7 : 6 - (int)today) * 86400L };
		Assert.Equal(expected, push4);
	}

	// DateTime.Next: the next such weekday strictly after the date, time of day kept.
	[Theory]
	[InlineData("2026-12-07 08:00", DayOfWeek.Saturday, "2026-12-12 08:00")]
	[InlineData("2026-12-12 10:30", DayOfWeek.Saturday, "2026-12-19 10:30")]
	public void NextIsTheFollowingWeekdayStrictlyAfter(string from, DayOfWeek day, string expected)
	{
		// Traced: the Monday at 08:00 gives Saturday at 08:00, and a date that is already Saturday
		// gives the Saturday a week on, never the same day.
		Assert.Equal(Date(expected), Date(from).Next(day));
	}

	private static DateTime Date(string s)
	{
		return DateTime.ParseExact(s, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
	}

	// The effect stays while it or a child system lives, then is destroyed or, when asked, deactivated and watched again once reused.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AutoDestructShurikenRemovesTheEffectOnceEveryParticleSystemHasDied(bool onlyDeactivate)
	{
		GameObject fx = new GameObject("fx");
		// The parent system lasts 1 s and its child 2 s, so the effect must outlive the parent's
		// own duration.
		fx.AddComponent<ParticleSystem>().duration = 1f;
		GameObject sub = new GameObject("sub");
		sub.transform.SetParent(fx.transform, false);
		sub.AddComponent<ParticleSystem>().duration = 2f;
		fx.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = onlyDeactivate;
		// At 1.7 s the parent is done but the child still runs, so the effect must stay. At 2.7 s
		// both are done.
		EngineHost.Run(1.7f);
		Assert.True(fx != null && fx.activeSelf);
		EngineHost.Run(1f);
		if (!onlyDeactivate)
		{
			Assert.True(fx == null);
			return;
		}
		Assert.True(fx != null && !fx.activeSelf);
		// Reactivating and running another 2.7 s checks that the component watches again after
		// reuse rather than only once.
		fx.SetActive(true);
		EngineHost.Run(2.7f);
		Assert.False(fx.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	// A tap on the wall spawns the demo's current effect where the ray hits, facing out of the wall.
	[Fact]
	public void DemoWallSpawnsTheCurrentEffectWhereItIsTapped()
	{
		Transform cam = Camera.main.transform;
		// EngineHost.Asset makes the object a spawnable asset, so the spawned copy carries the
		// engine's "(Clone)" suffix.
		GameObject effect = EngineHost.Asset(new GameObject("spark"));
		WFX_Demo demo = new GameObject("demo").AddComponent<WFX_Demo>();
		demo.effects = new[] { new GameObject("other"), effect };
		demo.currentEffect = 1;
		GameObject wall = new GameObject("wall");
		// The box is 1 unit thick and turned like the camera, so a centred click ray hits its near
		// face 0.5 in front of its centre, toward the camera.
		wall.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 1f);
		wall.transform.position = cam.position + cam.forward * 10f;
		wall.transform.rotation = cam.rotation;
		wall.AddComponent<WFX_Demo_Wall>().demo = demo;
		Do("click wall");
		GameObject spawned = EngineHost.SceneObjects().Single(go => go.name == "spark(Clone)");
		Near(wall.transform.position - wall.transform.forward * 0.5f, spawned.transform.position);
		Near(-wall.transform.forward, spawned.transform.forward);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void DemoDeleteAfterDelayDestroysTheObjectOnceTheDelayHasPassed()
	{
		GameObject go = new GameObject("shot");
		go.AddComponent<WFX_Demo_DeleteAfterDelay>().delay = 1f;
		// 0.9 s is still short of the 1 s delay, and 1.1 s in total is past it.
		EngineHost.Run(0.9f);
		Assert.True(go != null);
		EngineHost.Run(0.2f);
		Assert.True(go == null);
	}

	[Fact]
	public void DemoRandomDirTurnsEachObjectToItsOwnAngleAroundY()
	{
		// A fixed seed keeps the three angles repeatable. Any distinct angles would pass, since
		// only their spread is checked.
		UnityEngine.Random.seed = 7;
		Vector3[] angles = Enumerable.Range(0, 3).Select(i =>
		{
			GameObject go = new GameObject("debris" + i);
			go.AddComponent<WFX_Demo_RandomDir>();
			return go.transform.eulerAngles;
		}).ToArray();
		// Only yaw may change: x and z stay at zero and y lies in [0, 360).
		Assert.All(angles, a => Assert.True(Mathf.Abs(a.x) < 0.01f && Mathf.Abs(a.z) < 0.01f && a.y >= 0f && a.y < 360f, a.ToString()));
		Assert.Equal(3, angles.Select(a => Math.Round(a.y)).Distinct().Count());
	}

	// The flares light with the brakes, each 0.45 from its slot toward the camera, and go out with them.
	[Fact]
	public void BrakeFlaresLightWithTheBrakesAndFaceTheCamera()
	{
		Race();
		GameStopFlare[] flares = CarController.instance.GetComponent<GameFlareController>().flares;
		Assert.Equal(2, flares.Length);
		Assert.All(flares, f => Assert.False(f.flare.GetComponent<MeshRenderer>().enabled));
		// Brake is pressed once to light the flares and once more to release them.
		Do("press Brake");
		Vector3 cam = Camera.main.transform.position;
		foreach (GameStopFlare f in flares)
		{
			Assert.True(f.flare.GetComponent<MeshRenderer>().enabled);
			Assert.Same(f.container, f.flare.parent);
			Vector3 offset = f.flare.position - f.container.position;
			// Each flare is 0.45 from its container to three decimals. The dot product above 0.98
			// keeps it within about 11 degrees of the direction to the camera.
			Assert.Equal(0.45f, offset.magnitude, 3);
			Assert.True(Vector3.Dot(offset.normalized, (cam - f.container.position).normalized) > 0.98f);
		}
		Do("press Brake");
		Assert.All(flares, f => Assert.False(f.flare.GetComponent<MeshRenderer>().enabled));
		Assert.Empty(EngineHost.Exceptions);
	}

	// Queued objects are rendered one after another by the side camera, placed above and ahead of each and looking at it.
	[Fact]
	public void GpuCacherRendersEachQueuedObjectOnceInOrder()
	{
		GameObject cacher = new GameObject("GPUCacher");
		GPUCacher gpu = cacher.AddComponent<GPUCacher>();
		gpu._camera = new GameObject("cacheCamera").AddComponent<Camera>();
		// The camera is disabled, so Renders logs only the renders the cacher itself triggers.
		gpu._camera.enabled = false;
		Renders renders = gpu._camera.gameObject.AddComponent<Renders>();
		GameObject[] objects = { new GameObject("a"), new GameObject("b"), new GameObject("c") };
		objects[1].transform.position = new Vector3(0f, 0f, 300f);
		objects[2].transform.position = new Vector3(0f, -20f, 0f);
		// Two objects are queued before the first run and one after it, so the test covers both a
		// batch and a late addition. The three renders must follow queue order.
		GPUCacher.cache(objects[0]);
		GPUCacher.cache(objects[1]);
		EngineHost.Run(0.2f);
		GPUCacher.cache(objects[2]);
		EngineHost.Run(0.2f);
		Assert.Equal(3, renders.at.Count);
		for (int i = 0; i < 3; i++)
		{
			Vector3 offset = renders.at[i] - objects[i].transform.position;
			// The camera stands 50 above and 50 ahead of each object, with a sideways offset
			// between 0 and 100.
			Assert.True(offset.x >= 0f && offset.x <= 100f && Mathf.Abs(offset.y - 50f) < 0.01f && Mathf.Abs(offset.z - 50f) < 0.01f, offset.ToString());
		}
		// After the last render the camera still looks at the last object.
		Near((objects[2].transform.position - renders.at[2]).normalized, gpu._camera.transform.forward);
		Assert.Empty(EngineHost.Exceptions);
	}

	// The garage and the race plates show the car's plate and the settings' country, the EU flag only for members; one render, camera off.
	[Theory]
	[InlineData("DE", true)]
	[InlineData("TR", false)]
	public void PlateRendererRendersThePlateWithCountryAndEuFlag(string country, bool eu)
	{
		// The country is set on the online settings before the garage opens, and the plate is
		// stored under the car model that CheckPlate reads back.
		OnlineSettings.instance.settings.countryCode = country;
		DataController.instance.setPlateForCar("golf_r4", "34 RF 2026");
		PlateRenderer menuPlate = PlateRenderer.instance;
		Renders renders = menuPlate.gameObject.AddComponent<Renders>();
		Do("press Play Now");
		CheckPlate(menuPlate, country, eu);
		// Opening the garage renders the menu plate exactly once.
		Assert.Single(renders.at);
		Race(inGarage: true);
		// The race builds its own renderer, so the garage and race plates are checked separately.
		Assert.NotSame(menuPlate, PlateRenderer.instance);
		CheckPlate(PlateRenderer.instance, country, eu);
		Assert.Empty(EngineHost.Exceptions);
	}

	private static void CheckPlate(PlateRenderer p, string country, bool eu)
	{
		Assert.Equal("34 RF 2026", p.textMesh.text);
		Assert.Equal(country, p.countryTextMesh.text);
		Assert.Equal(eu, p.euGO.activeSelf);
		// The plate camera is off after its render.
		Assert.False(p.plateCamera.enabled);
	}

	// Unlocks go through the games service once owned cars reach a tier; the pending list keeps each achievement once.
	[Fact]
	public void OwningThreeCarsUnlocksTheShowRoomAchievement()
	{
		Assert.True(PlayGameServices.isSignedIn());
		// Each send delivers a quest-reward callback that unlocks the named car. After one claim
		// no achievement is reported yet.
		Do("send GPGManager deliverQuestRewardClaimed q1 m1 {\"unlockCar\":\"viper_gts\"}");
		Assert.Empty(PlayGameServices.achievements);
		Do("send GPGManager deliverQuestRewardClaimed q2 m1 {\"unlockCar\":\"mustang_gt\"}",
			"send GPGManager deliverQuestRewardClaimed q3 m1 {\"unlockCar\":\"audi_r8\"}");
		Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_SHOW_ROOM" }, PlayGameServices.achievements);
		Assert.Equal(new[] { "YOUR_ACHIEVEMENT_ID_SHOW_ROOM" }, Achievements.pendingAchievements);
		Assert.Empty(EngineHost.Exceptions);
	}

	// The zone triggers' messages tween the light-probe anchor of the player's car and of the traffic between the zones.
	[Fact]
	public void TheUnderpassMovesTheCarsLightProbesToTheDarkZoneAndBack()
	{
		Race();
		LevelController level = LevelController.instance;
		CarController car = CarController.instance;
		BaseTrigger[] triggers = level.GetComponentsInChildren<BaseTrigger>();
		// The first dark-zone and light-zone triggers mark the underpass's entry and exit.
		Transform start = triggers.First(t => t.triggerType == TriggerType.DARK_ZONE).transform;
		Transform end = triggers.First(t => t.triggerType == TriggerType.LIGHT_ZONE).transform;
		// The race starts with the car already past the dark-zone trigger, so its anchor must
		// already sit at the dark zone.
		Assert.InRange(car.transform.position.z, start.position.z + 1f, end.position.z);
		Near(level.darkZoneTransform.position, car.lightProbeAnchor.position);
		// Each tire renderer shares the car's anchor, so moving the anchor relights the tires too.
		Assert.All(car.tires, t => Assert.Same(car.lightProbeAnchor, t.GetComponent<Renderer>().lightProbeAnchor));
		Do("press Gas");
		// The car drives until it is 5 past the light-zone trigger.
		while (car.transform.position.z < end.position.z + 5f)
		{
			EngineHost.Run(0.1f);
		}
		Near(level.lightZoneTransform.position, car.lightProbeAnchor.position);
		int trafficInside = 0;
		for (int i = 0; i < 100 && trafficInside == 0; i++)
		{
			// A traffic car counts only if it is inside the underpass with a 6-unit margin both
			// before and after a 0.2 s step. Its anchor has then had time to move after the
			// trigger. The loop gives up after 100 steps, 20 s of simulated time.
			AIController[] inside = TrafficController.instance.cars.Where(ai => ai.isActive && ai.transform.position.z > start.position.z + 6f && ai.transform.position.z < end.position.z - 6f).ToArray();
			EngineHost.Run(0.2f);
			foreach (AIController ai in inside.Where(ai => ai.isActive && ai.transform.position.z > start.position.z + 6f && ai.transform.position.z < end.position.z - 6f))
			{
				Near(level.darkZoneTransform.position, ai.lightProbeAnchor.position);
				trafficInside++;
			}
		}
		Assert.True(trafficInside > 0);
		Assert.Empty(EngineHost.Exceptions);
	}

	// The pieces stay end to end and cover the view from the camera's near limit to its far limit.
	private static void AssertRoadCovers(float from, float to)
	{
		LevelController level = LevelController.instance;
		// The pieces' z positions are sorted, and each position is taken as the piece's start, so
		// each piece ends one roadPieceLength further.
		float[] z = level.roadPieces.Select(r => r.transform.position.z).OrderBy(v => v).ToArray();
		for (int i = 1; i < z.Length; i++)
		{
			// Neighbouring pieces must be exactly one piece length apart, to two decimals, which
			// allows no gap and no overlap.
			Assert.Equal(level.roadPieceLength, z[i] - z[i - 1], 2);
		}
		// The first piece must start at or behind from, and the last must end at or beyond to.
		Assert.True(z[0] <= from && z[z.Length - 1] + level.roadPieceLength >= to, "road " + z[0] + ".." + z[z.Length - 1] + " for " + from + ".." + to);
	}

	[Fact]
	public void RoadPiecesLeapfrogAheadSoTheRoadNeverEnds()
	{
		Race();
		Do("press Gas", "wait 20");
		// Twenty seconds of gas must take the car past 500, well beyond the road it started on.
		Assert.True(CarController.instance.transform.position.z > 500f, CarController.instance.transform.position.ToString());
		AssertRoadCovers(CameraController.instance.cameraNearLimit, CameraController.instance.cameraFarLimit);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void RestartPutsTheRoadBackUnderTheCar()
	{
		Race();
		Do("press Gas", "wait 20", "press Pause", "press Restart", "press Yes", "wait 1");
		// After the restart the car must be back near the start, below 100, with the road moved
		// back to cover it.
		Assert.True(CarController.instance.transform.position.z < 100f);
		AssertRoadCovers(CameraController.instance.cameraNearLimit, CameraController.instance.cameraFarLimit);
	}
}
