// The `game` scene as the editor's scene would hold it: the race controllers, the main camera with a preset per
// CameraMode, the race sounds, the plate camera, and the race UI (HUD with the controls, pause, game over, free-ride
// settings, tutorials, settings, popup, loading). The components GameController.carReady enables start disabled and
// closed panels start inactive; the theme, traffic and car come from the prefabs when GameController starts.
using System.Collections.Generic;
using System.Reflection;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class GameScene
{
	private static readonly float[] lanes = { -5.25f, -1.75f, 1.75f, 5.25f };

	public static void build()
	{
		// The data controller lives in each scene unless the menu's came along.
		if (Object.FindObjectOfType<DataController>() == null)
		{
			Build.script<DataController>("DataController");
		}
		Build.script<GameController>("GameController");
		mainCamera();
		sounds();
		extraTimes();
		PlateRenderer plate = Build.add<PlateRenderer>(Build.node("PlateRenderer"));
		plate.transform.position = new Vector3(0f, -100f, 0f);
		plate.plateCamera = plate.gameObject.AddComponent<Camera>();
		plate.euMembers = new List<string> { "AT", "BE", "BG", "CY", "CZ", "DE", "DK", "EE", "ES", "FI", "FR", "GR", "HR", "HU", "IE", "IT", "LT", "LU", "LV", "MT", "NL", "PL", "PT", "RO", "SE", "SI", "SK" };
		Transform canvas = Build.ui("Canvas").transform;
		InputController input = Build.script<InputController>("InputController", canvas);
		hud(canvas, input);
		panels(canvas, input);
		Dialogs.settings(canvas);
		Dialogs.popup(canvas);
		Dialogs.loading(canvas);
		Build.wireAll();
	}

	// Gives each named field of the script a new child of `parent` named after it, holding the field's component (a
	// GameObject field gets the child itself); returns the last child.
	private static GameObject under(Component script, Transform parent, params string[] fields)
	{
		GameObject go = null;
		foreach (string name in fields)
		{
			FieldInfo f = script.GetType().GetField(name);
			go = Build.ui(name, parent);
			f.SetValue(script, f.FieldType == typeof(GameObject) ? go : f.FieldType == typeof(RectTransform) ? go.transform : (object)go.AddComponent(f.FieldType));
		}
		return go;
	}

	// A pedal or steer button: held from one press to the next (a player here has no finger to keep on it).
	private static void hold(Transform parent, string label, UnityAction press, UnityAction release, System.Func<bool> isHeld = null)
	{
		bool held = false;
		isHeld = isHeld ?? (() => held);
		Button button = Build.button(parent, label, () => { held = !isHeld(); (held ? press : release)(); });
		button.gameObject.AddComponent<Image>();
	}

	private static CameraSettings preset(CameraMode mode, float height, float offsetZ, float angle, float fov, bool fixedAngle, bool onCar, bool fog, float carRotation)
	{
		return new CameraSettings { mode = mode, height = height, offsetZ = offsetZ, angle = angle, fov = fov, fixedAngle = fixedAngle, carDependentPosition = onCar, fog = fog, carRotationMultiplier = carRotation };
	}

	// The chase camera (its angle eases from 28 down to 25.5 with speed), the hood camera at the car's own offsets,
	// the top camera, the orbit camera and the steep slow-motion view.
	private static void mainCamera()
	{
		GameObject go = Build.node("Main Camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0f, 4.2f, -8f);
		go.transform.eulerAngles = new Vector3(28f, 0f, 0f);
		CameraController cameraController = Build.add<CameraController>(go);
		cameraController.enabled = false;
		cameraController.cam = go.AddComponent<Camera>();
		cameraController.skyboxGO = Build.node("skybox", go.transform, false);
		cameraController.skyboxGO.AddComponent<MeshRenderer>();
		cameraController.starterAnimationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		cameraController.cameraNearLimit = -15f;
		cameraController.cameraFarLimit = 92f;
		cameraController.cameraSettings = new[]
		{
			preset(CameraMode.BACK, 4.2f, -8f, 28f, 60f, false, false, true, 1f),
			preset(CameraMode.HOOD, 1.2f, 0.2f, 4f, 65f, true, true, true, 0.4f),
			preset(CameraMode.TOP, 9.6f, -11f, 40f, 55f, true, false, false, 1f),
			preset(CameraMode.ORBIT, 6f, -10f, 25f, 55f, true, false, true, 1f),
			preset(CameraMode.SLOWMOTION, 18f, -6f, 72f, 45f, true, false, false, 1f)
		};
	}

	private static AudioSource source(Component owner, string name)
	{
		AudioSource source = Build.node(name, owner.transform).AddComponent<AudioSource>();
		source.loop = true;
		source.playOnAwake = false;
		return source;
	}

	// A pool of two clips for each sound the race plays.
	private static void sounds()
	{
		SoundController sound = Build.add<SoundController>(Build.node("SoundController"));
		sound.enabled = false;
		sound.audioCarEngine = source(sound, "audioCarEngine");
		sound.audioCarBrake = source(sound, "audioCarBrake");
		sound.audioCarBrake.clip = Build.clip("brake", 1f);
		sound.audioMusic = source(sound, "audioMusic");
		sound.musicSounds = new[] { Build.clip("race_music_1", 150f), Build.clip("race_music_2", 150f) };
		List<AudioPool> pools = new List<AudioPool>();
		foreach (AudioType type in System.Enum.GetValues(typeof(AudioType)))
		{
			string name = type.ToString().ToLower();
			pools.Add(new AudioPool { type = type, clips = new[] { Build.clip(name + "_1", 1f), Build.clip(name + "_2", 1f) }, minInterval = 0.05f });
		}
		sound.pool = pools.ToArray();
	}

	// The time-attack strips: a stretchable mesh each, parked behind the start until placed.
	private static void extraTimes()
	{
		ExtraTimeController extra = Build.add<ExtraTimeController>(Build.node("ExtraTimeController"));
		extra.enabled = false;
		extra.lanePositions = lanes;
		extra.extraTimes = new List<ExtraTime>();
		for (int i = 0; i < 4; i++)
		{
			GameObject strip = Build.node("extraTime" + i, extra.transform);
			strip.transform.position = new Vector3(0f, 0f, -2000f);
			strip.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "extraTime", vertices = new Vector3[12], uv = new Vector2[12] };
			strip.AddComponent<MeshRenderer>();
			ExtraTime et = strip.AddComponent<ExtraTime>();
			et.enabled = false;
			extra.extraTimes.Add(et);
		}
	}

	// The HUD: distance or time left, score and multiplier, speed, the countdown, near-pass texts, warnings, cracked
	// glass, and the controls (pedals, pause, slow motion, and the steering widget of each control mode).
	private static void hud(Transform canvas, InputController input)
	{
		InGameController hud = Build.script<InGameController>("InGameController", canvas);
		hud.enabled = false;
		hud.container = Build.ui("HUD", hud.transform);
		Transform c = hud.container.transform;
		under(hud, c, "distanceBGSprite", "distanceAmountLabel", "distanceUnitLabel", "timeLeftBGSprite", "timeLeftAmountLabel", "timeLeftBGMask", "extraTimeAnimationSprite",
			"scoreBG", "scoreLabel", "scoreMultiplierBG", "scoreMultiplierLabel", "scoreMultiplierPercent", "speedAmountLabel", "timerLabel");
		hud.distanceUnitLabel.text = "KM";
		Build.label(c, "speedUnitLabel", "KM/H");
		hud.timeLeftBGMask.enabled = hud.extraTimeAnimationSprite.enabled = hud.timerLabel.enabled = false;
		hud.scoreMultiplierBG.enabled = hud.scoreMultiplierLabel.enabled = hud.scoreMultiplierPercent.enabled = false;
		under(hud, c, "brokenGlassLeftGO", "brokenGlassRightGO", "notificationForHighSpeedGO", "notificationForWrongLaneGO");
		foreach (GameObject go in new[] { hud.brokenGlassLeftGO, hud.brokenGlassRightGO, hud.notificationForHighSpeedGO, hud.notificationForWrongLaneGO })
		{
			go.SetActive(false);
		}
		hud.brokenGlassLeftGO.AddComponent<RawImage>().material = new Material(Shader.Find("Custom/BrokenGlass"));
		hud.brokenGlassRightGO.AddComponent<RawImage>().material = new Material(Shader.Find("Custom/BrokenGlass"));
		under(hud, hud.notificationForHighSpeedGO.transform, "notificationForHighSpeedText");
		under(hud, hud.notificationForWrongLaneGO.transform, "notificationForWrongLaneText");
		under(hud, c, "nearPassContainer");
		hud.nearPassContainer.sizeDelta = new Vector2(1280f, 720f);
		hud.nearPassTexts = Build.many<Text>(hud.nearPassContainer, "nearPassText", 4);
		foreach (Text text in hud.nearPassTexts)
		{
			text.gameObject.AddComponent<Shadow>();
			text.enabled = false;
		}
		hud.nearPassPositions = new[] { new Vector2(240f, 220f), new Vector2(520f, 220f), new Vector2(760f, 220f), new Vector2(1040f, 220f) };
		hold(c, ScriptLocalization.gas, input.buttonGasPressed, input.buttonGasReleased, () => InputController.isGasPressed);
		hold(c, ScriptLocalization.brake, input.buttonBrakePressed, input.buttonBrakeReleased, () => InputController.isBrakePressed);
		Build.button(c, "Pause", input.buttonPauseClicked);
		Build.button(c, "Slow Motion", input.buttonSlowmotionClicked);
		input.steerButtonsGO = Build.ui("steerButtons", c);
		hold(input.steerButtonsGO.transform, "Left", input.buttonLeftPressed, input.buttonLeftReleased);
		hold(input.steerButtonsGO.transform, "Right", input.buttonRightPressed, input.buttonRightReleased);
		input.steeringWheelGO = Build.ui("steeringWheel", c);
		input.steeringWheelGO.AddComponent<Camera>();
		SteeringWheel wheel = input.steeringWheelGO.AddComponent<SteeringWheel>();
		wheel.wheelTransform = Build.node("wheel", input.steeringWheelGO.transform).transform;
		wheel.wheelTransform.localPosition = new Vector3(0f, 0f, 5f);
		input.joystickGO = Build.ui("joystick", c);
		Build.ui("stick", input.joystickGO.transform).AddComponent<Image>();
	}

	// Pause, game over, free-ride settings and the tutorials, each closed.
	private static void panels(Transform canvas, InputController input)
	{
		PauseController pause = Build.script<PauseController>("PauseController", canvas);
		Transform c = (pause.container = Build.ui("Pause", pause.transform, false)).transform;
		Build.label(c, "title", ScriptLocalization.paused);
		under(pause, c, "scorePointsLabel", "distancePointsLabel", "nearpassPointsLabel", "highspeedPointsLabel", "wrongLaneRowGO");
		under(pause, pause.wrongLaneRowGO.transform, "wronglanePointsLabel");
		Build.button(c, "Resume", input.buttonResumeClicked);
		Build.button(c, "Restart", input.buttonRestartClicked);
		Build.button(c, ScriptLocalization.settings, input.buttonSettingsClicked);
		Build.button(c, "Home", input.buttonHomeClicked);

		GameOverController over = Build.script<GameOverController>("GameOverController", canvas);
		over.enabled = false;
		c = (over.container = Build.ui("GameOver", over.transform, false)).transform;
		Build.label(c, "title", ScriptLocalization.gameover);
		under(over, c, "scorePointsLabel", "scoreCoinsLabel", "distancePointsLabel", "distanceCoinsLabel", "nearpassPointsLabel", "nearpassCoinsLabel",
			"highspeedPointsLabel", "highspeedCoinsLabel", "wrongLaneRowGO");
		under(over, over.wrongLaneRowGO.transform, "wronglanePointsLabel", "wronglaneCoinsLabel");
		under(over, c, "totalCoinsLabel", "newHighScore");
		over.newHighScore.text = "NEW RECORD!";
		over.newHighScore.enabled = false;
		Build.button(c, "Restart", input.buttonRestartClicked);
		Build.button(c, "High Scores", input.buttonHighScoresClicked);
		Build.button(c, "Home", input.buttonHomeClicked);

		FreeModeSettingsController free = Build.script<FreeModeSettingsController>("FreeModeSettingsController", canvas);
		c = (free.container = Build.ui("FreeMode", free.transform, false)).transform;
		Build.label(c, "title", ScriptLocalization.freeride);
		under(free, c, "densitySlider", "speedSlider");
		Build.label(free.densitySlider.transform, "Label", ScriptLocalization.density);
		Build.label(free.speedSlider.transform, "Label", "Traffic speed");
		free.densitySlider.onValueChanged.AddListener(free.densityChanged);
		free.speedSlider.onValueChanged.AddListener(free.speedChanged);
		Build.button(c, ScriptLocalization.startgame, free.buttonCloseClicked);

		TutorialController tutorial = Build.script<TutorialController>("TutorialController", canvas);
		string[] texts = { ScriptLocalization.tutorialcontrols, ScriptLocalization.tutorialhighspeed, ScriptLocalization.tutorialslowmotion };
		GameObject[] panels = { under(tutorial, tutorial.transform, "controlsPanel"), under(tutorial, tutorial.transform, "highSpeedPanel"), under(tutorial, tutorial.transform, "slowMotionPanel") };
		for (int i = 0; i < panels.Length; i++)
		{
			panels[i].SetActive(false);
			Build.label(panels[i].transform, "message", texts[i]);
			Build.button(panels[i].transform, ScriptLocalization.ok, tutorial.buttonCloseClicked);
		}
	}
}
