/*
 * Coordinates a driving run through static state that other controllers read: status, score,
 * multiplier, slow-motion budget and time-attack clock. Start loads the level, traffic and car
 * prefabs according to quality level. carReady then enables the subsystems and either opens
 * free-ride settings, shows the controls tutorial, or starts the countdown, whose end sets the
 * status to INGAME. Update runs the clocks and one-shot tutorials. Crashes, pause, restart and
 * home come in through subscribed events, and the final snapshot values feed the coin getters on
 * the game-over screen.
 */
using UnityEngine;
using I2.Loc;

public class GameController : MonoBehaviour {
	
	/// <summary>
	/// This is the window in seconds after the last near pass before the multiplier drops back to
	/// 1. It is also the divisor for the multiplier time-left percentage.
	/// </summary>
	private const float nearPassMaximumDuration = 4.0f;
	private const float nearPassScore = 100;
	
	/// <summary>
	/// These static values outlive any instance and are shared across the game; resetProperties
	/// puts most of them back for a new run.
	/// </summary>
	public static	float score = 0.0f;
	public static bool isInExtraTime = false;

	public static float currentOppositeLaneDuration = 0.0f;
	public static float currentHighSpeedDuration = 0.0f;

	public static bool willDisplayTutorialForHighSpeed = false;
	public static bool willDisplayTutorialForSlowMotion = false;

	private GameObject crashParticleGO;
	private ParticleSystem crashParticle;
	public static bool isSlowMotionActive = false;
	public static float lastNearPassTime = 0.0f;
	public	CarController		carController;
	public	InGameController		inGameController;
	public	GameOverController		gameOverController;
	public LevelController		levelController;
	public	TrafficController				trafficController;
	public	CameraController		cameraController;
	public	SoundController 		soundController;
	public ExtraTimeController extraTimeController;
	
	//final properties
	private static float finalDistance = 0;
	private static int finalNearPassCount = 0;
	public static float finalWrongLaneDuration = 0.0f;
	public static float finalHighspeedDuration = 0.0f;
	public static float finalScore = 0.0f;
	public static float timeAttackStartTime = 0.0f;
	public static float timeAttackTotalDuration = 0.0f;
	public static int crashCount = 0;
	
	//events
	public delegate void gamePausedHandler();
	public static event gamePausedHandler gamePaused;

	public delegate void gameResumedHandler();
	public static event gameResumedHandler gameResumed;

	public delegate void gameStartedHandler();
	public static event gameStartedHandler gameStarted;

	public delegate void gameRestartedHandler();
	public static event gameRestartedHandler gameRestarted;

	public delegate void extraTimeStartedHandler();
	public static event extraTimeStartedHandler extraTimeStarted;

	public delegate void extraTimeEndedHandler();
	public static event extraTimeEndedHandler extraTimeEnded;
	
	private TaskAfterSignIn taskAfterSignIn;
	
	public static GameStatus _gameStatus = GameStatus.INGAME;
	public static GameStatus gameStatus
	{
		get { return _gameStatus; }
		set { _gameStatus = value;}
	}

	public static CarStatus carStatus = CarStatus.NORMAL;

	/// <summary>
	/// Slow motion has a budget in scaled seconds: Update drains it while active and slowly refills
	/// it while inactive.
	/// </summary>
	public static float slowmotionTimeLeft = 1.5f;
	public static float slowmotionTotalTime = 1.5f;
	public static int scoreMultiplier = 1;
	public static int maxScoreMultiplier = 1;
	
	public static float timeAttackLeftTime = 60.0f;
	public static float timeAttackDuration = 60.0f;

	/// <summary>
	/// Stays -1 until free-ride settings are completed.
	/// </summary>
	public float freeModeDensity = -1;
	public float freeModeSpeed = -1;
	

	private static GameController _instance;
	public static GameController instance
	{
		get
		{
			if (_instance == null) 
			{
				_instance = FindObjectOfType<GameController>();
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// Caches the scene singletons. levelController, trafficController and carController are set
	/// again in Start once their prefabs are created.
	/// </summary>
	void Awake ()
	{
		inGameController = InGameController.instance;
		gameOverController = GameOverController.instance;
		trafficController = TrafficController.instance;
		cameraController = CameraController.instance;
		soundController = SoundController.instance;
		extraTimeController = ExtraTimeController.instance;
		MenuController.menuState = MenuState.INGAME;
	}
	
	/// <summary>
	/// Each handler subscribed here is removed in OnDisable. Removing a new delegate works because
	/// delegates compare equal by target and method.
	/// </summary>
	private void OnEnable ()
	{
		Time.fixedDeltaTime = 10.0f;
		InputController.slowmotionPressed += new InputController.slowmotionPressedHandler (slowmotionPressed);
		InputController.pausePressed += new InputController.pausePressedHandler (pauseButtonClicked);
		InputController.resumePressed += new InputController.resumePressedHandler (resumeButtonClicked);
		InputController.settingsPressed += new InputController.settingsPressedHandler (settingsButtonClicked);
		InputController.restartPressed += new InputController.restartPressedHandler (restartButtonClicked);
		InputController.homePressed += new InputController.homePressedHandler (homeButtonClicked);
		InputController.highScoresPressed += new InputController.highScoresPressedHandler (highScoresClicked);
		InGameController.screenTimerEnded += new InGameController.screenTimerEndedHandler (screenTimerEnded);
		TutorialController.tutorialEnded += new TutorialController.tutorialEndedDelegate(tutorialEnded);
		TutorialController.slowMotionTutorialEnded += new TutorialController.slowMotionTutorialEndedDelegate(slowMotionTutorialEnded);
		TutorialController.highSpeedTutorialEnded += new TutorialController.highSpeedTutorialEndedDelegate(highSpeedTutorialEnded);
		GPGManager.authenticationSucceededEvent += authenticationSucceeded;
	}
	
	private void OnDisable ()
	{
		Time.fixedDeltaTime = 1.0f/50;
		InputController.slowmotionPressed -= new InputController.slowmotionPressedHandler (slowmotionPressed);
		InputController.pausePressed -= new InputController.pausePressedHandler (pauseButtonClicked);
		InputController.resumePressed -= new InputController.resumePressedHandler (resumeButtonClicked);
		InputController.settingsPressed -= new InputController.settingsPressedHandler (settingsButtonClicked);
		InputController.restartPressed -= new InputController.restartPressedHandler (restartButtonClicked);
		InputController.homePressed -= new InputController.homePressedHandler (homeButtonClicked);
		InputController.highScoresPressed -= new InputController.highScoresPressedHandler (highScoresClicked);
		InGameController.screenTimerEnded -= new InGameController.screenTimerEndedHandler (screenTimerEnded);
		TutorialController.tutorialEnded -= new TutorialController.tutorialEndedDelegate(tutorialEnded);
		TutorialController.slowMotionTutorialEnded -= new TutorialController.slowMotionTutorialEndedDelegate(slowMotionTutorialEnded);
		TutorialController.highSpeedTutorialEnded -= new TutorialController.highSpeedTutorialEndedDelegate(highSpeedTutorialEnded);
		GPGManager.authenticationSucceededEvent -= authenticationSucceeded;
	}

	/// <summary>
	/// Runs the task deferred by highScoresClicked, then clears it so later sign-ins do nothing
	/// extra.
	/// </summary>
	private void authenticationSucceeded(string userId) {
		
		switch(this.taskAfterSignIn) {	
		case (TaskAfterSignIn.DISPLAYLEADERBOARDS): {			
			PlayGameServices.showLeaderboards();
			break;
		}
		default: {	
			break;
		}	
		}		
		this.taskAfterSignIn = TaskAfterSignIn.NONE;
	}
	
	/// <summary>
	/// Needs crashParticleGO from Start. The particle is reparented to the car while keeping its
	/// world position, and Stop before Play restarts it even if it is already playing.
	/// </summary>
	public void playCrashParticleAtPos (Vector3 position)
	{
		this.crashParticleGO.transform.position = position;
		this.crashParticle.transform.SetParent (carController.transform, true);
		this.crashParticle.Stop (true);
		this.crashParticle.Play(true);
	}

	void Start ()
	{
		this.crashParticleGO = Instantiate(Resources.Load ("Particles/crashParticle") as GameObject) as GameObject;
		this.crashParticle = this.crashParticleGO.GetComponent<ParticleSystem>();

		gameStatus = GameStatus.STARTING;
		
		string themePath;
		// A quality level above 0 loads full assets; otherwise the theme path gets a "Low" suffix
		// and the car path a "_low" suffix.
		if ( DataController.instance.qualityLevel > 0)
			themePath = "Theme/"+ApplicationController.selectedLevel;
		else
			themePath = "Theme/"+ApplicationController.selectedLevel+"Low";


		GameObject levelGO = Instantiate(Resources.Load (themePath) as GameObject) as GameObject;
		levelController = levelGO.GetComponent<LevelController>();

		string trafficControllerPath;
		if ( DataController.instance.qualityLevel > 0)
			trafficControllerPath = "General/TrafficControllerLow";
		else
			trafficControllerPath= "General/TrafficControllerLow";
		
		GameObject trafficControllerGO = Instantiate(Resources.Load (trafficControllerPath) as GameObject) as GameObject;
		trafficController = trafficControllerGO.GetComponent<TrafficController>();

		string carPath;
		if ( DataController.instance.qualityLevel > 0)
			carPath = "Cars/"+ApplicationController.selectedCar;
		else
			carPath = "Cars/"+ApplicationController.selectedCar+"_low";
			
		GameObject carGO = Instantiate(Resources.Load (carPath) as GameObject) as GameObject;
		carController = carGO.GetComponent<CarController>();

		carGO.transform.position = Vector3.zero;
		
		// At the lowest quality the plate renderer is destroyed.
		if (DataController.instance.qualityLevel == 0)
			Destroy (PlateRenderer.instance.gameObject);

		carController.setColor (carController.carData.lastSelectedColor);
		carController.setDecal (carController.carData.lastSelectedDecal);
		carController.setTires (carController.carData.lowPolyTires);
		carController.setPlate (carController.plate);

		// Extra-time strips exist only in time attack; in other modes their controller is
		// deactivated.
		if ( ApplicationController.gameType != GameType.TIME_ATTACK)
			ExtraTimeController.instance.gameObject.SetActive (false);

		Shader.WarmupAllShaders();

		ApplicationController.analytics.LogScreen(ApplicationController.gameType.ToString() + " - " + ApplicationController.laneType.ToString() + " - " + ApplicationController.selectedLevel);
	}

	public void freeModeSettingsCompleted (float speed, float density)
	{
		Time.timeScale = 1;
		this.freeModeSpeed = speed;
		this.freeModeDensity = density;
		// Density maps to traffic count: a density of 0.5 gives a maxAICount of 7, and 1.0 gives
		// 14.
		trafficController.maxAICount = Mathf.RoundToInt(instance.freeModeDensity * 14.0f);
		trafficController.enabled = true;
		// PAUSED here means the settings came from restart in free ride, so the run is restarted
		// rather than just counted in.
		if (gameStatus == GameStatus.PAUSED)
		{
			gameStatus = GameStatus.STARTING;
			playAgain ();
		} else {
			InGameController.instance.startTimer ();
		}
	}

	/// <summary>
	/// Time.timeScale 0 freezes play while the settings panel or controls tutorial is shown.
	/// freeModeSettingsCompleted and tutorialEnded set it back to 1.
	/// </summary>
	public void carReady ()
	{
		inGameController.enabled = true;
		levelController.enabled = true;
		cameraController.enabled = true;
		gameOverController.enabled = true;
		soundController.enabled = true;
		extraTimeController.enabled = true;
		LoadingController.hide ();

		if (ApplicationController.gameType == GameType.FREE_RIDE)
		{
			Time.timeScale = 0;
			FreeModeSettingsController.display();
		} else {
			if ( InputController.instance.controlMode == ControlMode.GYRO && DataController.instance.shouldDisplayTutorialForControls)
			{
				Time.timeScale = 0;
				TutorialController.displayControls();
			} else {
				this.trafficController.enabled = true;
				InGameController.instance.startTimer();
			}
		}

		// These only arm the tutorials; Update shows each one when the speed first passes its
		// threshold.
		if (DataController.instance.shouldDisplayTutorialForHighSpeed)
			willDisplayTutorialForHighSpeed = true;

		if (DataController.instance.shouldDisplayTutorialForSlowMotion)
			willDisplayTutorialForSlowMotion = true;
	}
	
	public void tutorialEnded ()
	{
		Time.timeScale = 1;
		this.trafficController.enabled = true;
		InGameController.instance.startTimer();
	}
	
	public void slowMotionTutorialEnded ()
	{
		InGameController.instance.startTimer();
	}

	public void highSpeedTutorialEnded ()
	{
		InGameController.instance.startTimer();
	}

	/// <summary>
	/// Runs when the countdown ends. Coming from pause, it raises gameResumed. Otherwise, in time
	/// attack, it starts the clock at full duration and raises gameStarted. The status becomes
	/// INGAME either way.
	/// </summary>
	public void screenTimerEnded ()
	{
		Time.timeScale = 1;
		if (gameStatus == GameStatus.PAUSED)
		{
			if (gameResumed != null) gameResumed ();
		} else {
			if (ApplicationController.gameType == GameType.TIME_ATTACK )
			{
				timeAttackStartTime = Time.time;
				timeAttackLeftTime = timeAttackDuration;
				if (gameStarted != null) gameStarted ();
			}
		}
		gameStatus = GameStatus.INGAME;			
	}

	public static string getTimeLeft ()
	{
		// Rounded to whole seconds; for example 10.6 shows "11".
		return Mathf.RoundToInt(timeAttackLeftTime).ToString();
	}
	
	/// <summary>
	/// resetProperties runs first and sets STARTING, so Update stops ticking the time-attack clock
	/// while every subsystem resets. Time.timeScale goes back to 1 only at the end.
	/// </summary>
	public static void playAgain ()
	{
		resetProperties ();
		instance.carController.resetCar ();
		instance.inGameController.displayUI ();
		instance.levelController.resetLevel ();
		instance.cameraController.resetCamera ();
		instance.extraTimeController.resetExtraTimes();
		instance.trafficController.resetTraffic ();
		if (ApplicationController.gameType == GameType.TIME_ATTACK)
		{
			timeAttackLeftTime = timeAttackDuration;
			timeAttackStartTime = Time.time;
		}
		 
		if (gameRestarted != null) gameRestarted ();
		
		InGameController.instance.startTimer ();
		Time.timeScale = 1;
		ApplicationController.analytics.LogScreen (ApplicationController.gameType.ToString() + " - " + ApplicationController.laneType.ToString() + " - " + ApplicationController.selectedLevel);
	}

	/// <summary>
	/// Time-attack time and start time are not reset here; playAgain resets them for time attack.
	/// </summary>
	public static void resetProperties ()
	{
		gameStatus = GameStatus.STARTING;
		InputController.isGasPressed = false;
		InputController.isBrakePressed = false;
				
		carStatus = CarStatus.NORMAL;
		score = 0.0f;
		finalNearPassCount = 0;
		finalHighspeedDuration = 0.0f;
		currentOppositeLaneDuration = 0.0f;
		finalWrongLaneDuration = 0.0f;
		slowmotionTimeLeft = 1.5f;
		slowmotionTotalTime = 1.5f;
		isSlowMotionActive = false;
		scoreMultiplier = 1;
		maxScoreMultiplier = 1;
		lastNearPassTime = 0;
		InGameController.stopTimeAttackTimerAnimation ();
	}
	
	/// <summary>
	/// Toggles slow motion. While on, time runs at a quarter and strafe speed is five times the
	/// upgraded handling; turning it off restores both and the audio.
	/// </summary>
	private void slowmotionPressed ()
	{
		isSlowMotionActive = !isSlowMotionActive;
		if (isSlowMotionActive)
		{
			Time.timeScale = 0.25f;
			carController.currentStrafeSpeed = carController.cachedCarData.upgradedHandling * 5.0f;
			soundController.slowDownAudio ();
		} else {
			Time.timeScale = 1;
			carController.currentStrafeSpeed = carController.cachedCarData.upgradedHandling;
			soundController.endSlowDownAudio ();
		}
	}
	
	private void Update ()
	{
		// The clock only runs outside GAMEOVER and STARTING. While paused, Time.timeScale is 0, so
		// deltaTime adds nothing.
		if (ApplicationController.gameType == GameType.TIME_ATTACK && gameStatus != GameStatus.GAMEOVER && gameStatus != GameStatus.STARTING )
		{
			if ( timeAttackLeftTime <= 0 )
			{
				soundController.fadeOutCarEngineVolume ();
				timeAttackTotalDuration = Time.time - timeAttackStartTime;
				prepareFinalValues ();
				carStatus = CarStatus.CRASHED;
				displayGameOver ();
			} else {
				// In extra time the clock gains currentSpeed/25 seconds per second; at speed 100
				// that is 4 seconds per second instead of losing 1.
				if (isInExtraTime)
					timeAttackLeftTime += Time.deltaTime * CarController.instance.currentSpeed / 25.0f;
				else
					timeAttackLeftTime-=Time.deltaTime;
				
				// The warning animation starts below 11 seconds and stops above 11; exactly 11
				// leaves it as it is.
				if (timeAttackLeftTime < 11 && InGameController.timeAttackTimerAnimationEnumerator == null)
				{
					InGameController.startTimeAttackTimerAnimation ();
				} else if (timeAttackLeftTime > 11 && InGameController.timeAttackTimerAnimationEnumerator != null)
				{
					InGameController.stopTimeAttackTimerAnimation ();
				}
			}
		}
		
		// The multiplier drops to 1 once 4 seconds pass without a near pass.
		if (scoreMultiplier > 1 && lastNearPassTime + nearPassMaximumDuration < Time.time)
		{
			scoreMultiplier = 1;
		}
		if (isSlowMotionActive)
		{
			// Time.deltaTime is scaled, so at a time scale of 0.25 the 1.5-second budget lasts
			// about 6 real seconds before it switches itself off.
			slowmotionTimeLeft -= Time.deltaTime;
			if ( slowmotionTimeLeft <= 0 )
			{
				slowmotionPressed ();
			}
		} 
		else if (slowmotionTimeLeft < slowmotionTotalTime)  
		{
			// Refills at 0.05 per second, so a fully drained budget takes about 30 seconds to
			// refill.
			slowmotionTimeLeft+=Mathf.Min (slowmotionTotalTime, Time.deltaTime*0.05f);
		}
		
		// Each tutorial fires at most once per arming because its flag is cleared, and it pauses
		// play by setting Time.timeScale to 0.
		if (willDisplayTutorialForHighSpeed && CarController.instance.currentSpeed > 100.0f) {
			willDisplayTutorialForHighSpeed = false;
			Time.timeScale = 0;
			TutorialController.displayHighSpeed();
		}

		if (willDisplayTutorialForSlowMotion && CarController.instance.currentSpeed > 120.0f)
		{
			willDisplayTutorialForSlowMotion = false;
			Time.timeScale = 0;
			TutorialController.displaySlowMotion();
		}
		
		// Counts the current streak at 100 or faster; dropping below 100 resets it to 0. It is not
		// tracked in free ride.
		if (ApplicationController.gameType != GameType.FREE_RIDE && gameStatus == GameStatus.INGAME) {
			if (carController.currentSpeed >= 100.0f) {
				currentHighSpeedDuration += Time.deltaTime;
			} else {
				currentHighSpeedDuration = 0;
			}
		}
	}

	public static float getScoreMultiplierTimeLeftPercent ()
	{
		// Returns 1 when no multiplier is active. Otherwise it returns the fraction of the
		// 4-second window left; 1 second after a pass that is 0.75.
		if (scoreMultiplier == 1)
			return 1.0f;
		else
			return ( nearPassMaximumDuration + lastNearPassTime - Time.time ) / nearPassMaximumDuration;
	}
	
	public void playerMadeCrash ()
	{
		
		// Slow motion is switched off first so the time scale and strafe speed are back to normal
		// before the delayed calls.
		if (isSlowMotionActive)
			slowmotionPressed();
		
		carStatus = CarStatus.CRASHED;
		crashCount++;
		// An extra life is used up, but free ride realigns the car without needing one. Otherwise
		// the final values are captured now, and the car stops and game over shows after 1 second
		// of scaled time.
		if ( this.carController.hasExtraLife || ApplicationController.gameType == GameType.FREE_RIDE)
		{
			this.carController.hasExtraLife = false;
			this.carController.Invoke ("realignCar", 1.0f);
		} else {
			this.carController.Invoke ("stopCar", 1.0f);
			prepareFinalValues ();
			this.Invoke ("displayGameOver", 1.0f);
		}
	}
	
	public void pauseButtonClicked ()
	{
		// Final values are captured before Time.timeScale stops the game.
		prepareFinalValues ();
		Time.timeScale = 0;
		gameStatus = GameStatus.PAUSED;
		PauseController.instance.display ();
		
		if (gamePaused != null) gamePaused ();
	}
	
	/// <summary>
	/// Starts the countdown without changing the status. Because the status is still PAUSED,
	/// screenTimerEnded raises gameResumed when the countdown ends.
	/// </summary>
	public void resumeButtonClicked ()
	{
		InGameController.instance.startTimer ();
		PauseController.instance.hide ();
	}
	
	private void settingsButtonClicked ()
	{
		SettingsController.display ();
	}
	
	private void restartButtonClicked ()
	{
		// From pause, free ride reopens settings, and their completion restarts because the status
		// is still PAUSED. Other modes ask for confirmation first. From game over, the restart
		// happens at once.
		if (gameStatus == GameStatus.PAUSED)
		{
			if (ApplicationController.gameType == GameType.FREE_RIDE)
			{
				PauseController.instance.hide ();
				FreeModeSettingsController.display ();
			} else {
				PopupController.display (ScriptLocalization.pleaseconfirm, ScriptLocalization.areyousuretorestart);
				PopupController.addButton (ScriptLocalization.cancel, null, PopupButtonColor.GRAY);
				PopupController.addButton (ScriptLocalization.yes, delegate {
					PauseController.instance.hide ();
					gameStatus = GameStatus.STARTING;
					GameController.playAgain ();
				}, PopupButtonColor.YELLOW);
			}
		} else {
			gameOverController.hideGameOverScreen ();
			gameStatus = GameStatus.STARTING;
			GameController.playAgain ();
		}
	}
	
	private void homeButtonClicked ()
	{
		AdMobAndroid.destroyBanner ();
		// Time.timeScale persists across scene loads, so it is set back to 1 before the main menu
		// loads.
		Time.timeScale = 1;
		LoadingController.display();
		GameController.resetProperties ();
		Application.LoadLevel ("mainmenu");
	}
	
	private void highScoresClicked ()
	{
		if (PlayGameServices.isSignedIn ()) 
		{
			PlayGameServices.showLeaderboards ();
		} else {
			// When the player is not signed in, the leaderboard request is stored and carried out
			// by authenticationSucceeded after sign-in.
			taskAfterSignIn = TaskAfterSignIn.DISPLAYLEADERBOARDS;
			PlayGameServices.authenticate ();
		}
	}
	
	private void prepareFinalValues ()
	{
		// Distance is car z divided by 3600 and by speedFactor; z 7200 with speedFactor 1 gives
		// 2.0.
		GameController.finalDistance = this.carController.transform.position.z / 3600 / carController.speedFactor;
		GameController.finalScore = score;
	}
	
	private void displayGameOver ()
	{	
		gameStatus = GameStatus.GAMEOVER;
		InGameController.stopTimeAttackTimerAnimation ();
		inGameController.hideUI ();
		gameOverController.displayGameOverScreen ();
	}
	
	public static void playerMadeNearPass (int laneIndex)
	{
		// Each pass awards 100 times the current multiplier and then raises it. At multiplier 3 it
		// adds 300 and the multiplier becomes 4. The animation shows the same amount.
		lastNearPassTime = Time.time;
		InGameController.instance.playNearMissAnimation (laneIndex,(int)(nearPassScore*scoreMultiplier));
		score += nearPassScore * scoreMultiplier;
		scoreMultiplier ++;
		maxScoreMultiplier = Mathf.Max (maxScoreMultiplier, scoreMultiplier);
		finalNearPassCount ++;
	}
	
	/// <summary>
	/// Same scoring as the lane overload, but the animation is placed by direction rather than
	/// lane.
	/// </summary>
	public static void playerMadeNearPass (float direction)
	{
		lastNearPassTime = Time.time;
		InGameController.instance.playNearMissAnimation (direction,(int)(nearPassScore*scoreMultiplier));
		score += nearPassScore * scoreMultiplier;
		scoreMultiplier ++;
		maxScoreMultiplier = Mathf.Max (maxScoreMultiplier, scoreMultiplier);
		finalNearPassCount ++;
	}
	
	public static float getFinalScore ()
	{
		return finalScore;
	}
	
	public static float getFinalDistance ()
	{
		return finalDistance;
	}
	
	public static int getFinalNearPass ()
	{
		return finalNearPassCount;
	}
	
	public static string getFinalHighSpeed ()
	{
		return finalHighspeedDuration.ToString("0.0");
	}
	
	public static string getFinalWrongLane ()
	{
		return finalWrongLaneDuration.ToString ("0.0");
	}
	
	public static int getFinalScoreCoins ()
	{
		// 1 coin per 100 points; 2550 points give 25.
		return (int)(finalScore * 0.01f);
	}
	
	public static int getFinalDistanceCoins ()
	{
		// 100 coins per unit of distance; 2.0 gives 200.
		return (int)(finalDistance * nearPassScore);
	}
	
	public static int getFinalNearPassCoins ()
	{
		return (int)(finalNearPassCount * 20.0f);
	}
	
	public static int getFinalHighSpeedCoins ()
	{
		return (int)(finalHighspeedDuration * 10.0f);
	}
	
	public static int getFinalWrongLaneCoins ()
	{
		return (int)(finalWrongLaneDuration * 4.0f);
	}
	
	public static int getFinalTotalCoins ()
	{
		// Each part is truncated separately before they are added together.
		return getFinalScoreCoins() + getFinalDistanceCoins () + getFinalNearPassCoins () + getFinalHighSpeedCoins () + getFinalWrongLaneCoins ();
	}

	#region external events
	public static void extraTimeRoadEnded ()
	{	
		// Update reads this flag to make the time-attack clock gain time instead of losing it.
		isInExtraTime = false;
		if (extraTimeEnded != null) 
		{
			extraTimeEnded ();
		}
	}
	
	public static void extraTimeRoadStarted ()
	{	
		isInExtraTime = true;
		if (extraTimeStarted != null) extraTimeStarted ();
	}
	#endregion
}
