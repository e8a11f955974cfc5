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
			Build.Script<DataController>("DataController");
		}
		Build.Script<GameController>("GameController");
		MainCamera();
		Sounds();
		ExtraTimes();
		PlateRenderer plate = Build.Add<PlateRenderer>(Build.Node("PlateRenderer"));
		plate.transform.position = new Vector3(0f, -100f, 0f);
		plate.plateCamera = plate.gameObject.AddComponent<Camera>();
		plate.euMembers = new List<string> { "AT", "BE", "BG", "CY", "CZ", "DE", "DK", "EE", "ES", "FI", "FR", "GR", "HR", "HU", "IE", "IT", "LT", "LU", "LV", "MT", "NL", "PL", "PT", "RO", "SE", "SI", "SK" };
		Transform canvas = Build.Ui("Canvas").transform;
		InputController input = Build.Script<InputController>("InputController", canvas);
		Hud(canvas, input);
		Panels(canvas, input);
		Dialogs.Settings(canvas);
		Dialogs.Popup(canvas);
		Dialogs.Loading(canvas);
		Build.WireAll();
	}

	// Gives each named field of the script a new child of `parent` named after it, holding the field's component (a
	// GameObject field gets the child itself); returns the last child.
	private static GameObject Under(Component script, Transform parent, params string[] fields)
	{
		GameObject go = null;
		foreach (string name in fields)
		{
			FieldInfo f = script.GetType().GetField(name);
			go = Build.Ui(name, parent);
			f.SetValue(script, f.FieldType == typeof(GameObject) ? go : f.FieldType == typeof(RectTransform) ? go.transform : (object)go.AddComponent(f.FieldType));
		}
		return go;
	}

	// A pedal or steer button: held from one press to the next (a player here has no finger to keep on it).
	private static void Hold(Transform parent, string label, UnityAction press, UnityAction release, System.Func<bool> isHeld = null)
	{
		bool held = false;
		isHeld = isHeld ?? (() => held);
		Button button = Build.Button(parent, label, () => { held = !isHeld(); (held ? press : release)(); });
		button.gameObject.AddComponent<Image>();
	}

	private static CameraSettings Preset(CameraMode mode, float height, float offsetZ, float angle, float fov, bool fixedAngle, bool onCar, bool fog, float carRotation)
	{
		return new CameraSettings { mode = mode, height = height, offsetZ = offsetZ, angle = angle, fov = fov, fixedAngle = fixedAngle, carDependentPosition = onCar, fog = fog, carRotationMultiplier = carRotation };
	}

	// The chase camera (its angle eases from 28 down to 25.5 with speed), the hood camera at the car's own offsets,
	// the top camera, the orbit camera and the steep slow-motion view.
	private static void MainCamera()
	{
		GameObject go = Build.Node("Main Camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0f, 4.2f, -8f);
		go.transform.eulerAngles = new Vector3(28f, 0f, 0f);
		CameraController cameraController = Build.Add<CameraController>(go);
		cameraController.enabled = false;
		cameraController.cam = go.AddComponent<Camera>();
		cameraController.skyboxGO = Build.Node("skybox", go.transform, false);
		cameraController.skyboxGO.AddComponent<MeshRenderer>();
		cameraController.starterAnimationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		cameraController.cameraNearLimit = -15f;
		cameraController.cameraFarLimit = 92f;
		cameraController.cameraSettings = new[]
		{
			Preset(CameraMode.BACK, 4.2f, -8f, 28f, 60f, false, false, true, 1f),
			Preset(CameraMode.HOOD, 1.2f, 0.2f, 4f, 65f, true, true, true, 0.4f),
			Preset(CameraMode.TOP, 9.6f, -11f, 40f, 55f, true, false, false, 1f),
			Preset(CameraMode.ORBIT, 6f, -10f, 25f, 55f, true, false, true, 1f),
			Preset(CameraMode.SLOWMOTION, 18f, -6f, 72f, 45f, true, false, false, 1f)
		};
	}

	private static AudioSource Source(Component owner, string name)
	{
		AudioSource source = Build.Node(name, owner.transform).AddComponent<AudioSource>();
		source.loop = true;
		source.playOnAwake = false;
		return source;
	}

	// A pool of two clips for each sound the race plays.
	private static void Sounds()
	{
		SoundController sound = Build.Add<SoundController>(Build.Node("SoundController"));
		sound.enabled = false;
		sound.audioCarEngine = Source(sound, "audioCarEngine");
		sound.audioCarBrake = Source(sound, "audioCarBrake");
		sound.audioCarBrake.clip = Build.Clip("brake", 1f);
		sound.audioMusic = Source(sound, "audioMusic");
		sound.musicSounds = new[] { Build.Clip("race_music_1", 150f), Build.Clip("race_music_2", 150f) };
		List<AudioPool> pools = new List<AudioPool>();
		foreach (AudioType type in System.Enum.GetValues(typeof(AudioType)))
		{
			string name = type.ToString().ToLower();
			pools.Add(new AudioPool { type = type, clips = new[] { Build.Clip(name + "_1", 1f), Build.Clip(name + "_2", 1f) }, minInterval = 0.05f });
		}
		sound.pool = pools.ToArray();
	}

	// The time-attack strips: a stretchable mesh each, parked behind the start until placed.
	private static void ExtraTimes()
	{
		ExtraTimeController extra = Build.Add<ExtraTimeController>(Build.Node("ExtraTimeController"));
		extra.enabled = false;
		extra.lanePositions = lanes;
		extra.extraTimes = new List<ExtraTime>();
		for (int i = 0; i < 4; i++)
		{
			GameObject strip = Build.Node("extraTime" + i, extra.transform);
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
	private static void Hud(Transform canvas, InputController input)
	{
		InGameController hud = Build.Script<InGameController>("InGameController", canvas);
		hud.enabled = false;
		hud.container = Build.Ui("HUD", hud.transform);
		Transform c = hud.container.transform;
		Under(hud, c, "distanceBGSprite", "distanceAmountLabel", "distanceUnitLabel", "timeLeftBGSprite", "timeLeftAmountLabel", "timeLeftBGMask", "extraTimeAnimationSprite",
			"scoreBG", "scoreLabel", "scoreMultiplierBG", "scoreMultiplierLabel", "scoreMultiplierPercent", "speedAmountLabel", "timerLabel");
		hud.distanceUnitLabel.text = "KM";
		Build.Label(c, "speedUnitLabel", "KM/H");
		hud.timeLeftBGMask.enabled = hud.extraTimeAnimationSprite.enabled = hud.timerLabel.enabled = false;
		hud.scoreMultiplierBG.enabled = hud.scoreMultiplierLabel.enabled = hud.scoreMultiplierPercent.enabled = false;
		Under(hud, c, "brokenGlassLeftGO", "brokenGlassRightGO", "notificationForHighSpeedGO", "notificationForWrongLaneGO");
		foreach (GameObject go in new[] { hud.brokenGlassLeftGO, hud.brokenGlassRightGO, hud.notificationForHighSpeedGO, hud.notificationForWrongLaneGO })
		{
			go.SetActive(false);
		}
		hud.brokenGlassLeftGO.AddComponent<RawImage>().material = new Material(Shader.Find("Custom/BrokenGlass"));
		hud.brokenGlassRightGO.AddComponent<RawImage>().material = new Material(Shader.Find("Custom/BrokenGlass"));
		Under(hud, hud.notificationForHighSpeedGO.transform, "notificationForHighSpeedText");
		Under(hud, hud.notificationForWrongLaneGO.transform, "notificationForWrongLaneText");
		Under(hud, c, "nearPassContainer");
		hud.nearPassContainer.sizeDelta = new Vector2(1280f, 720f);
		hud.nearPassTexts = Build.Many<Text>(hud.nearPassContainer, "nearPassText", 4);
		foreach (Text text in hud.nearPassTexts)
		{
			text.gameObject.AddComponent<Shadow>();
			text.enabled = false;
		}
		hud.nearPassPositions = new[] { new Vector2(240f, 220f), new Vector2(520f, 220f), new Vector2(760f, 220f), new Vector2(1040f, 220f) };
		Hold(c, ScriptLocalization.gas, input.buttonGasPressed, input.buttonGasReleased, () => InputController.isGasPressed);
		Hold(c, ScriptLocalization.brake, input.buttonBrakePressed, input.buttonBrakeReleased, () => InputController.isBrakePressed);
		Build.Button(c, "Pause", input.buttonPauseClicked);
		Build.Button(c, "Slow Motion", input.buttonSlowmotionClicked);
		input.steerButtonsGO = Build.Ui("steerButtons", c);
		Hold(input.steerButtonsGO.transform, "Left", input.buttonLeftPressed, input.buttonLeftReleased);
		Hold(input.steerButtonsGO.transform, "Right", input.buttonRightPressed, input.buttonRightReleased);
		input.steeringWheelGO = Build.Ui("steeringWheel", c);
		input.steeringWheelGO.AddComponent<Camera>();
		SteeringWheel wheel = input.steeringWheelGO.AddComponent<SteeringWheel>();
		wheel.wheelTransform = Build.Node("wheel", input.steeringWheelGO.transform).transform;
		wheel.wheelTransform.localPosition = new Vector3(0f, 0f, 5f);
		input.joystickGO = Build.Ui("joystick", c);
		Build.Ui("stick", input.joystickGO.transform).AddComponent<Image>();
	}

	// Pause, game over, free-ride settings and the tutorials, each closed.
	private static void Panels(Transform canvas, InputController input)
	{
		PauseController pause = Build.Script<PauseController>("PauseController", canvas);
		Transform c = (pause.container = Build.Ui("Pause", pause.transform, false)).transform;
		Build.Label(c, "title", ScriptLocalization.paused);
		Under(pause, c, "scorePointsLabel", "distancePointsLabel", "nearpassPointsLabel", "highspeedPointsLabel", "wrongLaneRowGO");
		Under(pause, pause.wrongLaneRowGO.transform, "wronglanePointsLabel");
		Build.Button(c, "Resume", input.buttonResumeClicked);
		Build.Button(c, "Restart", input.buttonRestartClicked);
		Build.Button(c, ScriptLocalization.settings, input.buttonSettingsClicked);
		Build.Button(c, "Home", input.buttonHomeClicked);

		GameOverController over = Build.Script<GameOverController>("GameOverController", canvas);
		over.enabled = false;
		c = (over.container = Build.Ui("GameOver", over.transform, false)).transform;
		Build.Label(c, "title", ScriptLocalization.gameover);
		Under(over, c, "scorePointsLabel", "scoreCoinsLabel", "distancePointsLabel", "distanceCoinsLabel", "nearpassPointsLabel", "nearpassCoinsLabel",
			"highspeedPointsLabel", "highspeedCoinsLabel", "wrongLaneRowGO");
		Under(over, over.wrongLaneRowGO.transform, "wronglanePointsLabel", "wronglaneCoinsLabel");
		Under(over, c, "totalCoinsLabel", "newHighScore");
		over.newHighScore.text = "NEW RECORD!";
		over.newHighScore.enabled = false;
		Build.Button(c, "Restart", input.buttonRestartClicked);
		Build.Button(c, "High Scores", input.buttonHighScoresClicked);
		Build.Button(c, "Home", input.buttonHomeClicked);

		FreeModeSettingsController free = Build.Script<FreeModeSettingsController>("FreeModeSettingsController", canvas);
		c = (free.container = Build.Ui("FreeMode", free.transform, false)).transform;
		Build.Label(c, "title", ScriptLocalization.freeride);
		Under(free, c, "densitySlider", "speedSlider");
		Build.Label(free.densitySlider.transform, "Label", ScriptLocalization.density);
		Build.Label(free.speedSlider.transform, "Label", "Traffic speed");
		free.densitySlider.onValueChanged.AddListener(free.densityChanged);
		free.speedSlider.onValueChanged.AddListener(free.speedChanged);
		Build.Button(c, ScriptLocalization.startgame, free.buttonCloseClicked);

		TutorialController tutorial = Build.Script<TutorialController>("TutorialController", canvas);
		string[] texts = { ScriptLocalization.tutorialcontrols, ScriptLocalization.tutorialhighspeed, ScriptLocalization.tutorialslowmotion };
		GameObject[] panels = { Under(tutorial, tutorial.transform, "controlsPanel"), Under(tutorial, tutorial.transform, "highSpeedPanel"), Under(tutorial, tutorial.transform, "slowMotionPanel") };
		for (int i = 0; i < panels.Length; i++)
		{
			panels[i].SetActive(false);
			Build.Label(panels[i].transform, "message", texts[i]);
			Build.Button(panels[i].transform, ScriptLocalization.ok, tutorial.buttonCloseClicked);
		}
	}
}
